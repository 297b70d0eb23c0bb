/*
 * Runs the installer's CustomActions steps directly and checks when they refuse with an
 * InstallException. RunStep builds the install context and thread culture, calls a non-public step
 * through reflection and turns its outcome into a message or null. A copy of sleep named OUTLOOK
 * makes Outlook count as running; each test stops it in a finally, which also removes its folder.
 */
using System;
using System.Collections;
using System.Configuration.Install;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Threading;
using GarreVia;
using Xunit;

namespace Tests
{
    public class GarreViaTests
    {
        /// <summary>
        /// Runs one step of CustomActions as the installer does; returns the InstallException's
        /// message, or null when the step passed.
        /// </summary>
        private static string RunStep(string step, string culture = "en-US", string uiLevel = "5", string force = null)
        {
            // The step's message follows the thread's UI culture, and xUnit may reuse threads, so
            // each call sets it again.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(culture);
            var context = new InstallContext();
            context.Parameters["UILevel"] = uiLevel;
            if (force != null) context.Parameters["force"] = force;
            var customActions = new CustomActions { Context = context };
            try
            {
                // The steps are non-public instance methods, so they are found by reflection with
                // an empty state Hashtable.
                typeof(CustomActions).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(customActions, new object[] { new Hashtable() });
                return null;
            }
            catch (TargetInvocationException ex) when (ex.InnerException is InstallException)
            {
                // Invoke wraps the step's exception, so the filter unwraps it; any other exception
                // leaves RunStep and fails the test.
                return ex.InnerException.Message.Trim();
            }
        }

        /// <summary>A copy of sleep named OUTLOOK, which counts as Outlook running.</summary>
        private static Process StartOutlook() => AddInHost.StartSleepNamed("OUTLOOK");

        [Fact]
        public void InstallStopsWhileOutlookRunsAndPassesWhenNone()
        {
            Assert.Null(RunStep("OnBeforeInstall"));

            Process outlook = StartOutlook();
            try
            {
                Assert.Equal("Please close Outlook to install Velririx Outlook AddIn", RunStep("OnBeforeInstall"));
                // With UILevel "2" the same step passes although Outlook is running.
                Assert.Null(RunStep("OnBeforeInstall", uiLevel: "2"));
            }
            finally
            {
                AddInHost.StopSleep(outlook);
            }
        }

        [Fact]
        public void UninstallStopsUnlessForcedAndThenClosesOutlook()
        {
            Process outlook = StartOutlook();
            try
            {
                Assert.Equal("Outlook must be close to uninstall Velririx Outlook AddIn", RunStep("OnBeforeUninstall"));
                // Refusing without force leaves the Outlook process alone.
                Assert.False(outlook.HasExited);

                Assert.Null(RunStep("OnBeforeUninstall", force: "1"));
                // With force "1" the step passes and the process has to end within 5 seconds;
                // StopSleep then skips the kill because it has exited.
                Assert.True(outlook.WaitForExit(5000));
            }
            finally
            {
                AddInHost.StopSleep(outlook);
            }
        }

        [Fact]
        public void MessagesFollowTheInstallersCultureWithEnglishForOthers()
        {
            Process outlook = StartOutlook();
            try
            {
                Assert.Equal("Veuillez fermer Outlook pour installer Velririx Outlook AddIn", RunStep("OnBeforeInstall", "fr-FR"));
                // fr-BE gets the English text, so only fr-FR of these two cultures gets the French
                // message.
                Assert.Equal("Please close Outlook to install Velririx Outlook AddIn", RunStep("OnBeforeInstall", "fr-BE"));
            }
            finally
            {
                AddInHost.StopSleep(outlook);
            }
        }
    }
}
