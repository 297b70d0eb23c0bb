/*
 * Request kinds, sent as names; obsolete members stay so their names still map to values, and the
 * attribute points callers to the replacements.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WelraVia.Objects
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum RequestType
    {
        [Obsolete("Deprecated, use SendToVelririx to send Events/Emails")]
        SendToCrm,
        SendToVelririx,
        LogException,
        HealthCheck,
        [Obsolete("Deprecated, use GetVelririxOptionsLabel to retrive button labels for Event and Email")]
        GetSendButtonLabel,
        GetVelririxOptionsLabels,
        Navigate,
        DeepLink
    }
}
