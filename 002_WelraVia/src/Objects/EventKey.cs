/*
 * JSON key names for calendar events and their invitees, used by the JsonProperty attributes in
 * OutlookEvent and LocalInvitee.
 */
namespace WelraVia.Objects
{
    public class EventKey
    {
        /// <summary>
        /// Each value is the literal key in the JSON, so changing one breaks any peer that still
        /// reads the old key.
        /// </summary>
        public const string LocalInvitees = "LocalInvitees";
        public const string Subject = "Subject";
        public const string StartDateTime = "StartDateTime";
        public const string EndDateTime = "EndDateTime";
        public const string IsAllDayEvent = "IsAllDayEvent";
        public const string TimeZones = "TimeZones";
        public const string Location = "Location";
        public const string Description = "Description";
        public const string Name = "Name";
        public const string Email = "Email";
        public const string IsRequired = "IsRequired";
        public const string IsOrganizer = "IsOrganizer";
        public const string Status = "Status";
    }
}
