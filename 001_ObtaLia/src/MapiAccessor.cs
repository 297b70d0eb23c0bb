using System;
using System.Linq;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace ObtaLia
{
    internal class MapiAccessor
    {
        private MapiAccessor() { }

        /// <summary>
        /// Single shared instance. The class holds no state, so all callers can use it.
        /// </summary>
        public static MapiAccessor Instance { get; } = new MapiAccessor();

        #region Constants

        /// <summary>
        /// These are names in the MAPI proptag namespace, passed unchanged to
        /// PropertyAccessor.GetProperty.
        /// </summary>
        private const string PR_TRANSPORT_MESSAGE_HEADERS =
            "http://schemas.microsoft.com/mapi/proptag/0x007D001F";

        private const string PR_SMTP_ADDRESS =
            "http://schemas.microsoft.com/mapi/proptag/0x39FE001E";

        private const string PR_OrgEmailAddr =
           "http://schemas.microsoft.com/mapi/proptag/0x403E001F";

        private const string PR_AddrType =
            "http://schemas.microsoft.com/mapi/proptag/0x3002001F";

        private const string PR_EMS_AB_PROXY_ADDRESSES =
            "http://schemas.microsoft.com/mapi/proptag/0x800F101E";

        private const string PR_Sender =
            "http://schemas.microsoft.com/mapi/proptag/0x5D01001F";

        #endregion

        /// <summary>
        /// Retrieve a property through PropertyAccessor.GetProperty method. 
        /// returns default object of T if retrieval was unsuccessful.
        /// </summary>
        /// <typeparam name="T">Type of result property.</typeparam>
        /// <param name="propertyAccessor">Property accessor of the item whose property has to be retrieved.</param>
        /// <param name="propertyName">qualified name of the property that needs to be retrieved.</param>
        /// <returns>the retrieved property object. default of type T otherwise.</returns>
        private T GetValue<T>(Outlook.PropertyAccessor propertyAccessor, string propertyName)
        {
            // Any failure, such as a missing property or a value that does not cast to T, yields
            // default(T). That is null for strings and arrays, so callers must handle null.
            try
            {
                return (T)propertyAccessor.GetProperty(propertyName);
            }
            catch
            {
                return default;
            }
        }

        /// <summary>
        /// Retrieves the SMTP address property from the recipeint address.
        /// </summary>
        /// <param name="recipient">the recipient whose SMTP address needs to be retrieved.</param>
        /// <returns>string containing the SMTP address of the recipeint.</returns>
        public string GetSmtpAddress(Outlook.Recipient recipient)
        {
            // Returns null when the property cannot be read from the recipient.
            return GetValue<string>(recipient.PropertyAccessor, PR_SMTP_ADDRESS);
        }

        /// <summary>
        /// Retrieves the SMTP address property from the current user address.
        /// </summary>
        /// <param name="address">the address entry whose SMTP address needs to be retrieved.</param>
        /// <returns>string containing the SMTP address of the address entry.</returns>
        public string GetCurrentUserSmtpAddress(Outlook.AddressEntry address)
        {
            return GetValue<string>(address.PropertyAccessor, PR_SMTP_ADDRESS);
        }

        /// <summary>
        /// Retrievethe transport message headers of the mail item.
        /// </summary>
        /// <param name="mailItem">the mail item whose transport headers needs to be retrieved.</param>
        /// <returns>string containing the transport headers of the mail item.</returns>
        public string GetTransportMessageHeaders(Outlook.MailItem mailItem)
        {
            return GetValue<string>(mailItem.PropertyAccessor, PR_TRANSPORT_MESSAGE_HEADERS);
        }

        /// <summary>
        /// Retrieves all addresses of the address owner
        /// </summary>
        /// <param name="address">the address entry whose addresses need to be retrieved.</param>
        /// <returns>array of SMTP addresses of the address entry.</returns>
        public string[] GetAllAddresses(Outlook.AddressEntry address)
        {
            // Never returns null: a missing or unreadable property gives an empty array. Entries
            // are returned exactly as the property holds them.
            // A multi-valued property comes back as object[].
            return GetValue<object[]>(address.PropertyAccessor, PR_EMS_AB_PROXY_ADDRESSES)?.OfType<string>().ToArray() ?? Array.Empty<string>();
        }

        public string GetMailSenderSmtp(Outlook.MailItem mailItem)
        {
            // Returns null when the sender property cannot be read from the item.
            return GetValue<string>(mailItem.PropertyAccessor, PR_Sender);
        }
    }
}
