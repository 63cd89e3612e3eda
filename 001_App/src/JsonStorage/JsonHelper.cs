/*
 * Moves objects to and from JSON text with Newtonsoft.Json and keeps that text in files,
 * optionally passed through StringCipher. LoadJson reads the file, decrypts it when asked and
 * deserializes it; SaveJson serializes without null members, encrypts when asked and writes.
 * ReadSetting builds a settings path under the app data folder from string-table names and parses
 * that file as a JSON object. It returns one string value from a named section, or null when the
 * file is missing or any step throws.
 */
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
            bool encrypted = false) where T : class
        {
            string jsonString = FileIO.FileHelper.ReadAllText(srcFilePath);
            if (encrypted)
            {
                jsonString = Cryptography2.StringCipher.Decrypt(jsonString);
            }
            return DeserializeJson<T>(jsonString);
        }

        public static void SaveJson(object src, string desFilePath,
            bool encrypted = false)
        {
            // Null members are left out of the file, so on load they keep whatever value the type
            // gives them when it is constructed.
            string json = SerializeToJson(src, false);
            if (encrypted)
            {
                json = Cryptography2.StringCipher.Encrypt(json);
            }
            FileIO.FileHelper.WriteToFile(desFilePath, json, false, null, false);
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
            // Output is indented only while a debugger is attached; the JSON content is the same
            // either way and only whitespace differs.
            if (System.Diagnostics.Debugger.IsAttached)
            {
                f = Newtonsoft.Json.Formatting.Indented;
            }
            return JsonConvert.SerializeObject(src, f, jsonSettings);
        }

        public static T DeserializeJson<T>(string src)
        {
            return JsonConvert.DeserializeObject<T>(src);
        }


        public static T DeserializeJsonText<T>(string src)
            where T : class
        {
            JsonSerializer s = new JsonSerializer();
            StringReader sr = new StringReader(src);
            // The as cast yields null rather than throwing when the result is not a T.
            return s.Deserialize(new JsonTextReader(sr), typeof(T)) as T;
        }

        public static JObject ParseJsonObject(string filePath)
        {
            string json = FileIO.FileHelper.ReadAllText(filePath);

            // A top-level array or plain value parses to a token that is not a JObject, and this
            // cast then throws.
            return (JObject)JsonConvert.DeserializeObject(json);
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
                // A missing section gives null here and the next call throws, which the catch
                // turns into a logged null; a missing key inside an existing section just returns
                // null.
                var section = jsonObj[Strings2.StringTable.GetString(11544)];
                return section.Value<string>(key);
            }
            catch (Exception ex)
            {
                Logging.Logger.LogException(ex, null);
                return null;
            }
        }
    }
}
