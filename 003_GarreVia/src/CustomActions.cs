using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.Diagnostics;
using System.Threading;


namespace GarreVia
{
    /// <summary>
    /// Installer class picked up by the install tool; it blocks install and uninstall while Outlook
    /// runs in the current session.
    /// </summary>
    [System.ComponentModel.RunInstaller(true)]
    public class CustomActions : System.Configuration.Install.Installer
    {
        private const string OutlookName = "OUTLOOK";

        private IContainer components;

        /// <summary>
        /// Public Constructor for CustomActions.
        /// </summary>
        public CustomActions()
        {
            this.InitializeComponent();
            // Messages are chosen once, from the UI culture of the installing thread, before any
            // step can throw them.
            UiText.SetLocalizedString(Thread.CurrentThread.CurrentUICulture.Name, LogMessage);
        }

        private bool IsOutlookRunning()
        {
            // Matches by process name only, so any process named OUTLOOK counts; an empty array
            // means not running.
            Process[] processes = Process.GetProcessesByName(OutlookName);
            // Only Outlook in the installing user's session matters; instances in other sessions
            // are ignored here and in CloseOutlook.
            int currentSessionId = Process.GetCurrentProcess().SessionId;

            foreach (Process process in processes)
            {
                if (process.SessionId == currentSessionId)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Kills each matching process without letting Outlook save; a failure on one process is
        /// logged and the loop goes on to the next.
        /// </summary>
        private void CloseOutlook()
        {
            Process[] processes = Process.GetProcessesByName(OutlookName);
            int currentSessionId = Process.GetCurrentProcess().SessionId;

            foreach (Process process in processes)
            {
                try
                {
                    // Every process with the name is logged, including ones in other sessions that
                    // are then left alone.
                    LogMessage($"Outlook process : {process.ProcessName}");

                    if (process.SessionId == currentSessionId)
                    {
                        LogMessage($"Stopping : {process.ProcessName}");
                        process.Kill();
                    }
                }
                catch (Exception ex)
                {
                    LogMessage($"Problem Stopping : {process.ProcessName} : {ex.Message}");
                }
            }
        }

        protected override void OnBeforeInstall(IDictionary savedState)
        {
            var silent = false;
            // A missing or non-numeric UILevel leaves silent false, so the running check still
            // applies.
            if (int.TryParse(Context.Parameters["UILevel"], out int uiLevel))
            {
                // A UILevel of 2 or lower counts as silent; silent installs skip the check and go
                // ahead with Outlook open.
                silent = uiLevel <= 2;
            }
            // Throwing InstallException aborts the install and shows the localized text to the
            // user.
            if (!silent && this.IsOutlookRunning())
            {
                LogMessage("Outlook running");
                //control flow ends here.
                throw new InstallException(Environment.NewLine + Environment.NewLine + UiText.CloseToInstall);
            }
            base.OnBeforeInstall(savedState);
        }

        protected override void OnBeforeUninstall(IDictionary savedState)
        {
            var force = false;
            // Only force=1 forces; a missing or any other value means no force.
            if (int.TryParse(Context.Parameters["force"], out int forceValue))
                force = forceValue == 1;
            if (this.IsOutlookRunning())
            {
                LogMessage($"Outlook running, force uninstall = {force}");
                // Without force the uninstall stops here; with force Outlook is killed first so
                // the remove can go ahead.
                if (!force)
                    throw new InstallException(Environment.NewLine + Environment.NewLine + UiText.CloseToUninstall);
                this.CloseOutlook();
            }
            base.OnBeforeUninstall(savedState);
        }

        protected override void OnCommitted(IDictionary savedState)
        {
            var silent = false;
            if (int.TryParse(Context.Parameters["UILevel"], out int uiLevel))
            {
                silent = uiLevel <= 2;
            }
            // Only logs; the committed install is not undone when Outlook is still open.
            if (this.IsOutlookRunning())
                LogMessage($"Outlook running : Outlook needs to be restarted - isSilentInstall-{silent}");
            base.OnCommitted(savedState);
        }

        public void LogMessage(string message)
        {
            try
            {
                // Writes only when a LogFile parameter was passed; any logging error is swallowed
                // so logging never breaks the install.
                if (Context.Parameters.ContainsKey("LogFile"))
                    Context.LogMessage(message);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
