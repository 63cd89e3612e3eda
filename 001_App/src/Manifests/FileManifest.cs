/*
 * Manifest carried as JSON: a list of update entries, a notice, and a validity date and permission
 * kept as strings. ValidDateTime parses the stored date string on every read, using a format
 * string looked up in the string table, and falls back to default(DateTime) when parsing throws.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ErrorResponses;
using Newtonsoft.Json;
namespace Manifests
{
    /// <summary>
    /// With OptIn, only members marked JsonProperty are serialized, so the computed ValidDateTime
    /// would be skipped even without JsonIgnore.
    /// </summary>
    [JsonObject(MemberSerialization.OptIn)]
    [Annotations.ClassTag]
    public class FileManifest
    {
        private List<App.Update.UpdateInfo> files;

        private Updates2.UpdateNotice message;

        private string validDate;

        private string validPermission;

        [JsonProperty(PropertyName = "Files")]
        public List<App.Update.UpdateInfo> Files
        {
            get
            {
                return files;
            }
            set
            {
                files = value;
            }
        }

        [JsonProperty(PropertyName = "Message")]
        public Updates2.UpdateNotice Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;
            }
        }

        [JsonProperty(PropertyName = "ValidDate")]
        public string ValidDate
        {
            get
            {
                return validDate;
            }
            set
            {
                validDate = value;
            }
        }

        [JsonProperty(PropertyName = "ValidPermission")]
        public string ValidPermission
        {
            get
            {
                return validPermission;
            }
            set
            {
                validPermission = value;
            }
        }

        [JsonIgnore]
        public DateTime ValidDateTime
        {
            get
            {
                // Stays DateTime.MinValue if ParseDate throws for any reason, so callers cannot
                // tell a failed parse from a stored minimum date.
                DateTime result = default(DateTime);
                try
                {
                    result = NetworkTime.NetworkTimeProvider.ParseDate(ValidDate, Strings2.StringTable.GetString(6532));
                }
                catch (Exception)
                {
                }
                return result;
            }
        }
    }
}
