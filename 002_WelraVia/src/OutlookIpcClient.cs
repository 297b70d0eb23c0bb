/*
 * Adds typed senders on top of the pipe client. Each one wraps its payload in a JSON object
 * holding ObjectType, ObjectData and, for events, an optional ActionId. It then hands that object
 * to the base Send, which adds the request name and returns the server's Response. The server
 * reads these same property names from the request's Data, so renaming one here breaks dispatch on
 * the other side. Calls made while not connected come back as an error Response rather than an
 * exception.
 */
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using WelraVia.Objects;

namespace WelraVia
{
    public class OutlookIpcClient : VelririxPipeClient
    {
        public OutlookIpcClient(string clientId, string clientVersion) : base(clientId, clientVersion)
        {
        }

        public async Task<Response> SendEvent(RequestType request, JObject eventObject, string actionId)
        {
            var outGoingObject = new JObject
            {
                ["ObjectType"] = ObjectType.Event.ToString(),
                ["ObjectData"] = eventObject
            };

            // A blank or whitespace action id is left out entirely, and the server treats a
            // missing ActionId as null.
            if (!string.IsNullOrWhiteSpace(actionId))
            {
                outGoingObject["ActionId"] = actionId;
            }

            return await Send(request, outGoingObject);
        }

        public async Task<Response> SendEvent(RequestType request, OutlookEvent outlookEvent, string actionId)
        {
            // Serializes with Newtonsoft's default settings, which match the plain JsonConvert
            // deserialization the server uses for ObjectData.
            var outLookObject = JObject.FromObject(outlookEvent);
            
            var outGoingObject = new JObject
            {
                ["ObjectType"] = ObjectType.Event.ToString(),
                ["ObjectData"] = outLookObject
            };
            
            if (!string.IsNullOrWhiteSpace(actionId))
            {
                outGoingObject["ActionId"] = actionId;
            }
            
            return await Send(request, outGoingObject);
        }

        public async Task<Response> SendEmail(RequestType request, OutlookEmail outlookEmail)
        {
            // Emails and exception reports carry no ActionId.
            var emailObject = JObject.FromObject(outlookEmail);

            var outGoingObject = new JObject
            {
                ["ObjectType"] = ObjectType.Email.ToString(),
                ["ObjectData"] = emailObject
            };

            return await Send(request, outGoingObject);
        }

        public async Task<Response> SendEvent
        (
            RequestType request,
            string actionId,
            System.Collections.Generic.List<LocalInvitee> attendees,
            string subject,
            long startDateTime,
            long endDateTime,
            bool isAllDayEvent,
            string timeZones,
            string location,
            string description
        )
        {
            // Builds the event from loose fields and routes it through the JObject overload, so it
            // gets the same envelope and ActionId handling.
            var outlookEvent = new OutlookEvent
            {
                LocalInvitees = attendees,
                Subject = subject,
                StartDateTime = startDateTime,
                EndDateTime = endDateTime,
                IsAllDayEvent = isAllDayEvent,
                TimeZones = timeZones,
                Location = location,
                Description = description
            };

            JObject outlookEventJsonObject = JObject.FromObject(outlookEvent);
            
            return await SendEvent(request, outlookEventJsonObject, actionId);
        }
        
        public async Task<Response> SendException(RequestType request, OutlookExceptionData outlookException)
        {
            var outLookObject = JObject.FromObject(outlookException);

            var outGoingObject = new JObject
            {
                ["ObjectType"] = ObjectType.OutlookExceptionData.ToString(),
                ["ObjectData"] = outLookObject
            };

            return await Send(request, outGoingObject);
        }

        [Obsolete]
        public async Task<Response> GetSendButtonLabel()
        {
            // Label requests carry an empty object, and the server answers them before it looks at
            // Data.
            return await Send(RequestType.GetSendButtonLabel, new JObject());
        }

        public async Task<Response> GetVelririxOptionsLabels()
        {
            return await Send(RequestType.GetVelririxOptionsLabels, new JObject());
        }
    }
}
