/*
 * Calendar event payload with subject, start and end as long values, an all-day flag, time zones,
 * location, description and invitees; each property's JSON key comes from EventKey.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WelraVia.Objects
{
    public class OutlookEvent : OutlookDataObject
    {
        /// <summary>
        /// Renaming a C# property here leaves the JSON untouched; only changing the EventKey
        /// constant changes the key.
        /// </summary>
        [JsonProperty(EventKey.LocalInvitees)]
        public List<LocalInvitee> LocalInvitees { get; set; }

        [JsonProperty(EventKey.Subject)]
        public string Subject { get; set; }

        [JsonProperty(EventKey.StartDateTime)]
        public long StartDateTime { get; set; }

        [JsonProperty(EventKey.EndDateTime)]
        public long EndDateTime { get; set; }

        [JsonProperty(EventKey.IsAllDayEvent)]
        public bool IsAllDayEvent { get; set; }

        [JsonProperty(EventKey.TimeZones)]
        public string TimeZones { get; set; }

        [JsonProperty(EventKey.Location)]
        public string Location { get; set; }

        [JsonProperty(EventKey.Description)]
        public string Description { get; set; }
    }

    /// <summary>
    /// One invitee with name, email, required and organizer flags, and a free-form status string.
    /// </summary>
    public class LocalInvitee
    {
        [JsonProperty(EventKey.Name)]
        public string Name { get; set; }

        [JsonProperty(EventKey.Email)]
        public string Email { get; set; }

        [JsonProperty(EventKey.IsRequired)]
        public bool IsRequired { get; set; }

        [JsonProperty(EventKey.IsOrganizer)]
        public bool IsOrganizer { get; set; }

        [JsonProperty(EventKey.Status)]
        public string Status { get; set; }
    }
}
