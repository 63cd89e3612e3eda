/*
 * Describes one downloadable file for the update process, read from and written to JSON by
 * Newtonsoft.Json in opt-in mode, so only members marked JsonProperty appear in the JSON. The six
 * marked properties carry type, level, name, version, URL and description. LocalPath, CheckUpdate,
 * the sort order and the note live only in memory and are set by code after loading.
 */
namespace App.Update {
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class UpdateInfo {
        private Downloads.DownloadType downloadType;

        private Startup2.StartupMode downloadLevel;

        private string fileName;

        private string fileVersion;

        private string downloadUrl;

        private string description;

        private string localPath;

        private bool checkUpdate;

        private int sortOrder;

        private string note;

        [Newtonsoft.Json.JsonProperty(PropertyName="DownLoadType")]
        public Downloads.DownloadType DownloadType {
            get {
                return this.downloadType;
            }
            set {
                this.downloadType = value;
            }
        }

        /// <summary>
        /// JSON names are set here and need not match the property names; keep them as they are, or
        /// existing JSON no longer maps onto these properties.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName="DownLoadLeve1")]
        public Startup2.StartupMode DownloadLevel {
            get {
                return this.downloadLevel;
            }
            set {
                this.downloadLevel = value;
            }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName="FileName")]
        public string FileName {
            get {
                return this.fileName;
            }
            set {
                this.fileName = value;
            }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName="FileVersion")]
        public string FileVersion {
            get {
                return this.fileVersion;
            }
            set {
                this.fileVersion = value;
            }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName="DownLoadUrl")]
        public string DownloadUrl {
            get {
                return this.downloadUrl;
            }
            set {
                this.downloadUrl = value;
            }
        }

        [Newtonsoft.Json.JsonProperty(PropertyName="Description")]
        public string Description {
            get {
                return this.description;
            }
            set {
                this.description = value;
            }
        }

        [Newtonsoft.Json.JsonIgnore()]
        public string LocalPath {
            get {
                return this.localPath;
            }
            set {
                this.localPath = value;
            }
        }

        /// <summary>
        /// This property has no JsonProperty, so it is never read from JSON, and deserialized
        /// objects keep the true set by the constructor.
        /// </summary>
        public bool CheckUpdate {
            get {
                return this.checkUpdate;
            }
            set {
                this.checkUpdate = value;
            }
        }

        /// <summary>
        /// These are methods rather than properties, and their fields carry no JsonProperty, so
        /// sort order and note are not serialized; sortOrder starts at 0 and note at null.
        /// </summary>
        public int GetSortOrder() {
            return this.sortOrder;
        }

        public void SetSortOrder(int value) {
            this.sortOrder = value;
        }

        public string GetNote() {
            return this.note;
        }

        public void SetNote(string value) {
            this.note = value;
        }

        public UpdateInfo() {
            this.checkUpdate = true;
        }
    }
}
