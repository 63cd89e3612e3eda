/*
 * Loads, caches, resets and saves the user's AppConfig at Config/UserSetting.json under the app
 * data folder through StorageGateway, passing IsPortableMode as the encrypt flag in both
 * directions. Instance loads on first use. If loading throws, the exception is logged; if it
 * throws or yields null, a shared preset built from DefaultSettingsProvider is used instead.
 * Loading also pushes the config's colors into ColorTheme2.Instance. ApplySetting and
 * InitializeSettings work on the cached config, so Instance must have run first;
 * InitializeSettings resets that config to defaults, reapplies its colors and saves it.
 */
using System;
using System.Runtime.CompilerServices;
using AppConfiguration;
using AppStorage;
using ContextMenu.Settings;
using Defaults;
using Logging;
using App.Keys;
using UserPreferences;
using Storage2;
using App.Theme;

namespace Settings
{
    public class SettingsManager
    {
        /// <summary>
        /// This flag is passed as the encrypt argument of StorageGateway on both load and
        /// save, so changing it changes how the config file is read and written.
        /// </summary>
        public static bool IsPortableMode = true;

        /// <summary>
        /// 缓存原始的用户配置
        /// </summary>
        static AppConfig _cachedConfig;

        /// <summary>
        /// 预设配置，当未加载之前用户配置时使用
        /// </summary>
        static AppConfig _presetConfig;

        /// <summary>
        /// Shared default system settings, built once by CreateSystemSetting and reused by the
        /// preset config.
        /// </summary>
        static AppSettings2 _systemSetting;

        /// <summary>
        /// 系统配置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static AppConfig Instance()
        {
            // Loads at most once until ResetInstance clears the cache.
            if (_cachedConfig == null)
            {
                _cachedConfig = LoadUserSetting();
            }

            return _cachedConfig;
        }

        /// <summary>
        /// 清除缓存配置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ResetInstance()
        {
            // The next Instance call reads the file again. Until then, ApplySetting and
            // InitializeSettings see a null cache.
            _cachedConfig = null;
        }

        /// <summary>
        /// 获取用户系统设置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static AppConfig LoadUserSetting()
        {
            AppConfig config = null;
            try
            {
                config = StorageGateway.Load<AppConfig>(GetConfigFilePath(), IsPortableMode);
            }
            catch (Exception exc)
            {
                // The exception is logged and swallowed, so an unreadable file falls through to
                // the preset config.
                Logger.LogException(exc, null);
            }

            //为了解决应用程序首次启动配置文件未创建导致程序初始化失败的问题
            //此时使用预设的配置传递给相关组件
            if (config == null)
            {
                // The preset is one shared object, so edits to a config obtained this way also
                // change what later fallbacks return. Its colors then go into ColorTheme2 just as
                // a loaded config's would.
                config = CreateDefaultConfig();
            }

            //加载皮肤配置
            ColorTheme2.Instance.CopyColorsFrom(config.SystemSetting.ColorsManager);

            return config;
        }

        /// <summary>
        /// 获取配置文件位置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static string GetConfigFilePath()
        {
            // The result is AppDataFolder\Config\UserSetting.json, joined by Path.Combine.
            return System.IO.Path.Combine(
                AppPaths.AppDataFolder,
                "Config",
                "UserSetting.json"
            );
        }

        /// <summary>
        /// 应用系统配置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ApplySetting()
        {
            // Saves the cached config as it stands; when the cache is null nothing is written,
            // because StorageGateway.Save returns early on null.
            AppSetting(_cachedConfig);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitializeSettings()
        {
            // The menu settings are replaced with a new object, while the existing SystemSetting
            // object is kept and reset in place by ResetDefaults before its lists are overwritten.
            _cachedConfig.OtherMenu = new MenuSettings();

            _cachedConfig.SystemSetting.ResetDefaults();
            // The language is the shared cached default entry, while hot keys, file icons and
            // colors are freshly built objects.
            _cachedConfig.SystemSetting.SelectLanguageItem = DefaultSettingsProvider.DefaultLanguageItem();
            _cachedConfig.SystemSetting.HotKeyList = DefaultSettingsProvider.DefaultHotKeys();
            //新添加的文件图标配置(可防止无法重置数据)
            _cachedConfig.SystemSetting.FileIconList = DefaultSettingsProvider.DefaultFileIcons();

            _cachedConfig.SystemSetting.ColorsManager = DefaultSettingsProvider.DefaultColorSettings();

            // Colors go into ColorTheme2.Instance before saving, mirroring what LoadUserSetting
            // does after loading.
            ColorTheme2.Instance.CopyColorsFrom(_cachedConfig.SystemSetting.ColorsManager);

            AppSetting(_cachedConfig);
        }


        /// <summary>
        /// 应用系统配置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void AppSetting(AppConfig config)
        {
            StorageGateway.Save(config, GetConfigFilePath(), IsPortableMode);
        }

        /// <summary>
        /// 获取预设配置（当未加载之前用户配置时使用）
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static AppConfig CreateDefaultConfig()
        {
            // Built once; every fallback returns the same AppConfig instance, whose SystemSetting
            // is the shared object from CreateSystemSetting.
            if (_presetConfig == null)
            {
                _presetConfig = new AppConfig();
                _presetConfig.OtherMenu = new MenuSettings();
                _presetConfig.SystemSetting = CreateSystemSetting();
            }

            return _presetConfig;
        }

        /// <summary>
        /// 系统设置
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static AppSettings2 CreateSystemSetting()
        {
            if (_systemSetting == null)
            {
                _systemSetting = new AppSettings2();
                _systemSetting.SelectLanguageItem = DefaultSettingsProvider.DefaultLanguageItem();
                _systemSetting.HotKeyList = DefaultSettingsProvider.DefaultHotKeys();
                //新添加的文件图标配置(可防止无法重置数据)
                _systemSetting.FileIconList = DefaultSettingsProvider.DefaultFileIcons();
                _systemSetting.ColorsManager = DefaultSettingsProvider.DefaultColorSettings();
            }

            return _systemSetting;
        }

    }
}
