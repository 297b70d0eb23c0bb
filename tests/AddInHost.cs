using System;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json.Linq;
using WelraVia.Objects;

namespace Tests
{
    /// <summary>
    /// The add-in loaded once, as the Outlook host loads it (Globals holds one add-in a process),
    /// with the test pipe server as the app; a copy of sleep named VelririxService makes the app
    /// count as running, so no test reaches the add-in's message boxes.
    /// </summary>
    public static class AddInHost
    {
        private static readonly object Gate = new object();
        private static OutlookHost.Host _host;

        public static OutlookHost.Host Get(PipeServerFixture server)
        {
            lock (Gate)
            {
                if (_host != null) return _host;
                StartFakeApp();
                server.Labels = () => new Response
                {
                    Status = ResponseStatus.Success,
                    Data = new JObject { ["Event"] = "Send event", ["Email"] = "Send mail" }
                };
                _host = new OutlookHost.Host("{ \"CurrentUser\": { \"Name\": \"Mia\", \"Address\": \"mia@example.org\" } }");
                _host.LoadAddIn();
                return _host;
            }
        }

        private static void StartFakeApp()
        {
            Process fakeApp = StartSleepNamed("VelririxService");
            AppDomain.CurrentDomain.ProcessExit += (s, e) => fakeApp.Kill();
        }

        /// <summary>A copy of sleep under another process name, such as OUTLOOK.</summary>
        public static Process StartSleepNamed(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string program = Path.Combine(dir, name);
            File.Copy("/bin/sleep", program);
            Process.Start("chmod", $"+x \"{program}\"").WaitForExit();
            return Process.Start(new ProcessStartInfo(program, "600") { UseShellExecute = false });
        }
    }
}
