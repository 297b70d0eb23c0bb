/*
 * Checks how ModelConverter maps Outlook appointments and mails into the OutlookEvent and
 * OutlookEmail objects sent to the app: dates, invitee filtering, bodies by format, recipient
 * sorting, and sender and current-user addresses. The session and current user the converter reads
 * come from the add-in host shared by the "pipe" collection, so the tests load it through
 * AddInHost. The current user is changed and restored in a finally; the test that adds an account
 * to the session leaves it there.
 */
using System;
using System.Linq;
using Microsoft.Office.Interop.Outlook;
using ObtaLia.Models;
using WelraVia.Objects;
using Xunit;

namespace Tests
{
    /// <summary>The conversion rules the send jobs rest on; the current user comes from the loaded add-in.</summary>
    [Collection("pipe")]
    public class ModelConverterTests
    {
        /// <summary>
        /// Property key a recipient or address entry can carry its SMTP address under; when set,
        /// the converter prefers it to the entry's Address, as the sorting and current-user tests
        /// show.
        /// </summary>
        private const string SmtpProperty = "http://schemas.microsoft.com/mapi/proptag/0x39FE001E";
        private readonly OutlookHost.Host _host;
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets a fresh converter.
        /// </summary>
        private readonly ModelConverter _converter = new ModelConverter();

        public ModelConverterTests(PipeServerFixture server)
        {
            _host = AddInHost.Get(server);
        }

        /// <summary>
        /// Treats its argument as UTC whatever its Kind; 5 December 2026 gives that midnight UTC in
        /// milliseconds, with no local offset added.
        /// </summary>
        private static long Ms(DateTime utc) => new DateTimeOffset(DateTime.SpecifyKind(utc, DateTimeKind.Utc)).ToUnixTimeMilliseconds();

        [Fact]
        public void AllDayEventsEndOnTheirLastDayAndTimedEventsAreSentInUtc()
        {
            var allDay = new AppointmentItem { Subject = "Off", AllDayEvent = true, Start = new DateTime(2026, 12, 5), End = new DateTime(2026, 12, 6) };
            // An all-day event from 5 to 6 December is expected to end on 5 December, the last day
            // it covers, and both ends are compared as UTC midnights with no zone shift.
            OutlookEvent sent = _converter.AppointmentItemToOutlookEvent(allDay);
            Assert.Equal(Ms(new DateTime(2026, 12, 5)), sent.StartDateTime);
            Assert.Equal(Ms(new DateTime(2026, 12, 5)), sent.EndDateTime);
            // Without recipients the invitee list is expected to be null rather than empty.
            Assert.Null(sent.LocalInvitees);

            var timed = new AppointmentItem { Subject = "Call", Start = new DateTime(2026, 12, 5, 9, 0, 0, DateTimeKind.Local), End = new DateTime(2026, 12, 5, 9, 30, 0, DateTimeKind.Local) };
            sent = _converter.AppointmentItemToOutlookEvent(timed);
            // Timed events are expected to be sent from StartUTC and EndUTC.
            Assert.Equal(Ms(timed.StartUTC), sent.StartDateTime);
            Assert.Equal(Ms(timed.EndUTC), sent.EndDateTime);
        }

