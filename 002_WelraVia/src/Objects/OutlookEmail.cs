/*
 * Mail item payload: sender, recipient lists, current account, body in three forms, subject,
 * attachments and headers.
 */
using Newtonsoft.Json;

namespace WelraVia.Objects
{
    /// <summary>
    /// With no JsonProperty attributes, Newtonsoft writes each property under its own name by
    /// default, so renaming a property changes the JSON.
    /// </summary>
    public class OutlookEmail : OutlookDataObject
    {
        public long ReceivedTime { get; set; }

        public OutlookRecipient[] To { get; set; }

        public OutlookRecipient From { get; set; }

        public OutlookRecipient[] Cc { get; set; }

        public OutlookRecipient[] Bcc { get; set; }

        public OutlookAccount CurrentUser { get; set; }

        public string HtmlBody { get; set; }

        public string Body { get; set; }

        public string RtfBody { get; set; }

        public string Subject { get; set; }

        public OutlookAttachment[] Attachments { get; set; }

        public string Headers { get; set; }

        public OutlookBodyFormat BodyFormat { get; set; }
    }

    /// <summary>
    /// Name and address pair used for From, To, Cc and Bcc.
    /// </summary>
    public class OutlookRecipient
    {
        public string Name { get; set; }
        public string Email { get; set; }
    }

    public class OutlookAttachment
    {
        public string Path { get; set; }

        public string DisplayName { get; set; }
    }
}
