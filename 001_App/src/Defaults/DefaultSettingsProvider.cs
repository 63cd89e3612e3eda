/*
 * Builds the default values that SettingsManager puts into a fresh or reset configuration: a hot
 * key list, file extensions with display names, the language entries offered for selection, and a
 * color theme. Every method except DefaultLanguageItem builds new objects on each call, so callers
 * can change them without affecting later calls. DefaultLanguageItem instead caches one entry in a
 * static field and returns that same instance every time. GetLanguageItems and SettingsManager
 * therefore share that one language object.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using AppConfiguration;
using App.Keys;
using App.Lists;
using Localization;
using App.Theme;

namespace Defaults
{
    public static class DefaultSettingsProvider
    {
        /// <summary>
        /// Stays null until the first DefaultLanguageItem call stores the entry, and is reused
        /// after that.
        /// </summary>
        static LanguageEntry defaultLanguageItem;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<HotKeySettings> DefaultHotKeys()
        {
            // There are four entries, each enabled with Ctrl+Alt and without Shift, and they
            // differ by Id, Name and KeyId. Tag is set only on Recycle (a Color) and Copy (the int
            // 0), so the type held in Tag differs between entries and is left unset on the other
            // two.
            return new List<HotKeySettings>
            {
                new HotKeySettings
                {
                    Id = "Icon",
                    Name = "图标 -(Icon)删除",
                    IsUsable = true,
                    IsSelectCtrl = true,
                    IsSelectAlt = true,
                    IsSelectShift = false,
                    KeyId = 83
                },
                new HotKeySettings
                {
                    Id = "MoveTop",
                    Name = "移至顶部(MoveTop)",
                    IsUsable = true,
                    IsSelectCtrl = true,
                    IsSelectAlt = true,
                    IsSelectShift = false,
                    KeyId = 72
                },
                new HotKeySettings
                {
                    Id = "Recycle",
                    Name = "清空回收站(Recycle)",
                    IsUsable = true,
                    IsSelectCtrl = true,
                    IsSelectAlt = true,
                    IsSelectShift = false,
                    Tag = Colors.LawnGreen,
                    KeyId = 70
                },
                new HotKeySettings
                {
                    Id = "Copy", Name = "复制选中项(Copy)",
                    IsUsable = true,
                    IsSelectCtrl = true,
                    IsSelectAlt = true,
                    IsSelectShift = false,
                    Tag = 0,
                    KeyId = 79
                }
            };
        }

        #region 新建文件图标设置

        /// <summary>
        /// 默认新建文件图标设置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static List<ListItem> DefaultFileIcons()
        {
            // Each entry pairs an extension, with its leading dot, with a display name. Several
            // extensions share a name, e.g. .doc and .docx both map to "Word 文档".
            return new List<ListItem>()
            {
                new ListItem { Id = ".doc", Name = "Word 文档"},
                new ListItem { Id = ".docx", Name = "Word 文档"},
                new ListItem { Id = ".txt", Name = "文本文档"},
                new ListItem { Id = ".md", Name = "Markdown 源码"},
                new ListItem { Id = ".html", Name = "HTML 文档"},
                new ListItem { Id = ".ppt", Name = "演示文稿"},
                new ListItem { Id = ".pptx", Name = "演示文稿"},
                new ListItem { Id = ".bmp", Name = "位图"},
            };
        }

        #endregion

        /// <summary>
        /// 默认语言
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static LanguageEntry DefaultLanguageItem()
        {
            // The first call builds and stores the entry, and later calls return that same object.
            // Any change a caller makes to it is therefore seen by GetLanguageItems,
            // CreateSystemSetting and InitializeSettings.
            if (defaultLanguageItem == null)
            {
                defaultLanguageItem = new LanguageEntry
                {
                    Name = "简体中文",
                    Id = "Icon"
                };
                // The display name is given the same value as Id.
                defaultLanguageItem.SetDisplayName("Icon");
                defaultLanguageItem.FilePath = "";
            }

            return defaultLanguageItem;
        }

        /// <summary>
        /// 经典
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LanguageEntry CreateLanguageItem()
        {
            // Unlike DefaultLanguageItem, this builds a new entry on every call, so two calls
            // return distinct objects.
            var result = new LanguageEntry
            {
                Name = "经典",
                Id = "MoveTop"
            };
            result.SetDisplayName("MoveTop");
            result.FilePath = "";
            return result;
        }

        /// <summary>
        /// 语言选择
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<LanguageEntry> GetLanguageItems()
        {
            // The order is fixed: the cached default entry comes first, then the entry from
            // CreateLanguageItem.
            List<LanguageEntry> dataSource = new List<LanguageEntry>();

            //新语言请按照以下格式
            dataSource.Add(DefaultLanguageItem());
            dataSource.Add(CreateLanguageItem());

            // Always returns two entries; the first is the shared cached instance and the second
            // is new on each call.
            return dataSource;
        }

        /// <summary>
        /// 获取默认设置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ColorTheme2 DefaultColorSettings()
        {
            // ColorConverter.ConvertFromString accepts both hex ARGB strings and named colors such
            // as White, and it returns object, hence the casts. A new theme is returned on each
            // call, and SettingsManager copies its colors into ColorTheme2.Instance.
            return new ColorTheme2
            {
                AlternationEvenColor = (Color)ColorConverter.ConvertFromString("#FFEEEEEE"),
                AlternationOddColor = (Color)ColorConverter.ConvertFromString("White"),
                MouseOverColor = (Color)ColorConverter.ConvertFromString("#FFE1E8FF"),
                MouseSelectedColor = (Color)ColorConverter.ConvertFromString("#FFBFD4FF"),
            };
        }
    }
}
