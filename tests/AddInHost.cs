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
        private static Process _fakeApp;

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
            _fakeApp = StartSleepNamed(ObtaLia.Utilities.Constants.VelririxAppProcessName);
        }

        /// <summary>Ends the app's copy of sleep, if the add-in was loaded; the pipe fixture calls it when disposed.</summary>
        public static void StopFakeApp()
        {
            lock (Gate)
            {
                if (_fakeApp != null) StopSleep(_fakeApp);
            }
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

        /// <summary>Ends a copy that StartSleepNamed started and removes its folder.</summary>
        public static void StopSleep(Process sleep)
        {
            if (!sleep.HasExited) sleep.Kill();
            sleep.WaitForExit();
            Directory.Delete(Path.GetDirectoryName(sleep.StartInfo.FileName), true);
        }
    }
}
