/*
 * A named entry that can be switched on or off, serialized by Newtonsoft.Json. Setting Name or
 * IsUsable raises a change notification through the base class so that bound views refresh, while
 * changing Id raises none.
 */
namespace App.Lists {
    [Newtonsoft.Json.JsonObject]
    public class ListItem : Common2.ObservableObject {
        private string name;

        private bool isUsable;

        private string id;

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
                // The notification fires on every assignment, even when the value is unchanged.
                this.NotifyExpressionChanged<string>(() => this.Name);
            }
        }

        public bool IsUsable {
            get {
                return this.isUsable;
            }
            set {
                this.isUsable = value;
                this.NotifyExpressionChanged<bool>(() => this.IsUsable);
            }
        }
    }
}
