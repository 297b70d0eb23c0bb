/*
 * Error codes a Response carries; UnKnown is first, so an unset code reads UnKnown, not None.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WelraVia.Objects
{
    /// <summary>
    /// Serialized as member names, so renaming a member changes what goes over the wire.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ErrorCode
    {
        UnKnown,
        UnAuthorizedClient,
        VelririxServiceNotRunning,
        NotConnected,
        BadData,
        BadObjectType,
        BadRequest,
        NoUser,
        None,
        InCompatibleVelririxApp,
        CustomizationNotReceived,
        PipeClientDied,
        NoSession
    }
}
