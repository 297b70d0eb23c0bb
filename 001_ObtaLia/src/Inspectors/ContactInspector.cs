using log4net;
using Microsoft.Office.Interop.Outlook;

namespace ObtaLia.Inspectors
{
    /// <summary>
    /// Holds the contact open in the inspector window while it is open.
    /// </summary>
    internal class ContactInspector : OutlookInspector
    {
        private const string ClassName = "ContactInspector";
        private static log4net.ILog log;
        public ContactItem Item
        {
            get;
            private set;
        }

        public ContactInspector(Inspector inspector)
            : base(inspector)
        {
            log = LogHelper.GetLogger();
            log.Info("ContactInspector()");
        }

        protected override void Initialize()
        {
            log.Info("ContactInspector.Initialize()");
            Item = Inspector.CurrentItem;
        }

        /// <summary>
        /// Drops the COM reference, then forces a collection and waits for finalizers so the
        /// runtime callable wrapper is released promptly; the base Close then drops the inspector
        /// and raises Closed.
        /// </summary>
        protected override void Close()
        {
            log.Info("ContactInspector.Close()");
            Item = null;
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            base.Close();
        }
    }
}