        [Fact]
        public void InviteesKeepResolvedAddressesWithTheirRolesAndResponses()
        {
            // The organizer entry's address matches Mia's recipient address.
            var appointment = new AppointmentItem { Subject = "Review", OrganizerEntry = new AddressEntry { Address = "mia@example.org", Type = "SMTP" } };
            // Adds one meeting recipient with the given type, response, resolved flag and SMTP
            // entry address.
            void Add(string name, string address, OlMeetingRecipientType type, OlResponseStatus status, bool resolved = true)
            {
                Recipient r = appointment.Recipients.Add(name);
                r.Resolved = resolved;
                r.Type = (int)type;
                r.MeetingResponseStatus = status;
                r.AddressEntry = new AddressEntry { Address = address, Type = "SMTP" };
            }
            Add("Mia", "mia@example.org", OlMeetingRecipientType.olOrganizer, OlResponseStatus.olResponseOrganized);
            Add("Leo", "leo@example.org", OlMeetingRecipientType.olRequired, OlResponseStatus.olResponseAccepted);
            Add("Ann", "ann@example.org", OlMeetingRecipientType.olOptional, OlResponseStatus.olResponseDeclined);
            Add("Bob", "bob@example.org", OlMeetingRecipientType.olRequired, OlResponseStatus.olResponseTentative);
            // 42 is outside the named response values; its Status is expected to be null.
            Add("Kim", "kim@example.org", OlMeetingRecipientType.olResource, (OlResponseStatus)42);
            // The unresolved recipient and the one whose address is only a space are both expected
            // to be dropped, so the list ends at Kim.
            Add("Unresolved", "who@example.org", OlMeetingRecipientType.olRequired, OlResponseStatus.olResponseNone, resolved: false);
            Add("No address", " ", OlMeetingRecipientType.olRequired, OlResponseStatus.olResponseNone);

            var invitees = _converter.AppointmentItemToOutlookEvent(appointment).LocalInvitees;

            Assert.Equal(new[] { "Mia", "Leo", "Ann", "Bob", "Kim" }, invitees.Select(i => i.Name));
            // Only Mia counts as organizer; IsRequired is true for the organizer and required
            // attendees, false for the optional one and the resource.
            Assert.Equal(new[] { true, false, false, false, false }, invitees.Select(i => i.IsOrganizer));
            Assert.Equal(new[] { true, true, false, true, false }, invitees.Select(i => i.IsRequired));
            // The organizer's olResponseOrganized is expected to map to "NoResponse".
            Assert.Equal(new[] { "NoResponse", "Accepted", "Declined", "Tentative", null }, invitees.Select(i => i.Status));
        }

        [Fact]
        public void MailBodiesFollowTheirFormat()
        {
            var html = _converter.MailItemToOutlookEmail(new MailItem { Body = "b", HTMLBody = "<b>b</b>", BodyFormat = OlBodyFormat.olFormatHTML });
            // Each case compares a tuple; the bodies not used by the format are expected as empty
            // strings, not null.
            Assert.Equal((OutlookBodyFormat.Html, "<b>b</b>", ""), (html.BodyFormat, html.HtmlBody, html.RtfBody));

            // The RTF bytes are ASCII, and the RTF text is expected back unchanged with the HTML
            // body left empty.
            var rtf = _converter.MailItemToOutlookEmail(new MailItem { Body = "b", HTMLBody = "<b>b</b>", RTFBody = System.Text.Encoding.ASCII.GetBytes(@"{\rtf1 b}"), BodyFormat = OlBodyFormat.olFormatRichText });
            Assert.Equal((OutlookBodyFormat.RichText, "", @"{\rtf1 b}"), (rtf.BodyFormat, rtf.HtmlBody, rtf.RtfBody));

            var plain = _converter.MailItemToOutlookEmail(new MailItem { Body = "b", HTMLBody = "<b>b</b>", BodyFormat = OlBodyFormat.olFormatPlain });
            Assert.Equal((OutlookBodyFormat.Plain, "b", "", ""), (plain.BodyFormat, plain.Body, plain.HtmlBody, plain.RtfBody));
            // A new mail with no body format set is expected to give Unspecified.
            Assert.Equal(OutlookBodyFormat.Unspecified, _converter.MailItemToOutlookEmail(new MailItem()).BodyFormat);
        }

