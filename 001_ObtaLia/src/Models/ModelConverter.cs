/*
 * Converts Outlook interop appointment and mail items into the add-in's own event and email
 * models, turning times into Unix milliseconds and recipients into SMTP addresses. Appointment
 * conversion builds invitees from resolved recipients and flags the organizer by comparing
 * addresses. Mail conversion fills the body variants, the To/Cc/Bcc lists, the sender, the
 * transport headers and the current user. Address lookup tries several sources in turn, such as
 * MapiAccessor lookups, the Exchange user's primary SMTP address and the account owning the
 * folder's store, and falls back to the raw address. The only shared state is the logger, which
 * records failed property reads and missing current-user data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using log4net;
using Outlook = Microsoft.Office.Interop.Outlook;
using WelraVia.Objects;

namespace ObtaLia.Models
{
    internal class ModelConverter
    {
        private readonly log4net.ILog _logger;

        public ModelConverter()
        {
            _logger = LogHelper.GetLogger();
        }

        public OutlookEvent AppointmentItemToOutlookEvent(Outlook.AppointmentItem appt)
        {
            DateTime startDateTime;
            DateTime endDateTime;

            // All-day items use the local Start/End relabelled as UTC, so the calendar date is not
            // shifted by the machine's offset. Outlook stores an all-day end as midnight after the
            // last day, so one day is taken off. For example, a one-day event on the 5th has Start
            // 5th 00:00 and End 6th 00:00, and after the subtraction both are the 5th 00:00.
            if (appt.AllDayEvent)
            {
                startDateTime = DateTime.SpecifyKind(appt.Start, DateTimeKind.Utc);
                endDateTime = DateTime.SpecifyKind(appt.End, DateTimeKind.Utc);
                endDateTime = endDateTime.AddDays(-1);
            }
            else
            {
                // SpecifyKind only relabels Kind. This makes the DateTimeOffset below use a zero
                // offset instead of the local one, so the milliseconds are true epoch values.
                startDateTime = DateTime.SpecifyKind(appt.StartUTC, DateTimeKind.Utc);
                endDateTime = DateTime.SpecifyKind(appt.EndUTC, DateTimeKind.Utc);
            }

            var velririxObject = new OutlookEvent
            {
                Subject = appt.Subject,
                Description = appt.Body,
                StartDateTime = new DateTimeOffset(startDateTime).ToUnixTimeMilliseconds(),
                EndDateTime = new DateTimeOffset(endDateTime).ToUnixTimeMilliseconds(),
                IsAllDayEvent = appt.AllDayEvent,
                Location = appt.Location
            };

            // The organizer address is resolved once so each invitee can be compared with it. A
            // null organizer makes GetSmtpEmailAddress return null, and then no invitee is marked
            // as organizer.
            var organizerEmail = GetSmtpEmailAddress(appt.GetOrganizer());
            var invitees = new List<LocalInvitee>();
            // Unresolved recipients and recipients without a usable address are skipped, so the
            // invitee list can be shorter than Recipients.
            foreach (Outlook.Recipient r in appt.Recipients)
            {
                if (!r.Resolved)
                {
                    continue;
                }

                var email = GetSmtpEmailAddress(r.AddressEntry);
                if (string.IsNullOrWhiteSpace(email))
                {
                    continue;
                }

                var invitee = new LocalInvitee
                {
                    Name = r.Name,
                    Email = email,
                    Status = ConvertToVelririxResponseStatus(r.MeetingResponseStatus),
                    IsRequired = IsRequired(r)
                };

                // The comparison is ordinal and case-sensitive, so the same address in a different
                // case is not treated as the organizer.
                invitee.IsOrganizer = !string.IsNullOrWhiteSpace(organizerEmail) &&
                                      string.Equals(invitee.Email, organizerEmail);
                invitees.Add(invitee);
            }

            // With no invitees, LocalInvitees keeps the model's default value rather than getting
            // an empty list.
            if (invitees.Any())
            {
                velririxObject.LocalInvitees = invitees;
            }

            return velririxObject;
        }

        /// <summary>
        /// Plain Body is always copied, but only the body variant that matches BodyFormat is filled
        /// and the other is empty. ReceivedTime is converted through DateTimeOffset, which applies
        /// the local offset to Local or Unspecified kinds.
        /// </summary>
        public OutlookEmail MailItemToOutlookEmail(Outlook.MailItem mailItem)
        {
            var mail = new OutlookEmail
            {
                Subject = mailItem.Subject,
                BodyFormat = ConvertToVelririxBodyFormat(mailItem.BodyFormat),
                Body = mailItem.Body,
                HtmlBody = mailItem.BodyFormat == Outlook.OlBodyFormat.olFormatHTML ? mailItem.HTMLBody : string.Empty,
                RtfBody = mailItem.BodyFormat == Outlook.OlBodyFormat.olFormatRichText ? GetRtfString(mailItem) : string.Empty,
                ReceivedTime = new DateTimeOffset(mailItem.ReceivedTime).ToUnixTimeMilliseconds(),
            };

            PopulateVelririxRecipients(mailItem, mail);

            mail.Attachments = Array.Empty<OutlookAttachment>();

            mail.Headers = MapiAccessor.Instance.GetTransportMessageHeaders(mailItem);
            mail.CurrentUser = GetCurrentUserInfo();
            return mail;
        }

        /// <summary>
        /// The null-conditional chain returns null when the add-in, application, session or current
        /// user is unavailable. An empty username or email is only logged, and the account is still
        /// returned.
        /// </summary>
        private OutlookAccount GetCurrentUserInfo()
        {
            Outlook.AddressEntry addressEntry = Globals.OutlookAddIn?.OutlookApplication?.Session?.CurrentUser?.AddressEntry;

            if (addressEntry == null)
            {
                return null;
            }

            var user = new OutlookAccount
            {
                Username = addressEntry.Name,
                Email = GetCurrentUserEmail(),
                Domain = null,
                Host = null
            };

            if (string.IsNullOrWhiteSpace(user.Username)) 
            {
                _logger.Warn("Current user - Username is empty");
            }
            if (string.IsNullOrWhiteSpace(user.Email))
            {
                _logger.Warn("Current user - Email is empty");
            }
            
            return user;
        }

        /// <summary>
        /// Relies on GetCurrentUserInfo having already checked the session chain for null.
        /// Non-Exchange users return Address directly. Exchange users try the MapiAccessor lookup,
        /// then proxy addresses, then the address entry itself.
        /// </summary>
        private string GetCurrentUserEmail()
        {
            Outlook.Recipient currentUser = Globals.OutlookAddIn.OutlookApplication.Session.CurrentUser;
            if (!"EX".Equals(currentUser.AddressEntry.Type))
            {
                return currentUser.Address;
            }

            var currentUserSmtpEmail = MapiAccessor.Instance.GetCurrentUserSmtpAddress(currentUser.AddressEntry);
            if (!string.IsNullOrWhiteSpace(currentUserSmtpEmail))
            {
                return currentUserSmtpEmail;
            }
            var addresses = MapiAccessor.Instance.GetAllAddresses(currentUser.AddressEntry);
            foreach (var address in addresses)
            {
                if (!address.StartsWith("SMTP:"))
                {
                    continue;
                }

                var email = address.Substring("SMTP:".Length);
                if (!string.IsNullOrWhiteSpace(email))
                {
                    return email;
                }
            }

            return GetSmtpEmailAddress(currentUser.AddressEntry);
        }

        private void PopulateVelririxRecipients(Outlook.MailItem outlookObject, OutlookEmail velririxObject)
        {
            // The ?? falls back only when the MapiAccessor lookup returns null, not when it
            // returns an empty string.
            OutlookRecipient ToVelririxModel(Outlook.Recipient recipient)
            {
                var email = MapiAccessor.Instance.GetSmtpAddress(recipient) ??
                            GetSmtpEmailAddress(recipient.AddressEntry);
                return new OutlookRecipient { Name = recipient.Name, Email = email };
            }

            var toRecipients = new List<OutlookRecipient>();
            var ccRecipients = new List<OutlookRecipient>();
            var bccRecipients = new List<OutlookRecipient>();
            foreach (Outlook.Recipient r in outlookObject.Recipients)
            {
                // Type is an int compared against the cast enum values. Recipients of any other
                // type are left out of all three lists.
                switch (r.Type)
                {
                    case (int)Outlook.OlMailRecipientType.olTo:
                        toRecipients.Add(ToVelririxModel(r));
                        break;
                    case (int)Outlook.OlMailRecipientType.olCC:
                        ccRecipients.Add(ToVelririxModel(r));
                        break;
                    case (int)Outlook.OlMailRecipientType.olBCC:
                        bccRecipients.Add(ToVelririxModel(r));
                        break;
                }
            }

            velririxObject.To = toRecipients.ToArray();
            velririxObject.Cc = ccRecipients.ToArray();
            velririxObject.Bcc = bccRecipients.ToArray();

            velririxObject.From = new OutlookRecipient { Name = outlookObject.SenderName, Email = GetMailSenderSmtpAddress(outlookObject) };
        }

        /// <summary>
        /// Resolves the sender in order: the raw address for non-Exchange senders, the MapiAccessor
        /// lookup, the sender's Exchange primary SMTP address, the SMTP address of the account
        /// owning the folder's store, and finally SenderEmailAddress.
        /// </summary>
        private string GetMailSenderSmtpAddress(Outlook.MailItem mail)
        {
            if (!string.Equals("EX", mail.SenderEmailType))
            {
                return mail.SenderEmailAddress;
            }

            var mailSenderSmtp = MapiAccessor.Instance.GetMailSenderSmtp(mail);
            if (!string.IsNullOrWhiteSpace(mailSenderSmtp))
            {
                return mailSenderSmtp;
            }

            var primarySmtpAddress = mail.Sender?.GetExchangeUser()?.PrimarySmtpAddress;
            if (!string.IsNullOrWhiteSpace(primarySmtpAddress))
            {
                return primarySmtpAddress;
            }

            if (mail.Parent is Outlook.Folder folder)
            {
                var account = GetAccountForFolder(folder);

                if (account != null && !string.IsNullOrWhiteSpace(account.SmtpAddress))
                {
                    return account.SmtpAddress;
                }
            }

            return mail.SenderEmailAddress;
        }

        /// <summary>
        /// Matches accounts by comparing StoreID strings and returns the first match, or null when
        /// no account delivers to that store.
        /// </summary>
        private static Outlook.Account GetAccountForFolder(Outlook.Folder folder)
        {
            Outlook.Store store = folder.Store;
            foreach (Outlook.Account account in Globals.OutlookAddIn.OutlookApplication.Session.Accounts)
            {
                if (account.DeliveryStore.StoreID == store.StoreID)
                {
                    return account;
                }
            }

            return null;
        }

        /// <summary>
        /// RTFBody is typed as object, so a non-byte-array value gives an empty string. The ASCII
        /// decoding turns any byte above 127 into '?'.
        /// </summary>
        private static string GetRtfString(Outlook.MailItem mail)
        {
            string rtfStr = string.Empty;
            if (mail.RTFBody is byte[] rtfBytes)
            {
                rtfStr = new ASCIIEncoding().GetString(rtfBytes);
            }

            return rtfStr;
        }

        /// <summary>
        /// String values used for the invitee Status field.
        /// </summary>
        private class InviteeStatus
        {
            public const string Accepted = "Accepted";
            public const string Declined = "Declined";
            public const string Tentative = "Tentative";
            public const string NoResponse = "NoResponse";
        }

        /// <summary>
        /// Any format other than plain, HTML or rich text maps to Unspecified.
        /// </summary>
        private static OutlookBodyFormat ConvertToVelririxBodyFormat(Outlook.OlBodyFormat format)
        {
            switch (format)
            {
                case Outlook.OlBodyFormat.olFormatPlain:
                    return OutlookBodyFormat.Plain;
                case Outlook.OlBodyFormat.olFormatHTML:
                    return OutlookBodyFormat.Html;
                case Outlook.OlBodyFormat.olFormatRichText:
                    return OutlookBodyFormat.RichText;
                default:
                    return OutlookBodyFormat.Unspecified;
            }
        }

        /// <summary>
        /// Returns null if reading Address throws, which includes a null entry. For Exchange
        /// entries it prefers a non-blank primary SMTP address. A failure during that lookup is
        /// logged, and the raw Address is returned.
        /// </summary>
        private string GetSmtpEmailAddress(Outlook.AddressEntry address)
        {
            string fallBackAddress;
            try
            {
                fallBackAddress = address.Address;
            }
            catch (Exception e)
            {
                _logger.Error("Error accessing property Address", e);
                return null;
            }

            try
            {
                if ("EX".Equals(address.Type))
                {
                    var primarySmtpAddress = address.GetExchangeUser()?.PrimarySmtpAddress;
                    if (primarySmtpAddress != null && !string.IsNullOrWhiteSpace(primarySmtpAddress))
                    {
                        return primarySmtpAddress;
                    }
                }
            }
            catch (Exception e)
            {
                _logger.Error("Error retrieving Smtp address from entry", e);
            }

            return fallBackAddress;
        }

        private static bool IsRequired(Outlook.Recipient recipient)
        {
            // Type is an int, so ToString gives a numeric string that Enum.TryParse maps to the
            // underlying value. For example, 1 parses to olRequired and gives true, while 2 parses
            // to olOptional and gives false.
            return Enum.TryParse(recipient.Type.ToString(), out Outlook.OlMeetingRecipientType meetingRecipientType) &&
                   (meetingRecipientType == Outlook.OlMeetingRecipientType.olRequired ||
                    meetingRecipientType == Outlook.OlMeetingRecipientType.olOrganizer);
        }

        private static string ConvertToVelririxResponseStatus(Outlook.OlResponseStatus outlookStatus)
        {
            // The no-response, organized and not-responded states all collapse to NoResponse. Any
            // value not listed returns null.
            switch (outlookStatus)
            {
                case Outlook.OlResponseStatus.olResponseAccepted:
                    return InviteeStatus.Accepted;
                case Outlook.OlResponseStatus.olResponseDeclined:
                    return InviteeStatus.Declined;
                case Outlook.OlResponseStatus.olResponseTentative:
                    return InviteeStatus.Tentative;
                case Outlook.OlResponseStatus.olResponseNone:
                case Outlook.OlResponseStatus.olResponseOrganized:
                case Outlook.OlResponseStatus.olResponseNotResponded:
                    return InviteeStatus.NoResponse;
                default:
                    return null;
            }
        }
    }
}
