/*
 * Observable id and name pair. OptIn serialization writes only "Id" and "Name", and their setters
 * raise no change notification.
 */
using ErrorResponses;
using Newtonsoft.Json;
namespace Records
{
    [JsonObject(MemberSerialization.OptIn)]
    public class IdNameRecord : Common2.ObservableObject
    {
        private string id;

        private string name;

        [JsonProperty(PropertyName = "Id")]
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        [JsonProperty(PropertyName = "Name")]
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
    }
}
