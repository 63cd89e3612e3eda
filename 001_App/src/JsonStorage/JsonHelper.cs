using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.IO;

namespace JsonStorage
{
    public class JsonHelper
    {
        /// <summary>
        /// JSON file to class
        /// </summary>
        public static T LoadJson<T>(string srcFilePath,
            bool base64 = false) where T : class
        {
            string jsonString = FileIO.FileHelper.ReadAllText(srcFilePath);
            if (base64)
            {
                jsonString = Cryptography2.StringCipher.Decrypt(jsonString);
            }
            return DeserializeJson<T>(jsonString);
        }

        public static void SaveJson(object src, string desFilePath,
            bool base64 = false)
        {
            string srcJSON = SerializeToJson(src, false);
            if (base64)
            {
                srcJSON = Cryptography2.StringCipher.Encrypt(srcJSON);
            }
            FileIO.FileHelper.WriteToFile(desFilePath, srcJSON, false, null, false);
        }

        /// <summary>
        /// convert object to json string
        /// </summary>
        /// <param name="src"></param>
        /// <param name="enableNullValue">keep null values</param>
        /// <returns></returns>
        public static string SerializeToJson(object src,
          bool enableNullValue = false)
        {
            JsonSerializerSettings jsonSettings = new JsonSerializerSettings();
            /* default configure*/
            if (!enableNullValue)
            {
                jsonSettings.NullValueHandling = NullValueHandling.Ignore;
            }

            Newtonsoft.Json.Formatting f = Formatting.None;
            if (Host.Diagnostics.DiagnosticsProbe.IsSuppressed())
            {
                f = Newtonsoft.Json.Formatting.Indented;
            }
            return JsonConvert.SerializeObject(src, f, jsonSettings);
        }

        public static T DeserializeJson<T>(string src)
        {
            T retObject = JsonConvert.DeserializeObject<T>(src);
            return retObject;
        }


        public static T DeserializeJsonText<T>(string src)
            where T : class
        {
            JsonSerializer s = new JsonSerializer();
            StringReader sr = new StringReader(src);
            return s.Deserialize(new JsonTextReader(sr), typeof(T)) as T;
        }

        public static JObject ParseJsonObject(string src)
        {
            string utf8_d = FileIO.FileHelper.ReadAllText(src);

            JObject o2_oJ = (JObject)JsonConvert.DeserializeObject(utf8_d);
            return o2_oJ;
        }

        public static string ReadSetting(string key)
        {
            try
            {
                string jsonPath = System.IO.Path.Combine(AppStorage.AppPaths.AppDataFolder,
                    Strings2.StringTable.GetString(7366), Strings2.StringTable.GetString(7382));
                /* check exist */
                if (!System.IO.File.Exists(jsonPath))
                {
                    return null;
                }

                var jsonObj = ParseJsonObject(jsonPath);
                var section = jsonObj[Strings2.StringTable.GetString(11544)];
                return section.Value<string>(key);
            }
            catch (Exception e_a)
            {
                Logging.Logger.LogException(e_a, null);
                return null;
            }
        }
    }
}
