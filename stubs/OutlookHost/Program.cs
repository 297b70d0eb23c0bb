// Stand-in for Outlook itself, which is not here: builds an Outlook (the stubs/Office stand-in) from a
// JSON file, loads the add-in as Outlook and the VSTO runtime do, calls the ribbon callbacks that the
// add-in's customUI XML names, selects, opens, saves and closes each item, fires its reminder, and
// prints what the add-in answers. Usage: OutlookHost.exe ITEMS.json
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Office.Tools.Outlook;
using Newtonsoft.Json;
using ObtaLia;

namespace OutlookHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: OutlookHost.exe ITEMS.json");
                return 2;
            }

            var host = new Host(File.ReadAllText(args[0]));
            host.LoadAddIn();
            host.Run();
            host.Shutdown();
            return 0;
        }
    }

    /// <summary>Outlook with its session, one explorer and the add-in loaded into it.</summary>
    public class Host
    {
        public const string ExplorerRibbon = "Microsoft.Outlook.Explorer";
        public const string AppointmentRibbon = "Microsoft.Outlook.Appointment";
        public const string MailReadRibbon = "Microsoft.Outlook.Mail.Read";
        public const string SyncHeader = "http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/X-VELRIRIX-AI-ID";

        public readonly Application Application = new Application();
        public readonly List<MailItem> Mails = new List<MailItem>();
        public readonly List<AppointmentItem> Appointments = new List<AppointmentItem>();
        public readonly List<string> Invalidated = new List<string>();
        public readonly Explorer Explorer;
        public OutlookAddIn AddIn;
        public IRibbonExtensibility Ribbon;
        private readonly Dictionary<string, XElement> _customUi = new Dictionary<string, XElement>();
        private readonly Folder _inbox = new Folder { Name = "Inbox", FolderPath = @"\\me\Inbox", Store = new Store { StoreID = "store-1" } };
        private readonly Folder _calendar = new Folder { Name = "Calendar", FolderPath = @"\\me\Calendar", Store = new Store { StoreID = "store-1" } };

        public Host(string json)
        {
            var data = JsonConvert.DeserializeObject<OutlookData>(json);
            Application.Session.CurrentUser = data.CurrentUser?.ToRecipient();
            foreach (var account in data.Accounts ?? new List<AccountData>())
                Application.Session.Accounts.Add(new Account { SmtpAddress = account.SmtpAddress, DeliveryStore = new Store { StoreID = account.StoreId } });
            foreach (var mail in data.Mails ?? new List<MailData>()) Mails.Add(mail.ToItem(_inbox));
            foreach (var appointment in data.Appointments ?? new List<AppointmentData>()) Appointments.Add(appointment.ToItem());
            // Outlook opens its main window before it loads add-ins.
            Explorer = Application.Explorers.Add(_inbox, null);
            Explorer.Activate();
        }

        /// <summary>Makes the add-in, asks for its ribbon, reads the customUI of each window and raises Startup.</summary>
        public void LoadAddIn()
        {
            var services = new ServiceContainer();
            services.AddService(typeof(Application), Application);
            AddIn = new OutlookAddIn(new Factory(), services);
            Ribbon = AddIn.RequestRibbonExtensibility();
            // Outlook asks for an inspector window's customUI only when the first window of that
            // kind opens, but this host asks for all three IDs here, before Startup, so
            // GetCustomUI and each onLoad run earlier than in Outlook.
            foreach (string ribbonId in new[] { ExplorerRibbon, AppointmentRibbon, MailReadRibbon })
            {
                var customUi = XElement.Parse(Ribbon.GetCustomUI(ribbonId));
                _customUi[ribbonId] = customUi;
                Invoke((string)customUi.Attribute("onLoad"), new RibbonUI(this));
                try
                {
                    // Office calls loadImage with the name in a control's image attribute whenever
                    // it needs that image, but this host calls it only once per window, with the
                    // fixed name "sync".
                    Invoke((string)customUi.Attribute("loadImage"), "sync");
                }
                catch (System.Exception ex)
                {
                    Console.WriteLine($"{ribbonId}: loadImage raised {ex.GetBaseException().GetType().Name}: {ex.GetBaseException().Message}");
                }
            }
            Run(AddIn.OnStartup);
            Console.WriteLine("add-in started");
        }

        /// <summary>Calls the callback that the window's customUI names for a control's attribute.</summary>
        public object Callback(string ribbonId, string controlId, string attribute, object context)
        {
            XElement control = _customUi[ribbonId].Descendants().First(e => (string)e.Attribute("id") == controlId);
            string method = (string)control.Attribute(attribute);
            if (method == null) return null;
            object answer = null;
            Run(() => answer = Invoke(method, new RibbonControl { Id = controlId, Context = context }));
            Console.WriteLine($"  {ribbonId} {controlId} {attribute} -> {answer ?? "done"}");
            return answer;
        }

        /// <summary>Shows a control as Outlook would and presses it when it is visible and enabled.</summary>
        public void Show(string ribbonId, string controlId, object context, bool press)
        {
            Callback(ribbonId, controlId, "getLabel", context);
            bool visible = (bool?)Callback(ribbonId, controlId, "getVisible", context) ?? true;
            bool enabled = (bool?)Callback(ribbonId, controlId, "getEnabled", context) ?? true;
            if (press && visible && enabled) Callback(ribbonId, controlId, "onAction", context);
        }

        public void Run()
        {
            foreach (MailItem mail in Mails)
            {
                Console.WriteLine($"mail \"{mail.Subject}\"");
                Select(mail);
                Show(ExplorerRibbon, "mailVelririxOptionsMenu", Explorer.Selection, true);
                Inspector inspector = Open(mail);
                Show(MailReadRibbon, "mailVelririxOptionsRibbon", inspector, true);
                mail.Save();
                Console.WriteLine($"  saved: {mail.EntryID}, X-VELRIRIX-AI-ID {Header(mail)}");
                inspector.Close(OlInspectorClose.olDiscard);
            }

            Explorer.CurrentFolder = _calendar;
            Explorer.CurrentView = new View { Name = "Calendar" };
            foreach (AppointmentItem appointment in Appointments)
            {
                Console.WriteLine($"appointment \"{appointment.Subject}\"");
                Select(appointment);
                Show(ExplorerRibbon, "eventVelririxOptionsMenu", Explorer.Selection, true);
                Inspector inspector = Open(appointment);
                Show(AppointmentRibbon, "eventVelririxOptionsRibbon", inspector, false);
                Run(appointment.Save);
                Console.WriteLine($"  saved: {appointment.EntryID}");
                Show(AppointmentRibbon, "eventVelririxOptionsRibbon", inspector, true);
                inspector.Close(OlInspectorClose.olDiscard);

                var reminder = new Reminder { Caption = appointment.Subject, Item = appointment, OriginalReminderDate = appointment.Start.AddMinutes(-15), NextReminderDate = appointment.Start.AddMinutes(-15) };
                Application.Reminders.Add(reminder);
                Application.Reminders.Fire(reminder);
                reminder.Snooze(5);
                reminder.Dismiss();
                Console.WriteLine($"  reminder fired, snoozed and dismissed");
            }
            Explorer.ClearSelection();
        }

        public void Shutdown()
        {
            Run(AddIn.OnShutdown);
            Console.WriteLine("add-in shut down");
        }

        public void Select(object item)
        {
            Explorer.ClearSelection();
            Explorer.AddToSelection(item);
        }

        public Inspector Open(object item)
        {
            Inspector inspector = Application.Inspectors.Add(item);
            inspector.Display();
            return inspector;
        }

        public static string Header(OutlookItem item)
        {
            try
            {
                return item.PropertyAccessor.GetProperty(SyncHeader);
            }
            catch (System.Runtime.InteropServices.COMException)
            {
                return null;
            }
        }

        private object Invoke(string method, object argument)
        {
            return Ribbon.GetType().GetMethod(method).Invoke(Ribbon, new[] { argument });
        }

        /// <summary>
        /// Runs a call as Outlook's UI thread would, and waits for the async work it starts; work
        /// that waits for an app that is not there goes on in the background after 30 seconds.
        /// </summary>
        public void Run(Action action)
        {
            var pendingWork = new PendingWork();
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(pendingWork);
            try
            {
                action();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
            if (!pendingWork.Wait()) Console.WriteLine("  (the add-in's work goes on in the background)");
        }

        private class RibbonControl : IRibbonControl
        {
            public string Id { get; set; }
            public object Context { get; set; }
            public string Tag => null;
        }

        private class RibbonUI : IRibbonUI
        {
            private readonly Host _host;

            public RibbonUI(Host host)
            {
                _host = host;
            }

            /// <summary>
            /// When a control is invalidated, Office calls its callbacks again the next time it
            /// shows it; here the ID is only recorded and printed, and nothing is called back.
            /// </summary>
            public void Invalidate() => InvalidateControl("*");

            public void InvalidateControl(string ControlID)
            {
                lock (_host.Invalidated) _host.Invalidated.Add(ControlID);
                Console.WriteLine($"  ribbon: invalidate {ControlID}");
            }
        }
    }

    /// <summary>
    /// Async void handlers tell the current context when they start and end; this one counts them, so
    /// the host can wait until the add-in's work is done.
    /// </summary>
    public class PendingWork : SynchronizationContext
    {
        private int _operations;

        public override void OperationStarted() => Interlocked.Increment(ref _operations);

        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

        /// <summary>
        /// Outlook's UI context sends each posted continuation back to its one UI thread, but this
        /// one queues it to the thread pool, so add-in code after an await runs on pool threads,
        /// possibly at the same time as other work.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            ThreadPool.QueueUserWorkItem(_ =>
            {
                SetSynchronizationContext(this);
                d(state);
            });
        }

        /// <summary>
        /// Outlook does not wait for an add-in's async work; this host blocks here for up to 30
        /// seconds, until every async void operation counted above has completed.
        /// </summary>
        public bool Wait()
        {
            return SpinWait.SpinUntil(() => Volatile.Read(ref _operations) == 0, TimeSpan.FromSeconds(30));
        }
    }
}
