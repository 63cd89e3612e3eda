/*
 * Exercises the icon palette kept in two data files in the app data folder. Deleting the files and
 * calling EnsureDataFiles regenerates them. Loading then gives three groups and fifteen icons, and
 * saving grouped items writes back every group except Building. WriteDefaults restores the full
 * set. Other tests cover a corrupt group file falling back to the defaults and being logged, the
 * featured icon pick, the kind-to-style map, a group's display name, and how an icon's kind
 * follows its path and colour. The tests share the real data files, so the two that change them
 * write the defaults back.
 */
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using AppStorage;
using Appearance;
using IconPalette;
using Icons2;
using ItemGroups;
using ColorFormatting;
using Programs;
using ShellEnums;
using Strings2;
using Xunit;

namespace CommonUtil.Tests
{
    public class PaletteTests
    {
        static string DataFile(string name) => Path.Combine(AppPaths.AppDataFolder, name);

        [Fact]
        public void PaletteIsWrittenOnFirstUseAndSavesAllButBuildingGroup()
        {
            // Deleting both files first means EnsureDataFiles has to write them afresh, so the
            // test starts from generated defaults and not from whatever an earlier run left.
            File.Delete(DataFile("OpenIconColor.json"));
            File.Delete(DataFile("OpenIconGroup.json"));
            IconStore.EnsureDataFiles();

            // portable mode (the default) stores the files encrypted
            Assert.DoesNotContain("yellow", File.ReadAllText(DataFile("OpenIconGroup.json")));
            var groups = IconStore.LoadGroups();
            Assert.Equal(new[] { "Building", "yellow", "Transparent" }, groups.Select(g => g.GropId));
            Assert.All(groups, g => Assert.Equal(BitFlags.CommonIcon, g.GroupStyleType));
            var icons = IconStore.LoadIcons();
            Assert.Equal(15, icons.Count);
            Assert.Equal(ColorHelper.ToArgbHex(Color.LawnGreen), icons[0].IconColor);
            // Single throws on zero or several matches, so the first icon's colour must appear
            // exactly once in the yellow group, and that yellow icon carries the same Id as the
            // first icon.
            Assert.Equal(icons[0].Id, icons.Single(i => i.GropId == "yellow" && i.IconColor == icons[0].IconColor).Id);

            // Each group gets the loaded icons that share its GropId, which is the grouped form
            // SaveItems takes.
            foreach (ItemGroup g in groups)
                g.Items = new ObservableCollection<ProgramItem>(icons.Where(i => i.GropId == g.GropId));
            IconStore.SaveItems(groups);
            // Of the 15 icons loaded before the save, only these 5 come back, because the Building
            // icons are not written. The ids are sorted so that group order does not matter.
            Assert.Equal(new[] { "Transparent", "yellow", "yellow", "yellow", "yellow" },
                IconStore.LoadIcons().Select(i => i.GropId).OrderBy(id => id));

            // Putting the full 15 back leaves the default palette in place for the other tests.
            IconStore.WriteDefaults();
            Assert.Equal(15, IconStore.LoadIcons().Count);
        }

        [Fact]
        public void UnreadableGroupFileFallsBackToDefaultsAndIsLogged()
        {
            string log = DataFile(AppPaths.ErrorLogName);
            // The log's length is recorded first, taken as zero if the log is absent, so any
            // growth shows the failure was logged during this test.
            long before = File.Exists(log) ? new FileInfo(log).Length : 0;
            File.WriteAllText(DataFile("OpenIconGroup.json"), "not base64!");
            try
            {
                // Same, not Equal: the fallback is the cached default group list itself.
                Assert.Same(IconStore.GetDefaultGroups(), IconStore.LoadGroups());
                Assert.True(new FileInfo(log).Length > before);
            }
            finally
            {
                // This runs in finally so the unreadable file never outlives the test, even when
                // an assertion fails.
                IconStore.WriteDefaults();
            }
        }

        [Fact]
        public void FeaturedIconsAreTheFirstEightBuildingColours()
        {
            var featured = IconStore.PickFeaturedIcons();
            Assert.Equal(8, featured.Count);
            Assert.Equal(ColorHelper.ToArgbHex(Color.LawnGreen), featured[0].IconColor);
            // Index 0 is LawnGreen, as in the full icon list, and index 7, the eighth and last
            // pick, is Pink.
            Assert.Equal(ColorHelper.ToArgbHex(Color.Pink), featured[7].IconColor);
            Assert.All(featured, i => Assert.True(i.VipEffect && i.GropId == "Building"));
        }

        [Theory]
        [InlineData(IconTarget.File, BitFlags.File)]
        [InlineData(IconTarget.Directory, BitFlags.Directory)]
        [InlineData(IconTarget.Drive, BitFlags.Drive)]
        [InlineData((IconTarget)7, BitFlags.None)]
        public void KindMapsToGroupStyle(IconTarget kind, BitFlags style)
        {
            Assert.Equal(style, IconStore.MapKindToStyle(kind));
        }

        [Fact]
        public void GroupDisplayNameFollowsItemCount()
        {
            // The group starts with one item and gets a second one afterwards, so the expected "2"
            // shows the display name counts the live collection. Renaming the group updates the
            // name as well.
            var group = new ItemGroup { GroupName = "G", Items = new ObservableCollection<ProgramItem> { new IconInfo() } };
            group.Items.Add(new IconInfo());
            Assert.Equal("G" + StringTable.GetString(6718) + "2" + StringTable.GetString(6726), group.DispalyGroupName);
            group.GroupName = "H";
            Assert.Equal("H" + StringTable.GetString(6718) + "2" + StringTable.GetString(6726), group.DispalyGroupName);
        }

        [Theory]
        [InlineData(null, null, IconColorOption.None, false)]
        [InlineData(null, "#FF000000", IconColorOption.Color, false)]
        [InlineData("a.png", "#FF000000", IconColorOption.IconPath, true)]
        public void IconKindFollowsPathThenColour(string path, string color, IconColorOption kind, bool checkExtension)
        {
            var info = new IconInfo { IconPath = path, IconColor = color };
            Assert.Equal(kind, info.GetIconKind());
            Assert.Equal(checkExtension, info.ShouldCheckIconExtension());
        }
    }
}
