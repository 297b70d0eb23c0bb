/*
 * Reply to a request: status, error code, message and a free-form JSON object of data, each under
 * a ResponseKey name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace WelraVia.Objects
{
    public class Response
    {
        [JsonProperty(ResponseKey.Status)]
        public ResponseStatus Status { get; set; }

        [JsonProperty(ResponseKey.ErrorCode)]
        public ErrorCode ErrorCode { get; set; }

        [JsonProperty(ResponseKey.Message)]
        public string Message { get; set; }

        [JsonProperty(ResponseKey.Data)]
        public JObject Data { get; set; }
    }

    /// <summary>
    /// Literal keys for Response's JSON; changing one changes the key on the wire.
    /// </summary>
    public sealed class ResponseKey
    {
        public const string Status = "Status";
        public const string ErrorCode = "ErrorCode";
        public const string Message = "Message";
        public const string Data = "Data";
    }
}
