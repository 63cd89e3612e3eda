/*
 * Base JSON response with an id string and a repeat count; ErrorResponse inherits it.
 */
using Newtonsoft.Json;
namespace Responses
{
    public class ResponseBase
    {
        private string id;

        private int repeatCount;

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

        [JsonProperty(PropertyName = "RepeatCount")]
        public int RepeatCount
        {
            get
            {
                return repeatCount;
            }
            set
            {
                repeatCount = value;
            }
        }
    }
}
