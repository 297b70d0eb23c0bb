/*
 * Exception details (type, message, source, stack trace, HResult, full text) keyed by OutlookExKey
 * constants; it does not derive from OutlookDataObject, though ObjectType lists it.
 */
using Newtonsoft.Json;

namespace WelraVia.Objects
{
    public class OutlookExceptionData
    {
        [JsonProperty(OutlookExKey.ExType)]
        public string ExType { get; set; }

        [JsonProperty(OutlookExKey.Message)]
        public string Message { get; set; }

        [JsonProperty(OutlookExKey.Source)]
        public string Source { get; set; }

        [JsonProperty(OutlookExKey.StackTrace)]
        public string StackTrace { get; set; }

        /// <summary>
        /// HResult is the one numeric field; the rest are strings.
        /// </summary>
        [JsonProperty(OutlookExKey.HResult)]
        public int HResult { get; set; }

        [JsonProperty(OutlookExKey.ExToString)]
        public string ExToString { get; set; }
    }
}
