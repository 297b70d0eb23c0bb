/*
 * Client-side helpers that wrap a typed payload in an envelope and pass it with a request type to
 * the inherited Send.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using WelraVia.Objects;

namespace WelraVia
{
    public class VelririxServiceIpcClient : VelririxPipeClient
    {
        public VelririxServiceIpcClient(string clientId, string clientVersion) : base(clientId, clientVersion)
        {
        }

        public async Task<Response> SendCommand(RequestType request, ObjectType objectType, JObject commandData)
        {
            // Example: SendNavigationCommand sends {"ObjectType": "NavigationData", "ObjectData":
            // {"NavigateTo": ..., "Payload": ...}}, with NavigateTo written as a name through its
            // string converter.
            var data = new JObject()
            {
                [JsonKey.ObjectType] = objectType.ToString(),
                [JsonKey.ObjectData] = commandData
            };

            return await Send(request, data);
        }

        public async Task<Response> SendNavigationCommand(NavigationData payload)
        {
            return await SendCommand(RequestType.Navigate, ObjectType.NavigationData, JObject.FromObject(payload));
        }

        public async Task<Response> SendDeepLinkCommand(DeepLinkData payload)
        {
            // The payload's NavigateTo is DeepLink from its constructor unless a caller has
            // changed it through the public setter.
            return await SendCommand(RequestType.DeepLink, ObjectType.DeepLinkData, JObject.FromObject(payload));
        }
    }
}
