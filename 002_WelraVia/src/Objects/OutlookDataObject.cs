/*
 * ObjectType names the payload kind and is sent as text; OutlookDataObject is an empty base for
 * event and mail data.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WelraVia.Objects
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ObjectType
    {
        Event,
        Email,
        OutlookExceptionData,
        NavigationData,
        DeepLinkData
    }

    public abstract class OutlookDataObject
    {
    }
}
