/*
 * Connects the add-in to Outlook and to the Velririx app, and shows the app's labels in Outlook's
 * menus. The constructor publishes the factory and the add-in through Globals, gets the host
 * Application and hooks Startup and Shutdown. CreateRibbonExtensibilityObject makes the IPC helper
 * and ContextMenu that every later step reads. Startup sets up logging, wraps the open explorer
 * and every new explorer or inspector into Wrappers, shows the cached labels, and then refreshes
 * them from the app. Shutdown disconnects the IPC client for good.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using log4net.Config;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Outlook;
using ObtaLia.Events;
using ObtaLia.Explorers;
using ObtaLia.Inspectors;
using ObtaLia.UI;
using ObtaLia.Utilities;
using WelraVia;
using WelraVia.Objects;
using Office = Microsoft.Office.Interop.Outlook;

namespace ObtaLia
{
    /// <summary>
    /// The add-in that Outlook loads: it connects to the Velririx app, gives Outlook the ribbon and
    /// context menus, and shows the app's labels on them.
    /// </summary>
    public partial class OutlookAddIn : OutlookAddInBase
    {
        /// <summary>
        /// Static, and assigned only in OutlookAddIn_Startup, so it is null until Startup has run;
        /// UpdateLabelsAsync logs through it.
        /// </summary>
        private static log4net.ILog _log;

        public OutlookAddIn(Factory factory, IServiceProvider serviceProvider) : base(factory, serviceProvider)
        {
            Globals.Factory = factory;
            Globals.OutlookAddIn = this;
            OutlookApplication = GetHostItem<Office.Application>(typeof(Office.Application), "Application");
            Startup += OutlookAddIn_Startup;
            Shutdown += OutlookAddIn_Shutdown;
        }

        /// <summary>The Outlook this add-in was loaded into.</summary>
        internal Office.Application OutlookApplication { get; }

        /// <summary>
        /// Null until Outlook calls CreateRibbonExtensibilityObject; Startup, UpdateLabelsAsync and
        /// Shutdown all dereference it.
        /// </summary>
        internal IpcHelper IpcHelper { get; private set; }

        internal ContextMenu ContextMenu { get; private set; }

        /// <summary>The explorer, inspector and item wrappers of the open windows, by their Id.</summary>
        internal readonly Dictionary<Guid, object> Wrappers = new Dictionary<Guid, object>();

        private OutlookReminders _reminders;

        /// <summary>
        /// Outlook asks for the ribbon before Startup, so the IPC client is made here.
        /// </summary>
        protected override IRibbonExtensibility CreateRibbonExtensibilityObject()
        {
            IpcHelper = new IpcHelper(new OutlookIpcClient(Constants.OutlookAddInClientId, MasterAssemblyInfo.BuildNumber));
            ContextMenu = new ContextMenu(IpcHelper);
            return ContextMenu;
        }

        /// <summary>
        /// async void: once the first await runs, an exception raised after it does not reach
        /// Outlook's caller. Logging is set up first because UpdateLabelsAsync writes to _log.
        /// </summary>
        private async void OutlookAddIn_Startup(object sender, EventArgs e)
        {
            // The log goes to the temp folder's VelririxAddin folder, as the add-in's config file says.
            log4net.GlobalContext.Properties["LogFolder"] = Path.Combine(Path.GetTempPath(), Constants.TempFolderName);
            // The config path is the assembly path plus ".config", so for A.dll it reads
            // A.dll.config from the same folder.
            XmlConfigurator.Configure(new FileInfo(typeof(OutlookAddIn).Assembly.Location + ".config"));
            _log = LogHelper.GetLogger();
            UiText.SetLocalizedString(CultureInfo.CurrentUICulture.Name, _log);

            Office.Explorer activeExplorer = OutlookApplication.ActiveExplorer();
            // ActiveExplorer returns null when Outlook has no main window open, and then no
            // explorer is wrapped at Startup.
            if (activeExplorer != null) WrapExplorer(activeExplorer);
            OutlookApplication.Explorers.NewExplorer += WrapExplorer;
            OutlookApplication.Inspectors.NewInspector += WrapInspector;
            _reminders = new OutlookReminders(OutlookApplication.Reminders);

            // The labels saved on the last run are shown right away, so the menus carry text while
            // the app is still being asked.
            ContextMenu.EventVelririxOptionsLabel = Properties.Settings.Default.EventVelririxOptionsLabelCache;
            ContextMenu.EmailVelririxOptionsLabel = Properties.Settings.Default.EmailVelririxOptionsLabelCache;
            // The ribbon is redrawn only after the refresh ends, and it keeps the cached labels
            // even when the refresh returns early.
            await UpdateLabelsAsync();
            InvalidateUi();
        }

        /// <summary>
        /// Asks the app for its labels; when the app is not there the cached labels stay.
        /// </summary>
        private async Task UpdateLabelsAsync()
        {
            OutlookIpcClient ipcClient = IpcHelper.IpcClient;
            // Any state other than Disconnected and Connected gets one Connect attempt, and the
            // check is made on the state that Connect returns.
            if (ipcClient.State == ClientState.Disconnected) return;
            if (ipcClient.State != ClientState.Connected && (await ipcClient.Connect()).State != ClientState.Connected)
            {
                _log.Info("Labels: app not connected, keeping the cached labels");
                return;
            }

            Response response = await ipcClient.GetVelririxOptionsLabels();
            // Labels change only on success with data; Data is looked up by the ObjectType names,
            // so Event and Email each give one label.
            if (response.Status == ResponseStatus.Success && response.Data != null)
            {
                // Each chained assignment sets the menu label and its settings cache at once, and
                // Save keeps both for the next Startup.
                ContextMenu.EventVelririxOptionsLabel = Properties.Settings.Default.EventVelririxOptionsLabelCache =
                    (string)response.Data[ObjectType.Event.ToString()];
                ContextMenu.EmailVelririxOptionsLabel = Properties.Settings.Default.EmailVelririxOptionsLabelCache =
                    (string)response.Data[ObjectType.Email.ToString()];
                Properties.Settings.Default.Save();
            }
            else if (response.ErrorCode == ErrorCode.NoUser || response.ErrorCode == ErrorCode.NoSession ||
                     response.ErrorCode == ErrorCode.InCompatibleVelririxApp)
            {
                // For these three errors the labels are emptied; any other failure leaves the
                // current labels as they are.
                ContextMenu.ClearLabels();
            }
        }

        private void WrapExplorer(Office.Explorer explorer)
        {
            var wrapper = new OutlookExplorer(explorer);
            // Wrappers are keyed by their Id, and the Closed handler removes that same key when
            // the window closes.
            Wrappers[wrapper.Id] = wrapper;
            wrapper.Closed += id => Wrappers.Remove(id);
        }

        private void WrapInspector(Office.Inspector inspector)
        {
            // GetWrapperFor can give null; the item wrapper below is still made in that case,
            // since the two are independent.
            OutlookInspector wrapper = OutlookInspector.GetWrapperFor(inspector);
            if (wrapper != null)
            {
                Wrappers[wrapper.Id] = wrapper;
                wrapper.Closed += id => Wrappers.Remove(id);
            }

            // Close is also a method of the inspector, so the event is reached through the
            // InspectorEvents_10_Event cast; the lambda captures itemWrapper so that its Id is
            // removed.
            Events.OutlookEvent itemWrapper = CreateItemWrapper(inspector.CurrentItem);
            if (itemWrapper != null)
            {
                Wrappers[itemWrapper.Id] = itemWrapper;
                ((Office.InspectorEvents_10_Event)inspector).Close += () => Wrappers.Remove(itemWrapper.Id);
            }
        }

        private static Events.OutlookEvent CreateItemWrapper(object item)
        {
            // Only these four item types get a wrapper; any other item, such as an appointment,
            // gives null and nothing is stored.
            switch (item)
            {
                case Office.MailItem mail:
                    return new MailEvent(mail);
                case Office.ContactItem contact:
                    return new ContactEvent(contact);
                case Office.MeetingItem meeting:
                    return new MeetingEvent(meeting);
                case Office.TaskItem task:
                    return new TaskEvent(task);
                default:
                    return null;
            }
        }

        private void OutlookAddIn_Shutdown(object sender, EventArgs e)
        {
            // Disconnected is final, so nothing reconnects while Outlook closes.
            IpcHelper.IpcClient.Disconnect();
            IpcHelper.IpcClient.State = ClientState.Disconnected;
        }

        internal void InvalidateUi()
        {
            // Makes the ribbon ask again for the Velririx controls, so that label changes show.
            ContextMenu.InvalidateVelririxCustomControls();
        }

        /// <summary>The add-in has no form regions.</summary>
        internal IList<IFormRegion> GetFormRegions()
        {
            // A new empty list on each call, so callers cannot share or change one list.
            return new List<IFormRegion>();
        }

        internal FormRegionCollectionBase GetFormRegions(object windowOrInspector, Type type)
        {
            // type must have a constructor that takes this list, or Activator.CreateInstance
            // throws.
            return (FormRegionCollectionBase)Activator.CreateInstance(type, GetFormRegions());
        }
    }
}
