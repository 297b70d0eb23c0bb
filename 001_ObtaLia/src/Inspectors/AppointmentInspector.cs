/*
 * Wraps an Outlook inspector that shows an appointment. Initialize keeps the inspector's current
 * item in Item and subscribes to its AfterWrite event, so every write of that item makes the
 * add-in refresh its UI through InvalidateUi.
 */
using log4net;
using Microsoft.Office.Interop.Outlook;

namespace ObtaLia.Inspectors
{
    internal class AppointmentInspector : OutlookInspector
    {
        private const string ClassName = "AppointmentInspector";
        private static log4net.ILog log;
        public AppointmentItem Item
        {
            get;
            private set;
        }

        public AppointmentInspector(Inspector inspector)
            : base(inspector)
        {
            log = LogHelper.GetLogger();
            log.Info("PostInspector()");
        }

        protected override void Initialize()
        {
            Item = Inspector.CurrentItem;
            Item.AfterWrite += Item_AfterWrite;
        }

        void Item_AfterWrite()
        {
            Globals.OutlookAddIn.InvalidateUi();
        }
    }
}
