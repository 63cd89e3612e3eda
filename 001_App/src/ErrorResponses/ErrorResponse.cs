/*
 * JSON response shape that adds an error message and an error detail string to the Id and
 * RepeatCount inherited from ResponseBase.
 */
using Newtonsoft.Json;
using Responses;
namespace ErrorResponses
{
    public class ErrorResponse : Responses.ResponseBase
    {
        private string message;

        private string errorInfo;

        /// <summary>
        /// The setter stores the value unchanged and raises no change notification.
        /// </summary>
        [JsonProperty(PropertyName = "Message")]
        public string Message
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

        [JsonProperty(PropertyName = "ErrorInfo")]
        public string ErrorInfo
        {
            get
            {
                return errorInfo;
            }
            set
            {
                errorInfo = value;
            }
        }
    }
}
