/*
 * Drives the loaded add-in through its ribbon callbacks and checks what the shared pipe server
 * receives. Each test selects an Outlook item in the host, fires a button through Press, and reads
 * the request and object the fixture's handlers recorded. Labels, exception reports and
 * reconnection after server restarts are checked the same way. The host, the add-in and the server
 * live for the whole "pipe" collection, so a test that changes shared state, such as the fixture's
 * Answer or the label texts, puts it back before it ends.
 */
using System;
using System.Linq;
using System.Threading;
using Microsoft.Office.Interop.Outlook;
using ObtaLia.Properties;
using OutlookHost;
using WelraVia;
using WelraVia.Objects;
using Xunit;
using OutlookEvent = WelraVia.Objects.OutlookEvent;

namespace Tests
{
    /// <summary>
    /// The collection gives these tests the one PipeServerFixture and runs them one after another,
    /// which they need because they all reset and read the same LastReceived.
    /// </summary>
    [Collection("pipe")]
    public class AddInTests
    {
        private readonly PipeServerFixture _server;
        private readonly Host _host;

        public AddInTests(PipeServerFixture server)
        {
            _server = server;
            // Only the first call loads the add-in; later test instances get the same host, so the
            // add-in's label cache and IPC client carry over from test to test.
            _host = AddInHost.Get(server);
        }

        private void Press(string controlId, object item)
        {
            // Cleared first so an assertion cannot pass on an object an earlier test sent; if the
            // press sends nothing, LastReceived stays null and the IsType check fails.
            _server.LastReceived = null;
            // Select must come before Show, because Show is handed the explorer's selection as the
            // control's context.
            _host.Select(item);
            _host.Show(Host.ExplorerRibbon, controlId, _host.Explorer.Selection, true);
        }

        [Fact]
        public void AMailPressedInTheExplorerReachesTheApp()
        {
            var mail = new MailItem
            {
                Subject = "Numbers", Body = "see below", HTMLBody = "<p>see below</p>", BodyFormat = OlBodyFormat.olFormatHTML,
                SenderName = "Leo", SenderEmailAddress = "leo@example.org", SenderEmailType = "SMTP"
            };
            mail.Recipients.Add("Ann").Type = (int)OlMailRecipientType.olTo;
            // The address the test expects as the To email is set through this property, not
            // through an AddressEntry.
            mail.Recipients[1].PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x39FE001E", "ann@example.org");

            Press("mailVelririxOptionsMenu", mail);

            // IsType both proves the handler got a mail rather than an event and gives the typed
            // object for the checks below.
            var received = Assert.IsType<OutlookEmail>(_server.LastReceived);
            Assert.Equal(RequestType.SendToVelririx, _server.LastRequest);
            Assert.Equal("Numbers", received.Subject);
            Assert.Equal("<p>see below</p>", received.HtmlBody);
            Assert.Equal("leo@example.org", received.From.Email);
            Assert.Equal("ann@example.org", received.To.Single().Email);
        }

        [Fact]
        public void ASavedEventPressedInTheExplorerReachesTheApp()
        {
            var appointment = new AppointmentItem
            {
                EntryID = "APPT-1", Subject = "Planning", Location = "Room 4",
                Start = new DateTime(2026, 12, 16, 10, 0, 0, DateTimeKind.Local), End = new DateTime(2026, 12, 16, 11, 0, 0, DateTimeKind.Local)
            };

            Press("eventVelririxOptionsMenu", appointment);

            var received = Assert.IsType<OutlookEvent>(_server.LastReceived);
            Assert.Equal("Planning", received.Subject);
            Assert.Equal("Room 4", received.Location);
            // Expected in Unix milliseconds of the appointment's UTC start; for example 10:00
            // local in a UTC+1 zone is compared as 09:00 UTC.
            Assert.Equal(new DateTimeOffset(appointment.StartUTC).ToUnixTimeMilliseconds(), received.StartDateTime);
        }

