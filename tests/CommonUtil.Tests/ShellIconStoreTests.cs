/*
 * Checks the saved shell icon store. Icons are set, added, renamed and removed by key, and then
 * the test reloads the store and reads its saved icon file directly to confirm which keys were
 * kept and at what sizes. Each key carries a fresh Guid so earlier runs cannot interfere.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using AppStorage;
using IconExtraction;
using IconLibrary;
using Strings2;
using Xunit;
using static CommonUtil.Tests.IconFileTests;

namespace CommonUtil.Tests
{
    public class ShellIconStoreTests
    {
        static Icon NewIcon(params int[] sizes)
        {
            return new Icon(IconLibraryTests.WriteIco(NewFolder(), "i", sizes));
        }

        [Fact]
        public void IconsAreSetRenamedAndRemovedInTheSavedStore()
        {
            string a = "a" + Guid.NewGuid().ToString("N"), b = "b" + a, c = "c" + a;
            // Setting a new key with no icon fails, while setting it with an icon succeeds.
            Assert.False(ShellIconStore.SetIcon(a, a, null));
            Assert.True(ShellIconStore.SetIcon(a, a, NewIcon(16, 32)));
            Assert.True(ShellIconStore.AddIcon(b, NewIcon(16)));
            // Setting the upper-cased key replaces a's icon with a 48-pixel one instead of adding
            // another key.
            Assert.True(ShellIconStore.SetIcon(a.ToUpper(), a, NewIcon(48)));
            // With a null icon, this moves b to the key c and keeps its 16-pixel icon.
            Assert.True(ShellIconStore.SetIcon(b, c, null));

            ShellIconStore.LoadIcons();
            string file = Path.Combine(AppPaths.AppDataFolder, StringTable.GetString(5378), StringTable.GetString(5336));
            var saved = new IconCollection();
            saved.LoadFromFile(file);
            Assert.Equal(new[] { a, c }, saved.Select(icon => icon.GetKey()).Where(key => key.EndsWith(a)));
            // A key written in upper case and wrapped in dots still finds a's 48-pixel icon.
            Assert.Equal(48, ShellIconStore.GetIconBitmap("." + a.ToUpper() + ".").Width);
            Assert.Null(ShellIconStore.FindIcon(b));
            Assert.Equal(16, ShellIconStore.GetIconBitmap(c).Width);

            Assert.True(ShellIconStore.RemoveIcon(c));
            Assert.True(ShellIconStore.RemoveIcon(a));
            Assert.False(ShellIconStore.RemoveIcon(a));
            ShellIconStore.LoadIcons();
            Assert.Null(ShellIconStore.FindIcon(a));
        }
    }
}
