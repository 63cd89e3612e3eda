using System.Collections.Generic;
using System.IO;
using Storage2;
using Xunit;

namespace CommonUtil.Tests
{
    public class StorageTests
    {
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GatewayLoadsWhatItSaved(bool encrypt)
        {
            string path = Path.Combine(IconFileTests.NewFolder(), "list.json");
            var list = new List<string> { "one", "two" };
            StorageGateway.storageMode = StorageMode.Json;
            StorageGateway.Save(list, path, encrypt);

            Assert.Equal(encrypt, !File.ReadAllText(path).Contains("two"));
            Assert.Equal(list, StorageGateway.Load<List<string>>(path, encrypt));
        }
    }
}
