using System;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace ObtaLia.Utilities
{
    internal static class WindowsProcess
    {
        public static bool IsVelririxServiceRunning()
        {
            var velririxProcess = Process.GetProcessesByName(Constants.VelririxAppProcessName);
            var currentSessionId = Process.GetCurrentProcess().SessionId;
            return velririxProcess.Any(p => p.SessionId == currentSessionId);
        }

        /// <summary>
        /// Start errors are swallowed, so the result rests only on the final check.
        /// </summary>
        public static async Task<bool> StartVelririxApp()
        {
            Process proc = new Process();
            ProcessStartInfo procStartInfo = new ProcessStartInfo()
            {
                WindowStyle = ProcessWindowStyle.Hidden,
                FileName = "cmd.exe",
                Arguments = "/C start velririx://"
        };
            proc.StartInfo = procStartInfo;
            try
            {
                proc.Start();
                await Task.Delay(10000);
            }
            catch { }
            finally { proc.Dispose(); }
            return IsVelririxServiceRunning();
        }
    }
}
