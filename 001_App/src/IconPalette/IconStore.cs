/*
 * Keeps the colour palette's default icons and groups, saves them to two JSON files in the app
 * data folder, loads them back, and maps item kinds to group styles. The static constructor runs
 * EnsureDataFiles, so the first use of any member writes the default icons and groups if their
 * files are missing. The defaults are built once and cached in two static lists, so
 * GetDefaultIcons and GetDefaultGroups return the same list objects on every call. Load failures
 * fall back to those shared lists. Every save and load passes the portable-mode setting on to the
 * storage gateway.
 */
using AppStorage;
using Icons2;
using ItemGroups;
using Logging;
using ColorFormatting;
using Programs;
using Settings;
using ShellEnums;
using Storage2;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace IconPalette
{
    /// <summary>
    /// 就绪颜色
    /// </summary>
    public class IconStore
    {
        #region　字段及构造
        /// <summary>
        /// 颜色分组
        /// </summary>
        private static List<ItemGroup> _multiColorHelperGroups;

        /// <summary>
        /// 颜色
        /// </summary>
        private static List<IconInfo> _multiColorHelperModels;

        static IconStore()
        {
            EnsureDataFiles();
        }

        #endregion

        /// <summary>
        /// 数据文件不存在时写入默认数据
        /// </summary>
        public static void EnsureDataFiles()
        {
            // Each file is checked on its own. A missing colour file is rewritten without touching
            // an existing group file, and the other way round.
            if (!File.Exists(Path.Combine(AppPaths.AppDataFolder, "OpenIconColor.json")))
            {
                SaveData(GetDefaultIcons());
            }

            if (!File.Exists(Path.Combine(AppPaths.AppDataFolder, "OpenIconGroup.json")))
            {
                SaveGroupData(GetDefaultGroups());
            }
        }

        /// <summary>
        /// 保存分组中的颜色
        /// </summary>
        public static void SaveItems(IEnumerable<ItemGroup> groups)
        {
            // Items in the Building group are left out, so only the other groups' colours reach
            // OpenIconColor.json. With the defaults, that keeps the four yellow entries and the
            // one Transparent entry.
            List<IconInfo> icons = new List<IconInfo>();
            foreach (ItemGroup group in groups)
            {
                if (!group.GropId.Equals("Building"))
                {
                    foreach (ProgramItem item in group.Items)
                    {
                        icons.Add(item as IconInfo);
                    }
                }
            }

            SaveData(icons);
        }

        /// <summary>
        /// 写入默认数据
        /// </summary>
        public static void WriteDefaults()
        {
            // Unlike EnsureDataFiles, this overwrites both files whether or not they already
            // exist.
            SaveData(GetDefaultIcons());
            SaveGroupData(GetDefaultGroups());
        }

        /// <summary>
        /// 保存颜色模型
        /// </summary>
        /// <param name="items"></param>
        public static void SaveData(
            IEnumerable<IconInfo> items)
        {
            string savePath = Path.Combine(AppPaths.AppDataFolder, "OpenIconColor.json");
            StorageGateway.Save(items, savePath, SettingsManager.IsPortableMode);
        }

        /// <summary>
        /// 保存分组
        /// </summary>
        /// <param name="items"></param>
        public static void SaveGroupData(
            IEnumerable<ItemGroup> items)
        {
            string savePath = Path.Combine(AppPaths.AppDataFolder, "OpenIconGroup.json");
            StorageGateway.Save(items, savePath, SettingsManager.IsPortableMode);
        }

        /// <summary>
        /// 加载分组
        /// </summary>
        public static List<ItemGroup> LoadGroups()
        {
            try
            {
                // A file that loads as null is returned as null without sorting. Only an exception
                // leads to the default groups.
                var items = StorageGateway.Load<List<ItemGroup>>(
                      Path.Combine(AppPaths.AppDataFolder, "OpenIconGroup.json"), SettingsManager.IsPortableMode);

                if (items != null)
                {
                    // Groups are ordered by SortIndex, as the defaults are numbered.
                    items.Sort((a, b) => a.SortIndex.CompareTo(b.SortIndex));
                }

                return items;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, null);
                // The fallback is the cached default list itself, so a caller that edits it also
                // changes what later default calls return.
                return GetDefaultGroups();
            }
        }

        /// <summary>
        /// 从json中加载颜色
        /// </summary>
        /// <returns></returns>
        public static List<IconInfo> LoadIcons()
        {
            try
            {
                // The loaded list is returned as it is, null included. Only an exception leads to
                // the default icons.
                return StorageGateway.Load<List<IconInfo>>(Path.Combine(AppPaths.AppDataFolder, "OpenIconColor.json"),
                    SettingsManager.IsPortableMode);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, null);
                return GetDefaultIcons();
            }
        }

        /// <summary>
        /// 选取推荐颜色
        /// </summary>
        /// <returns></returns>
        public static List<IconInfo> PickFeaturedIcons()
        {
            // There are ten default "Building" colours, so this takes the first eight in
            // declaration order, from LawnGreen to Pink.
            List<IconInfo> items = GetDefaultIcons().FindAll(item => item.GropId == "Building").Take(8).ToList();
            // These are the cached default objects, not copies, because IconInfo is a reference
            // type. Setting VipEffect here therefore also shows on the same items in later
            // GetDefaultIcons results.
            items.ForEach(model =>
            {
                model.GropId = "Building";
                model.VipEffect = true;
            });
            return items;
        }

        /// <summary>
        /// 加载色块
        /// </summary>
        /// <returns></returns>
        public static List<IconInfo> GetDefaultIcons()
        {
            // Only the first call builds the list. Later calls return the same instance, with any
            // changes callers have made to it.
            if (_multiColorHelperModels != null)
            {
                return _multiColorHelperModels;
            }

            List<IconInfo> items = new List<IconInfo>();

            items.Add(
               new IconInfo
               {
                   Name = "苹果绿",
                   GropId = "Building",
                   IconColor = ColorHelper.ToArgbHex(Color.LawnGreen)
               });
            items.Add(
              new IconInfo
              {
                  Name = "黄色",
                  GropId = "Building",
                  IconColor = ColorHelper.ToArgbHex(Color.Yellow)
              });
            items.Add(
              new IconInfo
              {
                  Name = "橙红",
                  GropId = "Building",
                  IconColor = ColorHelper.ToArgbHex(Color.Tomato)
              });
            items.Add(
              new IconInfo
              {
                  Name = "蓝色",
                  GropId = "Building",
                  IconColor = ColorHelper.ToArgbHex(Color.Blue)
              });
            items.Add(
              new IconInfo
              {
                  Name = "白色",
                  GropId = "Building",
                  IconColor = ColorHelper.ToArgbHex(Color.White)
              });
            items.Add(
              new IconInfo
              {
                  Name = "紫罗兰",
                  GropId = "Building",
                  IconColor = ColorHelper.ToArgbHex(Color.Violet)
              });
            items.Add(
              new IconInfo
              {
                  Name = "暗灰",
                  GropId = "Building",
                  IconColor = ColorHelper.ToArgbHex(Color.Black)
              });
            items.Add(
              new IconInfo
              {
                  Name = "粉红",
                  GropId = "Building",
                  IconColor = ColorHelper.ToArgbHex(Color.Pink)
              });
            items.Add(
              new IconInfo
              {
                  Name = "沙褐色",
                  GropId = "Building",
                  IconColor = ColorHelper.ToArgbHex(Color.SandyBrown)
              });
            items.Add(
              new IconInfo
              {
                  Name = "宝石绿",
                  GropId = "Building",
                  IconColor = ColorHelper.ToArgbHex(Color.Aquamarine)
              });
            // The yellow group repeats colours from Building. Its first entry has the same name as
            // the Tomato entry but uses Red.
            items.Add(
              new IconInfo
              {
                  Name = "橙红",
                  GropId = "yellow",
                  IconColor = ColorHelper.ToArgbHex(Color.Red)
              });
            items.Add(
              new IconInfo
              {
                  Name = "苹果绿",
                  GropId = "yellow",
                  IconColor = ColorHelper.ToArgbHex(Color.LawnGreen)
              });
            items.Add(
              new IconInfo
              {
                  Name = "蓝色",
                  GropId = "yellow",
                  IconColor = ColorHelper.ToArgbHex(Color.Blue)
              });
            items.Add(
             new IconInfo
             {
                 Name = "紫罗兰",
                 GropId = "yellow",
                 IconColor = ColorHelper.ToArgbHex(Color.Violet)
             });
            // The only entry in the Transparent group, which matches the third default group.
            items.Add(
              new IconInfo
              {
                  Name = "透明色",
                  GropId = "Transparent",
                  IconColor = ColorHelper.ToArgbHex(Color.Transparent)
              });

            // The Id comes from the hash of the colour value, so entries with equal colours get
            // equal Ids. For example, the LawnGreen, Blue and Violet entries in Building each
            // share an Id with their counterparts in yellow.
            foreach (IconInfo item in items)
            {
                item.Id = item.IconColor.GetHashCode().ToString();
            }

            _multiColorHelperModels = items;
            return items;
        }

        #region 颜色分组
        /// <summary>
        /// 默认分组
        /// </summary>
        public static List<ItemGroup> GetDefaultGroups()
        {
            if (_multiColorHelperGroups != null)
            {
                return _multiColorHelperGroups;
            }

            // The cache field is assigned before the groups are added, so the list is filled in
            // place.
            _multiColorHelperGroups = new List<ItemGroup>();
            // These GropId values match the GropId of the default icons, which is how colours are
            // tied to groups. SortIndex 1 to 3 sets the order LoadGroups sorts by.
            _multiColorHelperGroups.Add(
                new ItemGroup
                {
                    GropId = "Building",
                    SortIndex = 1,
                    GroupName = "库存颜色"
                });
            _multiColorHelperGroups.Add(
                new ItemGroup
                {
                    GropId = "yellow",
                    SortIndex = 2,
                    GroupName = "红色热点"
                });
            _multiColorHelperGroups.Add(
               new ItemGroup
               {
                   GropId = "Transparent",
                   SortIndex = 3,
                   GroupName = "隐藏颜色"
               });

            foreach (var item in _multiColorHelperGroups)
            {
                // Every default group gets the CommonIcon style, whatever its content.
                item.GroupStyleType = BitFlags.CommonIcon;
            }

            return _multiColorHelperGroups;
        }

        /// <summary>
        /// 按条目类型取分组样式
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static BitFlags MapKindToStyle(IconTarget target)
        {
            // Any target other than File, Directory or Drive keeps None.
            BitFlags groupStyleType = BitFlags.None;
            switch (target)
            {
                case IconTarget.File:
                    groupStyleType = BitFlags.File;
                    break;
                case IconTarget.Directory:
                    groupStyleType = BitFlags.Directory;
                    break;
                case IconTarget.Drive:
                    groupStyleType = BitFlags.Drive;
                    break;
            }

            return groupStyleType;
        }

        #endregion
    }
}
