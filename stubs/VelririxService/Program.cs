// Stand-in for the Velririx desktop app, which hosts the IPC server and is not in this repository.
// Built as VelririxService.exe, so the add-in finds `mono VelririxService.exe` by its process name.
// Usage: VelririxService.exe MIN_VERSION MAX_VERSION EVENT_LABEL EMAIL_LABEL CLIENT_ID[=TYPE]...
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelraVia;
using WelraVia.Objects;

namespace VelririxService
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 5 || !int.TryParse(args[0], out int minVersion) || !int.TryParse(args[1], out int maxVersion))
            {
                Console.Error.WriteLine("usage: VelririxService.exe MIN_VERSION MAX_VERSION EVENT_LABEL EMAIL_LABEL CLIENT_ID[=TYPE]...");
                return 2;
            }

            var clientIds = new Dictionary<string, string>();
            for (int i = 4; i < args.Length; i++)
            {
                string[] idAndType = args[i].Split(new[] { '=' }, 2);
                clientIds[idAndType[0]] = idAndType.Length > 1 ? idAndType[1] : idAndType[0];
            }

            var server = new VelririxMultiPipeServer(new ReadOnlyDictionary<string, string>(clientIds), minVersion, maxVersion);
            server.OnNewLogEntry += s => Console.WriteLine("log: " + s);
            server.OnStatusChanged += s => Console.WriteLine("status: " + s);
            server.OnEventReceive += (request, outlookEvent, actionId) => Received(request, outlookEvent, actionId);
            server.OnEmailReceive += (request, email) => Received(request, email, null);
            server.OnExceptionReceive += (request, exception) => Received(request, exception, null);
            server.OnNavigationRequested += (request, navigation) => Received(request, navigation, null);
            server.OnDeepLinkReceived += (request, deepLink) => Received(request, deepLink, null);
            Func<Response> labels = () => new Response
            {
                Status = ResponseStatus.Success,
                Data = new JObject { [ObjectType.Event.ToString()] = args[2], [ObjectType.Email.ToString()] = args[3] }
            };
            server.GetSendButtonLabel += labels;
            server.GetVelririxOptionsLabels += labels;

            var running = server.Start();
            Console.WriteLine("VelririxService: serving; Enter or end of input stops it");
            Console.ReadLine();
            server.Stop();
            Console.WriteLine("VelririxService: stopped");
            return 0;
        }

        private static Response Received(RequestType request, object received, string actionId)
        {
            Console.WriteLine($"received {request} {received.GetType().Name}{(actionId == null ? "" : " action " + actionId)}: "
                              + JsonConvert.SerializeObject(received, Formatting.Indented));
            return new Response { Status = ResponseStatus.Success, ErrorCode = ErrorCode.None, Message = "Received" };
        }
    }
}
