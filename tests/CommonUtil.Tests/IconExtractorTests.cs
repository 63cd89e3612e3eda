using System;
using System.IO;
using IconExtraction;
using IconKit;
using Xunit;
using static CommonUtil.Tests.IconFileTests;

namespace CommonUtil.Tests
{
    public class IconExtractorTests
    {
        // A library of "alpha" (16, 32 px) and a second icon (48 px) that has resource id 5 instead of a name.
        static string Library()
        {
            string dir = NewFolder(), library = Path.Combine(dir, "set.icl");
            IconFactory.ConvertFilesToIconSet(new[] { IconLibraryTests.WriteIco(dir, "alpha", 16, 32), IconLibraryTests.WriteIco(dir, "beta", 48) }, library);
            byte[] bytes = File.ReadAllBytes(library);
            // Resource table: shift, RT_ICON record with 3 items, RT_GROUP_ICON record head, item 0, then item 1's id.
            int id = 0x40 + BitConverter.ToUInt16(bytes, 0x40 + 0x24) + 2 + 8 + 3 * 12 + 8 + 12 + 6;
            bytes[id] = 5;
            bytes[id + 1] = 0x80;
            File.WriteAllBytes(library, bytes);
            return library;
        }

        [Theory]
        [InlineData("", "alpha")]
        [InlineData(",0", "alpha")]
        [InlineData(", 1", "5")]
        [InlineData(",-5", "5")]
        [InlineData(",2", null)]
        [InlineData(",-1", null)]
        [InlineData(".none,0", null)]
        public void LocationsNameAnIconByIndexOrResourceId(string location, string tag)
        {
            IconEntry icon = IconExtractor.FromString(Library() + location);
            Assert.Equal(tag, icon?.GetTag());
            if (tag == "5")
                Assert.Equal(48, IconExtractor.GetBitmap(icon).Width);
        }
    }
}
