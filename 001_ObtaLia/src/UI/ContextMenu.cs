/*
 * Supplies Outlook's ribbon and context-menu extensibility. GetCustomUI returns embedded ribbon
 * XML for three ribbon ids, and Ribbon_Load keeps the ribbon so controls can be invalidated later.
 * The get callbacks derive enabled state, images and labels from the current selection or
 * inspector. A click converts the first matching mail or appointment with ModelConverter and
 * passes it to SendToVelririxApp, which sends it through the IpcHelper and first offers to start
 * the app if it isn't running in this session. Error responses about user, session or version
 * reset the cached labels.
 */
using log4net;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;//https://www.nuget.org/packages/Microsoft.Office.Interop.Outlook
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Forms;
using WelraVia.Objects;
using ObtaLia.Utilities;
using AppointmentItem = Microsoft.Office.Interop.Outlook.AppointmentItem;
using Selection = Microsoft.Office.Interop.Outlook.Selection;
namespace ObtaLia.UI
{
    [ComVisible(true)]
    public class ContextMenu : IRibbonExtensibility
    {
        private IpcHelper _welraVia;
        /// <summary>
        /// Null until Ribbon_Load runs; InvalidateVelririxCustomControls uses ?. so calls made
        /// before then do nothing.
        /// </summary>
        private IRibbonUI _ribbonUi;
        /// <summary>
        /// Null or empty here makes the matching public property fall back to the localized default
        /// text.
        /// </summary>
        private string _eventVelririxOptionsLabel;
        private string _emailVelririxOptionsLabel;
        /// <summary>
        /// These ids are compared with IRibbonControl.Id in GetVelririxOptionsLabel and passed to
        /// InvalidateControl, so a control gets a label only when its id equals one of them.
        /// </summary>
        private const string EventVelririxOptionsMenuId = "eventVelririxOptionsMenu";
        private const string EventVelririxOptionsRibbonId = "eventVelririxOptionsRibbon";
        private const string MailVelririxOptionsRibbonId = "mailVelririxOptionsRibbon";
        private const string MailVelririxOptionsMenuId = "mailVelririxOptionsMenu";
        private static log4net.ILog _log;
        /// <summary>
        /// The getter returns UiText.DefaultVelririxOptionsLabelText when the stored value is null
        /// or empty, so setting either one restores the default. That default is itself null until
        /// UiText.SetLocalizedString has run.
        /// </summary>
        public string EventVelririxOptionsLabel
        {
            get
            {
                if (!string.IsNullOrEmpty(_eventVelririxOptionsLabel))
                    return _eventVelririxOptionsLabel;
                return UiText.DefaultVelririxOptionsLabelText;
            }
            set
            {
                _eventVelririxOptionsLabel = value;
            }
        }
        public string EmailVelririxOptionsLabel
        {
            get
            {
                if (!string.IsNullOrEmpty(_emailVelririxOptionsLabel))
                    return _emailVelririxOptionsLabel;
                return UiText.DefaultVelririxOptionsLabelText;
            }
            set
            {
                _emailVelririxOptionsLabel = value;
            }
        }

        readonly ObtaLia.Models.ModelConverter _modelConverter = new ObtaLia.Models.ModelConverter();

        public ContextMenu(IpcHelper welraVia)
        {
            _log = LogHelper.GetLogger();
            _welraVia = welraVia;
        }

        #region IRibbonExtensibility Members

        /// <summary>
        /// Office passes the id of the ribbon being loaded. The appointment inspector, the explorer
        /// and the read-mail inspector each map to an embedded XML resource, and returning null for
        /// any other id adds no custom UI there.
        /// </summary>
        public string GetCustomUI(string ribbonId)
        {
            switch (ribbonId)
            {
                case "Microsoft.Outlook.Appointment":
                    return GetResourceText("ObtaLia.UI.EventRibbon.xml");

                case "Microsoft.Outlook.Explorer":
                    return GetResourceText("ObtaLia.UI.ContextMenu.xml");

                case "Microsoft.Outlook.Mail.Read":
                    return GetResourceText("ObtaLia.UI.MailRibbon.xml");

                default:
                    return null;
            }
        }

        public void Ribbon_Load(IRibbonUI ribbonUi)
        {
            _ribbonUi = ribbonUi;
        }

        /// <summary>
        /// Only the two event controls are invalidated, which makes Office call their get callbacks
        /// again.
        /// </summary>
        public void InvalidateVelririxCustomControls()
        {
            _ribbonUi?.InvalidateControl(EventVelririxOptionsMenuId);
            _ribbonUi?.InvalidateControl(EventVelririxOptionsRibbonId);
        }

