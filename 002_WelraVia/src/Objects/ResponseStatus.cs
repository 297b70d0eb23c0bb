/*
 * NotValid is first, so an unset Response.Status reads NotValid.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WelraVia.Objects
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ResponseStatus
    {
        NotValid,
        Success,
        Error
    }
}
