/*
 * Sets a named string property on an Outlook mail item in the PS_INTERNET_HEADERS property set,
 * addressing it by a schema URL built from the property name. InjectMailHeaderField logs its start
 * and result, and turns any exception into a false return.
 */
using System.Reflection;
using Office = Microsoft.Office.Interop.Outlook;

namespace ObtaLia
{
    public class MailHeader
    {
        private readonly Office.Application _OutlookApplication;
        /// <summary>
        /// Static, so every MailHeader shares one logger, which each constructor call reassigns.
        /// </summary>
        private static log4net.ILog log;
        private const string ClassName = nameof(MailHeader);

        public MailHeader(Office.Application application)
        {
            log = LogHelper.GetLogger();
            _OutlookApplication = application;
        }

        // Well-known Message Property Sets (Property Set Identifier/GUID) 
        // PS_INTERNET_HEADERS {00020386-0000-0000-C000-000000000046}
        public const string SP_INTERNETHEADERS = "{00020386-0000-0000-C000-000000000046}/";

        // named property identifier
        public const string internetheaderSchema = "http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/";

        public bool InjectMailHeaderField(Office.MailItem mi, string propertyName, string propertyValue)
        {
            string context = $"{ClassName}:{MethodBase.GetCurrentMethod().Name}({mi}, {propertyName}, {propertyValue})";
            log.Info($"{context} Start");

            try
            {
                // These checks only log; a null item then throws at PropertyAccessor, and the
                // catch turns that into false.
                if(mi == null)
                {
                    log.Info("\tinvalid mailItem(null)");
                }

                if(string.IsNullOrWhiteSpace(propertyName))
                {
                    log.Info($"\tinvalid propertyName({propertyName}) for mailItem");
                }

                if(string.IsNullOrWhiteSpace(propertyValue))
                {
                    log.Info($"\tinvalid property value({propertyValue}) for mailItem({propertyName})");
                }

                // named property with a user-defined schema
                string propertyUrl = internetheaderSchema + propertyName;

                mi.PropertyAccessor.SetProperty(propertyUrl, propertyValue);

                log.Info($"{context} returns true");
                return true;
            }
            catch (System.Exception ex)
            {
                // Logged at Info level; control then falls through to the false return.
                log.Info($"{context}:{ex.GetType()},{ex.Message},{ex.StackTrace}");
            }

            log.Info($"{context} returns false");
            return false;
        }
    }
}
