/*
 * Checks the storage layer. StorageGateway saves and loads in JSON mode with and without
 * encryption, and in its Xml mode with a type check. JsonHelper reads a missing file as null,
 * writes nulls only on request and reads a setting from a settings file section. Both clone
 * helpers copy only JSON members. storageMode is a static switch shared by all tests, so the test
 * that changes it sets it back to Json in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using Appearance;
using AppStorage;
using EntryViews;
using JsonStorage;
using Storage2;
using Strings2;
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

            // Encrypted output must not contain the plain word "two", and plain output must
            // contain it.
            Assert.Equal(encrypt, !File.ReadAllText(path).Contains("two"));
            Assert.Equal(list, StorageGateway.Load<List<string>>(path, encrypt));
        }

        [Fact]
        public void BinaryModeTakesOnlyThisAssemblysTypes()
        {
            string dir = IconFileTests.NewFolder();
            StorageGateway.storageMode = StorageMode.Xml;
            try
            {
                StorageGateway.Save(IconColorOption.Color, Path.Combine(dir, "a.bin"));
                // In Xml mode, IconColorOption, a type from the library under test, round-trips. A
                // framework List<string> is refused with a SerializationException when loaded.
                Assert.Equal(IconColorOption.Color, StorageGateway.Load<object>(Path.Combine(dir, "a.bin")));
                StorageGateway.Save(new List<string> { "x" }, Path.Combine(dir, "b.bin"));
                Assert.Throws<SerializationException>(() => StorageGateway.Load<List<string>>(Path.Combine(dir, "b.bin")));
            }
            finally
            {
                // Json is the mode the other tests set or expect.
                StorageGateway.storageMode = StorageMode.Json;
            }
        }

        [Fact]
        public void MissingJsonFileLoadsAsNull()
        {
            Assert.Null(JsonHelper.LoadJson<List<string>>(Path.Combine(IconFileTests.NewFolder(), "none.json")));
        }

        [Theory]
        [InlineData(false, "{\"Path\":\"p\"}")]
        [InlineData(true, "{\"IconPath\":null,\"IconColor\":null,\"SetTime\":null,\"Path\":\"p\"}")]
        public void SerializeKeepsNullsOnlyWhenAsked(bool nulls, string json)
        {
            Assert.Equal(json, JsonHelper.SerializeToJson(new FileItemView { Path = "p" }, nulls));
            Assert.Equal("p", JsonHelper.DeserializeJsonText<FileItemView>(json).Path);
        }

        [Fact]
        public void ReadSettingTakesKeyFromSettingsFileSection()
        {
            // The settings file path is built from two string table parts under app data. Deleting
            // the file first checks that a missing file reads as null.
            string path = Path.Combine(AppPaths.AppDataFolder, StringTable.GetString(7366), StringTable.GetString(7382));
            File.Delete(path);
            Assert.Null(JsonHelper.ReadSetting("k"));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The top-level object holds a section, named from the string table, whose object maps
            // k to v.
            File.WriteAllText(path, "{\"" + StringTable.GetString(11544) + "\":{\"k\":\"v\"}}");
            try
            {
                Assert.Equal("v", JsonHelper.ReadSetting("k"));
                Assert.Null(JsonHelper.ReadSetting("other"));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void CopiesCarryOnlyJsonMembers()
        {
            var item = new FileItemView { Path = "p", IconColor = "1,2,3", IsChecked = true };
            foreach (Func<FileItemView, FileItemView> copy in new Func<FileItemView, FileItemView>[] {
                ObjectCloning.CloneExtensions.Copy, ObjectExtensions.ObjectCloner.Copy })
            {
                FileItemView c = copy(item);
                Assert.NotSame(item, c);
                Assert.Equal(new[] { "p", "1,2,3" }, new[] { c.Path, c.IconColor });
                // IsChecked was true but is not a JSON member, so both copies leave it at false.
                Assert.False(c.IsChecked);
            }
        }
    }
}