        [Fact]
        public void RecipientsAreSortedIntoToCcAndBcc()
        {
            var mail = new MailItem();
            foreach (var (name, type) in new[] { ("to", OlMailRecipientType.olTo), ("cc", OlMailRecipientType.olCC), ("bcc", OlMailRecipientType.olBCC), ("from", OlMailRecipientType.olOriginator) })
            {
                Recipient r = mail.Recipients.Add(name);
                r.Type = (int)type;
                r.AddressEntry = new AddressEntry { Address = name + "@entry.org", Type = "SMTP" };
            }
            mail.Recipients[1].PropertyAccessor.SetProperty(SmtpProperty, "to@smtp.org");

            OutlookEmail sent = _converter.MailItemToOutlookEmail(mail);

            Assert.Equal("to@smtp.org", sent.To.Single().Email);
            Assert.Equal("cc@entry.org", sent.Cc.Single().Email);
            Assert.Equal("bcc@entry.org", sent.Bcc.Single().Email);
        }

        [Fact]
        public void ExchangeSendersFallBackFromTheSenderPropertyToTheAccount()
        {
            var store = new Store { StoreID = "store-9" };
            _host.Application.Session.Accounts.Add(new Account { SmtpAddress = "owner@example.org", DeliveryStore = store });
            // Each call gives an Exchange sender whose folder sits in the account's delivery
            // store.
            MailItem Mail() => new MailItem { SenderEmailType = "EX", SenderEmailAddress = "/o=ex/cn=leo", Parent = new Folder { Store = store } };

            var withProperty = Mail();
            withProperty.PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x5D01001F", "leo@smtp.org");
            var withExchangeUser = Mail();
            withExchangeUser.Sender = new AddressEntry { ExchangeUser = new ExchangeUser { PrimarySmtpAddress = "leo@exchange.org" } };
            var elsewhere = Mail();
            elsewhere.Parent = new Folder { Store = new Store { StoreID = "other" } };

            // The expected order: the sender property set on the item, then the Sender's Exchange
            // user address, then the SMTP address of the account whose delivery store holds the
            // folder, and for a folder in any other store the raw Exchange address; SMTP senders
            // pass through.
            Assert.Equal("leo@smtp.org", _converter.MailItemToOutlookEmail(withProperty).From.Email);
            Assert.Equal("leo@exchange.org", _converter.MailItemToOutlookEmail(withExchangeUser).From.Email);
            Assert.Equal("owner@example.org", _converter.MailItemToOutlookEmail(Mail()).From.Email);
            Assert.Equal("/o=ex/cn=leo", _converter.MailItemToOutlookEmail(elsewhere).From.Email);
            Assert.Equal("leo@plain.org", _converter.MailItemToOutlookEmail(new MailItem { SenderEmailType = "SMTP", SenderEmailAddress = "leo@plain.org" }).From.Email);
        }

        [Fact]
        public void TheCurrentUsersSmtpAddressIsFoundForExchangeEntries()
        {
            Recipient user = _host.Application.Session.CurrentUser;
            try
            {
                var entry = new AddressEntry { Name = "Mia", Address = "/o=ex/cn=mia", Type = "EX" };
                _host.Application.Session.CurrentUser = new Recipient { Address = "/o=ex/cn=mia", AddressEntry = entry };
                // Of the multi-valued entries the one after the upper-case "SMTP:" prefix is
                // expected, not the lower-case alias.
                entry.PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x800F101E", new object[] { "smtp:alias@example.org", "SMTP:mia@example.org" });
                Assert.Equal("mia@example.org", _converter.MailItemToOutlookEmail(new MailItem()).CurrentUser.Email);

                // Once the entry has the SMTP property, that address is expected over the list
                // above.
                entry.PropertyAccessor.SetProperty(SmtpProperty, "mia@smtp.org");
                Assert.Equal("mia@smtp.org", _converter.MailItemToOutlookEmail(new MailItem()).CurrentUser.Email);

                // For an SMTP entry the recipient's own Address is expected.
                _host.Application.Session.CurrentUser = new Recipient { Address = "mia@plain.org", AddressEntry = new AddressEntry { Name = "Mia", Type = "SMTP" } };
                Assert.Equal("mia@plain.org", _converter.MailItemToOutlookEmail(new MailItem()).CurrentUser.Email);
            }
            finally
            {
                _host.Application.Session.CurrentUser = user;
            }
        }
    }
}
