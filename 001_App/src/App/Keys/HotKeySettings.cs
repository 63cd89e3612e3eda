/*
 * Holds one hotkey definition that Newtonsoft.Json saves and loads, made of three modifier flags
 * and a key code. The key is stored as a number in KeyId. SelectedKeyIndex converts between that
 * number and a position in a list of the letters A to Z, which GetListKeys builds once and then
 * reuses for every instance.
 */
using System.Collections.Generic;


namespace App.Keys {
    [Newtonsoft.Json.JsonObject]
    public class HotKeySettings {
        private string id;

        private string name;

        private bool isUsable;

        private bool isSelectCtrl;

        private bool isSelectShift;

        private bool isSelectAlt;

        private int keyId;

        private object tag;

        /// <summary>
        /// Cached list shared by all instances; it stays null until the first GetListKeys call
        /// fills it.
        /// </summary>
        private static List<Records.IdNameRecord> listKeys;

        public string Id {
            get {
                return this.id;
            }
            set {
                this.id = value;
            }
        }

        public string Name {
            get {
                return this.name;
            }
            set {
                this.name = value;
            }
        }

        public bool IsUsable {
            get {
                return this.isUsable;
            }
            set {
                this.isUsable = value;
            }
        }

        public bool IsSelectCtrl {
            get {
                return this.isSelectCtrl;
            }
            set {
                this.isSelectCtrl = value;
            }
        }

        public bool IsSelectShift {
            get {
                return this.isSelectShift;
            }
            set {
                this.isSelectShift = value;
            }
        }

        public bool IsSelectAlt {
            get {
                return this.isSelectAlt;
            }
            set {
                this.isSelectAlt = value;
            }
        }

        /// <summary>
        /// The JSON name is fixed by this attribute, so renaming the property does not change saved
        /// files.
        /// </summary>
        [Newtonsoft.Json.JsonProperty(PropertyName="KeyId")]
        public int KeyId {
            get {
                return this.keyId;
            }
            set {
                this.keyId = value;
            }
        }

        public object Tag {
            get {
                return this.tag;
            }
            set {
                this.tag = value;
            }
        }

        [Newtonsoft.Json.JsonIgnore()]
        public int SelectedKeyIndex {
            get {
                // Compares each letter's Id string with KeyId as text, so KeyId 67 becomes "67"
                // and matches index 2; a KeyId outside 65 to 90 finds nothing and gives -1.
                return this.ListKeys.FindIndex(key => key.Id == this.KeyId.ToString());
            }
            set {
                // The index must be 0 to 25, or the list indexer throws; index 0 stores 65.
                this.KeyId = int.Parse(this.ListKeys[value].Id);
            }
        }

        [Newtonsoft.Json.JsonIgnore()]
        public List<Records.IdNameRecord> ListKeys {
            get {
                return GetListKeys();
            }
        }

        private static List<Records.IdNameRecord> GetListKeys() {
            if(listKeys != null) {
                return listKeys;
            }

            listKeys = new List<Records.IdNameRecord>();
            // Codes 65 through 90 give 26 entries, each with the decimal code as Id and the cast
            // character as Name, for example "65" and "A".
            for(int code = 65;code < 91;code++) {
                Records.IdNameRecord item = new Records.IdNameRecord() {
                    Id = code.ToString(),
                    Name = ((char)code).ToString()
                };
                listKeys.Add(item);
            }

            return listKeys;
        }
    }
}