        /// <summary>
        /// string.Equals compares ordinally and with case, so only the exact name sync gets the
        /// embedded picture, converted to IPictureDisp; every other name yields null.
        /// </summary>
        public stdole.IPictureDisp OnGetImage(string imageName)
        {
            PictureConverter pc = new PictureConverter();
            if(string.Equals("sync", imageName))
            {
                return pc.ImageToPictureDisp(ObtaLia.Properties.Resources.sync);
            }
            return null;
        }
        /// <summary>
        /// Enabled only when an appointment is found and its EntryID is neither null nor empty.
        /// </summary>
        public bool GetEventEnabled(IRibbonControl control)
        {
            var eventItem = GetAppointmentItem(control);
            return eventItem != null && !String.IsNullOrEmpty(eventItem.EntryID);
        }

        public bool GetMailEnabled(IRibbonControl control)
        {
            return GetMailItem(control) != null;
        }

        public bool GetMailVisible(IRibbonControl control)
        {
            return true;
        }

        /// <summary>
        /// The ribbon variants append three dots. With the English default, the event ribbon
        /// control reads "Velririx Options..." and the event menu reads "Velririx Options". Any
        /// other id gets an empty label.
        /// </summary>
        public string GetVelririxOptionsLabel(IRibbonControl control)
        {
            switch (control.Id)
            {
                case EventVelririxOptionsMenuId:
                    return EventVelririxOptionsLabel;
                case EventVelririxOptionsRibbonId:
                    return EventVelririxOptionsLabel + "...";
                case MailVelririxOptionsRibbonId:
                    return EmailVelririxOptionsLabel + "...";
                case MailVelririxOptionsMenuId:
                    return EmailVelririxOptionsLabel;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// When Context is a Selection, the first appointment among the selected items is taken and
        /// other items are skipped. When Context is an Inspector, its current item is used if it is
        /// an appointment. Any other context gives null.
        /// </summary>
        private AppointmentItem GetAppointmentItem(IRibbonControl control)
        {
            AppointmentItem eventItem = null;
            var selection = control.Context as Selection;
            if (selection != null)
                eventItem = selection.OfType<AppointmentItem>().FirstOrDefault();
            else
            {
                var inspector = control.Context as Inspector;
                if (inspector != null)
                    eventItem = inspector.CurrentItem as AppointmentItem;
            }

            return eventItem;
        }

        private MailItem GetMailItem(IRibbonControl control)
        {
            MailItem mailItem = null;
            var selection = control.Context as Selection;
            if (selection != null)
                mailItem = selection.OfType<MailItem>().FirstOrDefault();
            else
            {
                var inspector = control.Context as Inspector;
                if (inspector != null)
                    mailItem = inspector.CurrentItem as MailItem;
            }

            return mailItem;
        }

        /// <summary>
        /// Runs as async void from the ribbon. A conversion error is sent to the app through
        /// SendExceptionAsync and ends the click; otherwise SendToVelririxApp is started without
        /// being awaited.
        /// </summary>
        public async void OnMailVelririxOptionsClicked(IRibbonControl control)
        {
            var mailItem = GetMailItem(control);
            if (mailItem == null) return;

            OutlookEmail mail;
            try
            {
                mail = _modelConverter.MailItemToOutlookEmail(mailItem);
            }
            catch (Exception ex)
            {
                await _welraVia.SendExceptionAsync(ex);
                return;
            }

            SendToVelririxApp(mail);
        }

        public async void OnEventVelririxOptionsClicked(IRibbonControl control)
        {
            var eventItem = GetAppointmentItem(control);
            if (eventItem == null) return;

            // An event without a subject is stopped with a message before any conversion or send.
            if (string.IsNullOrEmpty(eventItem.Subject))
            {
                MessageBox.Show(UiText.PlsAddTitleToEvent);
                return;
            }

            OutlookEvent outlookEvent;
            try
            {
                outlookEvent = _modelConverter.AppointmentItemToOutlookEvent(eventItem);
            }
            catch (Exception ex)
            {
                await _welraVia.SendExceptionAsync(ex);
                return;
            }

            SendToVelririxApp(outlookEvent);
        }

        /// <summary>
        /// If an instance runs in this session, the object is sent at once. Otherwise the user is
        /// asked OK or Cancel, and Cancel ends the call. A start that throws is logged and counts
        /// as not started, which leads to a prompt to start the app by hand. After a successful
        /// start the object is sent and the response handled.
        /// </summary>
        async void SendToVelririxApp(OutlookDataObject obj)
        {
            if (WindowsProcess.IsVelririxServiceRunning())
            {
                //already running
                ProcessResponse(await _welraVia.SendDataObjectAsync(obj));
            }
            else
            {
                if (DialogResult.Cancel == MessageBox.Show(UiText.LaunchVelririx, UiText.AddInName, MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question))
                {
                    return;
                }

                bool isVelririxProcessStarted = false;
                try
                {
                    _log.Info($"SendToVelririxApp| {UiText.AppName} is not running. Starting it now..");
                    // StartVelririxApp waits about ten seconds before checking, so this path
                    // pauses here for that long.
                    isVelririxProcessStarted = await WindowsProcess.StartVelririxApp();

                }
                catch (Exception ex)
                {
                    _log.Error($"SendToVelririxApp| Failed to start {UiText.AppName}", ex);
                }
                if (isVelririxProcessStarted)
                {
                    _log.Info($"SendToVelririxApp| {UiText.AppName} started");
                    ProcessResponse(await _welraVia.SendDataObjectAsync(obj));
                }
                else
                {
                    _log.Info($"SendToVelririxApp| {UiText.AppName} could not started");
                    MessageBox.Show(UiText.PlsStartVelririxApp, UiText.AddInName);
                }

            }
        }

        /// <summary>
        /// Logs at once, then sends on the thread pool without awaiting, so the caller goes on
        /// immediately and the send's result is discarded.
        /// </summary>
        private void SendExceptionToVelririxAsync(Exception e)
        {
            _log.Error(e.Message, e);
            Task.Run(async () =>
            {
                return await _welraVia.SendExceptionAsync(e);
            });
        }

        #endregion IRibbonExtensibility Members

        #region Helpers

        /// <summary>
        /// Resets both labels to the default text, nulls both cached labels in the settings, and
        /// saves the settings so the reset persists.
        /// </summary>
        internal void ClearLabels()
        {
            _log.Debug("No user or InCompatibleVelririxApp - Clearing labels");
            EventVelririxOptionsLabel = UiText.DefaultVelririxOptionsLabelText;
            Properties.Settings.Default.EventVelririxOptionsLabelCache = null;

            EmailVelririxOptionsLabel = UiText.DefaultVelririxOptionsLabelText;
            Properties.Settings.Default.EmailVelririxOptionsLabelCache = null;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Names are matched ignoring case. A matching name whose stream is null is skipped, and a
        /// read that throws is reported through SendExceptionToVelririxAsync before the loop goes
        /// on. Null comes back when nothing could be read.
        /// </summary>
        private string GetResourceText(string resourceName)
        {
            var asm = Assembly.GetExecutingAssembly();
            var resourceNames = asm.GetManifestResourceNames();
            for (var i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    try
                    {
                        var resourceStream = asm.GetManifestResourceStream(resourceNames[i]);
                        if (resourceStream == null)
                            continue;
                        using (var resourceReader = new StreamReader(resourceStream))
                        {
                            return resourceReader.ReadToEnd();
                        }
                    }
                    catch (Exception e)
                    {
                        SendExceptionToVelririxAsync(e);
                    }
                }
            }
            return null;
        }

        async Task ThrowTestNre()
        {
            try
            {
                GenerateTestNre();
            }
            catch (Exception e)
            {
                await _welraVia.SendExceptionAsync(e);
            }
        }

        private void GenerateTestNre()
        {
            GenerateTestNre1();
        }

        private void GenerateTestNre1()
        {
            GenerateTestNre2();
        }

        private void GenerateTestNre2()
        {
            throw new NullReferenceException("Test NRE for Outlook AddIn");
        }


        #endregion Helpers

        /// <summary>
        /// A null response is ignored. Under Error, NoUser or NoSession silently clears the labels,
        /// while InCompatibleVelririxApp clears them, logs and shows an error box. Other error
        /// codes, Success and NotValid do nothing, and any other status is only logged.
        /// </summary>
        private void ProcessResponse(WelraVia.Objects.Response response)
        {

            if (response == null)
                return;

            switch (response.Status)
            {
                case ResponseStatus.Error:
                    if (ErrorCode.NoUser == response.ErrorCode || ErrorCode.NoSession == response.ErrorCode)
                    {
                        ClearLabels();
                    }
                    else if (ErrorCode.InCompatibleVelririxApp == response.ErrorCode)
                    {
                        ClearLabels();
                        _log.Error($"{UiText.AppName} is not compatible with {UiText.AddInName}");

                        MessageBox.Show(UiText.CantConnectToVelririx + Environment.NewLine + Environment.NewLine +
                                        UiText.IncompatibleVersion,
                            UiText.AddInName,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    break;
                case ResponseStatus.Success:
                    break;
                case ResponseStatus.NotValid:
                    break;
                default:
                    _log.Error($"Unknown response status {response.Status}");
                    break;
            }
        }
    }
}
