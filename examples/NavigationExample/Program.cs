// Example of VelririxServiceIpcClient: asks the app to show its login page, then sends a deep link.
// Usage: NavigationExample.exe CLIENT_ID VERSION
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelraVia;
using WelraVia.Objects;

public static class Program
{
    public static int Main(string[] args)
    {
        // Exit codes: 2 for bad arguments, 1 when the connection fails, 0 after both commands have
        // been sent.
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: NavigationExample.exe CLIENT_ID VERSION");
            return 2;
        }

        // The using block disposes the client on every path, including the early return at a
        // failed connection.
        using (var client = new VelririxServiceIpcClient(args[0], args[1]))
        {
            // .Result blocks the thread until Connect finishes.
            ConnectionStatus status = client.Connect().Result;
            Console.WriteLine($"connect: {status.State} {status.ErrorCode}");
            if (status.State != ClientState.Connected) return 1;

            Response navigation = client.SendNavigationCommand(new NavigationData(NavigationData.Target.Login)).Result;
            Console.WriteLine("navigation: " + JsonConvert.SerializeObject(navigation));
            // The payload is sent as the JSON object {"contactId":42}.
            Response deepLink = client.SendDeepLinkCommand(new DeepLinkData { Payload = new JObject { ["contactId"] = 42 } }).Result;
            Console.WriteLine("deep link: " + JsonConvert.SerializeObject(deepLink));
            client.Disconnect();
        }
        return 0;
    }
}
