/*
 * Reads and writes keys in the application's appSettings section, matching keys case-insensitively
 * by default. Writes go to the executable's configuration file, and the section is then refreshed
 * so later reads see the new value.
 */
using System;
using System.Configuration;

namespace Configuration
{
    public class AppSettingsHelper
    {
        public static String GetAppSetting(String key, bool ignoreCase = true)
        {
            if (key == null)
                return null;

            if (ignoreCase)
            {
                // Returns the value of the first key whose lower-case form equals the requested
                // key's; with no match the method ends with null.
                foreach (String name in ConfigurationManager.AppSettings)
                {
                    if (name.ToLower() == key.ToLower())
                    {
                        return ConfigurationManager.AppSettings[name];
                    }
                }
            }
            else
            {
                return ConfigurationManager.AppSettings[key];
            }
            return null;
        }

        public static void SetAppSetting(String key, String value, bool ignoreCase = true)
        {
            bool hasKey = false;

            if (ignoreCase)
            {
                foreach (String name in ConfigurationManager.AppSettings)
                {
                    if (name.ToLower() == key.ToLower())
                    {
                        // The stored spelling of the key is kept so that Remove below hits the
                        // existing entry, not a differently cased duplicate.
                        hasKey = true;
                        key = name;
                        break;
                    }
                }
            }
            else
            {
                hasKey = ConfigurationManager.AppSettings[key] != null;
            }

            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (hasKey)
            {
                // An existing entry is removed before Add, so the key ends up holding just the new
                // value.
                config.AppSettings.Settings.Remove(key);
            }

            config.AppSettings.Settings.Add(key, value);
            config.Save(ConfigurationSaveMode.Modified);
            // Without this refresh, ConfigurationManager.AppSettings would keep returning the
            // cached values from before the save.
            ConfigurationManager.RefreshSection(Strings2.StringTable.GetString(10100));
        }
    }
}