        [Fact]
        public void LabelsFromTheAppAreShownAndCachedAndANoUserAnswerClearsThem()
        {
            // The texts come from the fixture's Labels function that AddInHost.Get set; the
            // appointment ribbon's label is expected with "..." added to the "Send event" text.
            Assert.Equal("Send mail", _host.Callback(Host.ExplorerRibbon, "mailVelririxOptionsMenu", "getLabel", _host.Explorer.Selection));
            Assert.Equal("Send event...", _host.Callback(Host.AppointmentRibbon, "eventVelririxOptionsRibbon", "getLabel", null));
            Assert.Equal("Send mail", Settings.Default.EmailVelririxOptionsLabelCache);
            Assert.Equal("Send event", Settings.Default.EventVelririxOptionsLabelCache);

            Response answer = _server.Answer;
            // NoUser for the press below; the finally restores the old Answer so a failing press
            // cannot leave later tests getting errors.
            _server.Answer = new Response { Status = ResponseStatus.Error, ErrorCode = ErrorCode.NoUser };
            try
            {
                Press("mailVelririxOptionsMenu", new MailItem { Subject = "x" });
            }
            finally
            {
                _server.Answer = answer;
            }

            // After a NoUser answer the label falls back to "Velririx Options" and both saved
            // caches are emptied.
            Assert.Equal("Velririx Options", _host.Callback(Host.ExplorerRibbon, "mailVelririxOptionsMenu", "getLabel", _host.Explorer.Selection));
            Assert.True(string.IsNullOrEmpty(Settings.Default.EmailVelririxOptionsLabelCache));
            Assert.True(string.IsNullOrEmpty(Settings.Default.EventVelririxOptionsLabelCache));
            // Puts the in-memory labels back for later tests; the saved cache settings stay empty.
            _host.AddIn.ContextMenu.EmailVelririxOptionsLabel = "Send mail";
            _host.AddIn.ContextMenu.EventVelririxOptionsLabel = "Send event";
        }

        [Fact]
        public void AnExceptionReachesTheAppsLogger()
        {
            // Result blocks until the send ends; true is expected when the app accepted the
            // report.
            Assert.True(_host.AddIn.IpcHelper.SendExceptionAsync(new InvalidOperationException("lost item")).Result);

            var received = Assert.IsType<OutlookExceptionData>(_server.LastReceived);
            Assert.Equal(RequestType.LogException, _server.LastRequest);
            Assert.Equal("lost item", received.Message);
            Assert.Equal("System.InvalidOperationException", received.ExType);

            // An event that cannot be converted is reported the same way, from the button.
            Press("eventVelririxOptionsMenu", new AppointmentItem { EntryID = "APPT-2", Subject = "No dates", AllDayEvent = true });
            // ExType holds the full type name, as in the direct report above.
            Assert.Equal("System.ArgumentOutOfRangeException", Assert.IsType<OutlookExceptionData>(_server.LastReceived).ExType);
        }

        [Fact]
        public void ASendReconnectsAfterTheAppRestarts()
        {
            var helper = _host.AddIn.IpcHelper;
            // A first send over the existing connection, so the later steps start from a working
            // client.
            Assert.Equal(ResponseStatus.Success, helper.SendDataObjectAsync(new OutlookEmail { Subject = "before" }).Result.Status);

            // Stopped while no client is connected, the app ends its accept loop all the same.
            int start;
            // The count is taken under the lock because the server adds log lines from its own
            // threads; only lines after this mark are searched.
            lock (_server.Log) start = _server.Log.Count;
            helper.IpcClient.Disconnect();
            // Waits up to 5 seconds for the server to drop the instance of the disconnected
            // client; the result is not checked, so a timeout just carries on.
            SpinWait.SpinUntil(() => { lock (_server.Log) return _server.Log.Skip(start).Any(l => l.Contains("Removed server instance")); }, 5000);
            RestartServer();
            // The first send after the restart has to reconnect by itself.
            Assert.Equal(ResponseStatus.Success, helper.SendDataObjectAsync(new OutlookEmail { Subject = "reconnected" }).Result.Status);

            RestartServer();
            // The server restarts while the client still holds its old connection; this send's
            // result is not checked.
            helper.SendDataObjectAsync(new OutlookEmail { Subject = "lost" }).Wait();

            // The send after that must succeed, reach the handler and leave the client connected.
            Response response = helper.SendDataObjectAsync(new OutlookEmail { Subject = "after" }).Result;
            Assert.Equal(ResponseStatus.Success, response.Status);
            Assert.Equal("after", ((OutlookEmail)_server.LastReceived).Subject);
            Assert.Equal(ClientState.Connected, helper.IpcClient.State);
        }

        private void RestartServer()
        {
            // Stop ends the accept loop; waiting on its task for up to 5 seconds makes sure the
            // old pipe is gone before Start opens a new one.
            _server.Server.Stop();
            // The accept loop ends, and the pipe it waited on is released without an exception.
            Assert.True(_server.Accepting.Wait(5000));
            // The new accept task is stored so the next restart waits on the live loop.
            _server.Accepting = _server.Server.Start();
        }
    }
}
