/*
 * Account fields for the current user, attached to an OutlookEmail as CurrentUser.
 */
namespace WelraVia.Objects
{
    public class OutlookAccount
    {
        public string Domain { get; set; }

        public string Host { get; set; }

        public string Username { get; set; }

        public string Email { get; set; }
    }
}
