// Part of the Outlook stand-in host: the JSON file's items, turned into stand-in Outlook items.
using System;
using System.Collections.Generic;
using Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    public class OutlookData
    {
        public PersonData CurrentUser { get; set; }
        public List<AccountData> Accounts { get; set; }
        public List<MailData> Mails { get; set; }
        public List<AppointmentData> Appointments { get; set; }
    }

    public class AccountData
    {
        public string SmtpAddress { get; set; }
        public string StoreId { get; set; }
    }

    /// <summary>A person: an address entry of type SMTP, or EX with an Exchange user behind it.</summary>
    public class PersonData
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string Type { get; set; } = "SMTP";
        public string SmtpAddress { get; set; }
        public string PrimarySmtpAddress { get; set; }
        public bool Resolved { get; set; } = true;
        public OlMailRecipientType RecipientType { get; set; } = OlMailRecipientType.olTo;
        public OlMeetingRecipientType MeetingType { get; set; } = OlMeetingRecipientType.olRequired;
        public OlResponseStatus Response { get; set; }

        public AddressEntry ToAddressEntry()
        {
            var entry = new AddressEntry { Name = Name, Address = Address, Type = Type };
            if (PrimarySmtpAddress != null) entry.ExchangeUser = new ExchangeUser { PrimarySmtpAddress = PrimarySmtpAddress };
            if (SmtpAddress != null) entry.PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x39FE001E", SmtpAddress);
            return entry;
        }

        public Recipient ToRecipient()
        {
            return new Recipient { Name = Name, Address = Address, Resolved = Resolved, AddressEntry = ToAddressEntry() };
        }

        public void AddTo(Recipients recipients, int type)
        {
            Recipient recipient = recipients.Add(Name);
            recipient.Address = Address;
            recipient.Resolved = Resolved;
            recipient.Type = type;
            recipient.MeetingResponseStatus = Response;
            recipient.AddressEntry = Resolved ? ToAddressEntry() : null;
            if (SmtpAddress != null) recipient.PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x39FE001E", SmtpAddress);
        }
    }

    public class MailData
    {
        public string EntryId { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string HtmlBody { get; set; }
        public string RtfBody { get; set; }
        public OlBodyFormat BodyFormat { get; set; } = OlBodyFormat.olFormatPlain;
        public DateTime ReceivedTime { get; set; }
        public PersonData Sender { get; set; }
        public List<PersonData> Recipients { get; set; }
        public string Headers { get; set; }

        public MailItem ToItem(Folder folder)
        {
            var mail = new MailItem
            {
                EntryID = EntryId, Subject = Subject, Body = Body, HTMLBody = HtmlBody, BodyFormat = BodyFormat,
                RTFBody = RtfBody == null ? null : System.Text.Encoding.ASCII.GetBytes(RtfBody),
                ReceivedTime = ReceivedTime, Parent = folder,
                SenderName = Sender?.Name, SenderEmailAddress = Sender?.Address, SenderEmailType = Sender?.Type, Sender = Sender?.ToAddressEntry()
            };
            if (Sender?.SmtpAddress != null) mail.PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x5D01001F", Sender.SmtpAddress);
            if (Headers != null) mail.PropertyAccessor.SetProperty("http://schemas.microsoft.com/mapi/proptag/0x007D001F", Headers);
            foreach (PersonData recipient in Recipients ?? new List<PersonData>()) recipient.AddTo(mail.Recipients, (int)recipient.RecipientType);
            return mail;
        }
    }

    public class AppointmentData
    {
        public string EntryId { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string Location { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public bool AllDayEvent { get; set; }
        public PersonData Organizer { get; set; }
        public List<PersonData> Invitees { get; set; }

        public AppointmentItem ToItem()
        {
            var appointment = new AppointmentItem
            {
                EntryID = EntryId, Subject = Subject, Body = Body, Location = Location, AllDayEvent = AllDayEvent,
                Start = DateTime.SpecifyKind(Start, DateTimeKind.Local), End = DateTime.SpecifyKind(End, DateTimeKind.Local),
                OrganizerEntry = Organizer?.ToAddressEntry()
            };
            foreach (PersonData invitee in Invitees ?? new List<PersonData>()) invitee.AddTo(appointment.Recipients, (int)invitee.MeetingType);
            return appointment;
        }
    }
}
