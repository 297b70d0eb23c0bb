using Outlook = Microsoft.Office.Interop.Outlook;

namespace ObtaLia
{
    /// <summary>
    /// Handlers for Outlook reminder events. Each one logs details of the reminder it receives.
    /// </summary>
    internal class OutlookReminders
    {
        // to collect the toast reminders
        private Outlook.Reminders _reminders;

        //https://docs.microsoft.com/en-us/dotnet/api/microsoft.office.interop.outlook._outlookreminders?view=outlook-pia
        private static log4net.ILog log;

        public OutlookReminders(Outlook.Reminders reminders)
        {
            log = LogHelper.GetLogger();
            _reminders = reminders;
            var events = (Outlook.ReminderCollectionEvents_Event)reminders;
            events.BeforeReminderShow += BeforeShow;
            events.ReminderAdd += AddItem;
            events.ReminderChange += ChangeItem;
            events.ReminderFire += FireItem;
            events.ReminderRemove += RemoveItem;
            events.Snooze += SnoozeItem;
        }

        public void AddItem(object item)
        {
            // Items that are not Reminder objects are logged as errors rather than thrown.
            Outlook.Reminder reminder = item as Outlook.Reminder;

            if (reminder != null)
            {
                log.Info(reminder.Caption ?? "");
            }
            else
            {
                log.Error("invalid item", new System.InvalidOperationException());
            }
        }

        /// <summary>
        ///  Handles the event that occurs just before reminders dialog is displayed
        /// </summary>
        /// <param name="cancel"></param>
        public void BeforeShow(ref bool cancel)
        {
            // cancel is only read here, so this handler never suppresses the dialog.
            log.Info(cancel.ToString() ?? "");
        }

        /// <summary>
        /// Handles the event that occurs when a reminder is changed
        /// </summary>
        /// <param name="item"></param>
        public void ChangeItem(object item)
        {
            Outlook.Reminder reminder = item as Outlook.Reminder;

            if (reminder != null)
            {
                // ToShortDateString drops the time of day from both reminder dates.
                log.Info($"caption={reminder.Caption}, visible={reminder.IsVisible}, originally due={reminder.OriginalReminderDate.ToShortDateString()}, next reminder={reminder.NextReminderDate.ToShortDateString()}, {reminder.Class.ToString()})");
            }
            else
            {
                log.Error("invalid item", new System.InvalidOperationException());
            }
        }

        /// <summary>
        /// Handles the event that occurs when a reminder appears in the Reminders dialog
        /// </summary>
        /// <param name="item"></param>
        public void FireItem(object item)
        {
            Outlook.Reminder reminder = item as Outlook.Reminder;

            if (reminder != null)
            {
                log.Info(reminder.Caption ?? "");
            }
            else
            {
                log.Error("invalid item", new System.InvalidOperationException());
            }
        }

        /// <summary>
        /// Handles the event that occurs when a reminder is dismissed from the Reminders dialog
        /// </summary>
        public void RemoveItem()
        {
            // Reads the collection count at the moment the event is handled.
            log.Info($"{_reminders.Count} reminders remain");
        }

        /// <summary>
        /// Handles the event that occurs when a reminder is snoozed from the Reminders dialog
        /// </summary>
        /// <param name="item"></param>
        public void SnoozeItem(object item)
        {
            Outlook.Reminder reminder = item as Outlook.Reminder;

            if (reminder != null)
            {
                // These dates come from the reminder itself, as in ChangeItem.
                // ToShortTimeString drops the date part.
                log.Info($"{reminder.Caption}, original date was {reminder.OriginalReminderDate.ToShortTimeString()}, snoozing until {reminder.NextReminderDate.ToShortTimeString()}");
            }
            else
            {
                log.Error("invalid item", new System.InvalidOperationException());
            }
        }
    }
}
