using System;
using System.Configuration;

namespace Configuration
{
    public class AppSettingsHelper
    {
        public static String GetAppSetting(String key, bool prevent_case = true)
        {
            if (key == null)
                return null;

            if (prevent_case)
            {
                foreach (String i in ConfigurationManager.AppSettings)
                {
                    if (i.ToLower() == key.ToLower())
                    {
                        return ConfigurationManager.AppSettings[i];
                    }
                }
            }
            else
            {
                return ConfigurationManager.AppSettings[key];
            }
            return null;
        }

        public static void SetAppSetting(String key, String value, bool prevent_case = true)
        {
            bool has_key = false;

            if (prevent_case)
            {
                foreach (String i in ConfigurationManager.AppSettings)
                {
                    if (i.ToLower() == key.ToLower())
                    {
                        has_key = true;
                        key = i;
                        break;
                    }
                }
            }
            else
            {
                has_key = ConfigurationManager.AppSettings[key] != null;
            }

            var v = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            if (has_key)
            {
                v.AppSettings.Settings.Remove(key);
            }

            v.AppSettings.Settings.Add(key, value);
            v.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection(Strings2.StringTable.GetString(10100));
        }
    }
}
