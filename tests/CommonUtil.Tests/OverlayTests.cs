/*
 * Checks the overlay catalogue and store when nothing has been saved. Loading must return the
 * cached default list itself, in a fixed kind order, with a 20×20 bitmap on every item, and a
 * lookup by kind must return an item from that same list. A second test checks that a file item's
 * overlay name follows its kind.
 */
using System.Linq;
using OverlayFiles;
using OverlayCatalog;
using OverlayKinds;
using OverlayStorage;
using Strings2;
using Xunit;

namespace CommonUtil.Tests
{
    public class OverlayTests
    {
        [Fact]
        public void WithNothingSavedDefaultsLoadWithPreviews()
        {
            var list = OverlayManager.LoadOverlays();
            Assert.Same(OverlayManager.CreateDefaultOverlays(), list);
            Assert.Equal(new[] { OverlayIconKind.Ok, OverlayIconKind.Warning, OverlayIconKind.Error, OverlayIconKind.Information, OverlayIconKind.Question },
                list.Select(o => o.OverlayIconType).ToArray());
            Assert.Equal(new[] { 7532, 7540, 7550, 7558, 7566 }.Select(StringTable.GetString), list.Select(o => o.OverlayName));
            Assert.All(list, o => Assert.Equal(new System.Drawing.Size(20, 20), o.NormalBitmap.Size));
            Assert.Same(OverlayManager.FindOverlay(OverlayIconKind.Error), list[2]);

            Assert.Empty(OverlayStore.LoadOverlayItems());
            Assert.Same(OverlayStore.GetOverlayCache(), OverlayStore.OverlayItems);
        }

        [Theory]
        [InlineData(OverlayIconKind.Information, 7558)]
        [InlineData((OverlayIconKind)9, 0)]
        public void FileItemNamesItsOverlay(OverlayIconKind kind, int nameId)
        {
            // A nameId of 0 becomes an expected empty name instead of a string table lookup,
            // covering the cast kind value 9 that no overlay names.
            string name = nameId == 0 ? "" : StringTable.GetString(nameId);
            Assert.Equal(name, new OverlayFileItem { OverlayIconType = kind }.IconOverlayName);
        }
    }
}
