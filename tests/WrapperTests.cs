/*
 * xUnit tests that drive an Outlook add-in through a host obtained from a pipe server fixture and
 * check what it does in response. They open items in inspectors and save them, then check the
 * header value, ribbon callback results and invalidations, the add-in's wrapper count, and log4net
 * output. Counts are measured relative to a starting value because the host's state carries over
 * between tests.
 */
using System;
using System.Linq;
using log4net.Appender;
using log4net.Repository.Hierarchy;
using Microsoft.Office.Interop.Outlook;
using OutlookHost;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit does not run tests in the same collection in parallel, which matters because they all
    /// share the host's Wrappers and Invalidated state.
    /// </summary>
    [Collection("pipe")]
    public class WrapperTests
    {
        private readonly Host _host;

        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each one.
        /// </summary>
        public WrapperTests(PipeServerFixture server)
        {
            _host = AddInHost.Get(server);
        }

        [Fact]
        public void ASavedMailCarriesTheHeaderAndASecondSaveGivesANewValue()
        {
            var mail = new MailItem { Subject = "tag me" };
            Inspector inspector = _host.Open(mail);

            // The header is read after each save; each read must parse as a Guid, and the second
            // must differ from the first.
            mail.Save();
            string first = Host.Header(mail);
            mail.Save();
            string second = Host.Header(mail);
            // Closing before the assertions means a failing assertion does not leave the inspector
            // open.
            inspector.Close(OlInspectorClose.olDiscard);

            Assert.True(Guid.TryParse(first, out _));
            Assert.True(Guid.TryParse(second, out _));
            Assert.NotEqual(first, second);
        }

        [Fact]
        public void SavingANewAppointmentEnablesAndInvalidatesTheEventButton()
        {
            var appointment = new AppointmentItem { Subject = "new" };
            Inspector inspector = _host.Open(appointment);
            // A new, unsaved appointment reports this button as disabled.
            Assert.Equal(false, _host.Callback(Host.AppointmentRibbon, "eventVelririxOptionsRibbon", "getEnabled", inspector));
            // Invalidated is locked here, as elsewhere, and cleared so that only invalidations
            // caused by the save below are checked.
            lock (_host.Invalidated) _host.Invalidated.Clear();

            _host.Run(appointment.Save);

            Assert.Contains("eventVelririxOptionsRibbon", _host.Invalidated);
            Assert.Equal(true, _host.Callback(Host.AppointmentRibbon, "eventVelririxOptionsRibbon", "getEnabled", inspector));
            inspector.Close(OlInspectorClose.olDiscard);
        }

        [Fact]
        public void ClosingAWindowLetsItsWrappersGo()
        {
            int before = _host.AddIn.Wrappers.Count;
            Inspector inspector = _host.Open(new TaskItem { Subject = "task" });
            // Opening one task inspector adds two wrappers.
            Assert.Equal(before + 2, _host.AddIn.Wrappers.Count);

            inspector.Close(OlInspectorClose.olDiscard);
            Assert.Equal(before, _host.AddIn.Wrappers.Count);
            // Each of these item types must leave the count unchanged once its inspector is
            // closed; the count is not checked while the inspector is open.
            foreach (object item in new object[] { new PostItem(), new ContactItem(), new JournalItem() })
            {
                _host.Open(item).Close(OlInspectorClose.olDiscard);
                Assert.Equal(before, _host.AddIn.Wrappers.Count);
            }

            Explorer explorer = _host.Application.Explorers.Add(new Folder { Name = "Sent" }, null);
            // A new explorer adds one wrapper.
            Assert.Equal(before + 1, _host.AddIn.Wrappers.Count);
            explorer.Close();
            Assert.Equal(before, _host.AddIn.Wrappers.Count);
        }

        [Fact]
        public void TheWrappersLogOutlooksEvents()
        {
            var memory = new MemoryAppender();
            // An appender on the root of the add-in assembly's repository receives events from
            // every logger in it.
            var root = ((Hierarchy)log4net.LogManager.GetRepository(typeof(ObtaLia.OutlookAddIn).Assembly)).Root;
            root.AddAppender(memory);
            try
            {
                var mail = new MailItem { Subject = "logged" };
                _host.Select(mail);
                Inspector inspector = _host.Open(mail);
                mail.Save();
                inspector.Close(OlInspectorClose.olDiscard);
                var task = new TaskItem { Subject = "task" };
                inspector = _host.Open(task);
                task.Save();
                inspector.Close(OlInspectorClose.olDiscard);
                var reminder = new Reminder { Caption = "soon" };
                _host.Application.Reminders.Add(reminder);
                _host.Application.Reminders.Fire(reminder);
                reminder.Snooze(5);
            }
            finally
            {
                // Removed in finally so the appender stops collecting even if a step above throws.
                root.RemoveAppender(memory);
            }

            // Each line is the logger name, then ": ", then the message, such as "TaskEvent:
            // TaskEvent.ItemAfterWrite".
            string[] lines = memory.GetEvents().Select(e => e.LoggerName + ": " + e.RenderedMessage).ToArray();
            Assert.Contains("OutlookExplorer: MailItem", lines);
            Assert.Contains("MailInspector: MailInspector.Activated()", lines);
            Assert.Contains("MailEvent: MailEvent.ItemOpen(False)", lines);
            Assert.Contains("MailEvent: MailEvent.ItemClose(False)", lines);
            Assert.Contains("TaskInspector: TaskItemInspectorWrapper.Write", lines);
            Assert.Contains("TaskEvent: TaskEvent.ItemAfterWrite", lines);
            Assert.Contains("OutlookReminders: soon", lines);
            // Only the start of the snooze message is fixed, so it is matched by prefix.
            Assert.Contains(lines, l => l.StartsWith("OutlookReminders: soon, original date was"));
        }
    }
}
