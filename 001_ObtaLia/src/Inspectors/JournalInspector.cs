using log4net;
using Microsoft.Office.Interop.Outlook;

namespace ObtaLia.Inspectors
{
    internal class JournalInspector : OutlookInspector
    {
        private const string ClassName = "JournalInspector";
        private static log4net.ILog log;
        public JournalItem Item
        {
            get;
            private set;
        }

        /// <summary>
        /// Sets Id and Inspector itself and calls Initialize from the constructor, so Item is set
        /// as soon as the object is built.
        /// </summary>
        public JournalInspector(Inspector inspector)
            : base(inspector)
        {
            log = LogHelper.GetLogger();
            log.Info("JournalInspector()");
            Id = System.Guid.NewGuid();
            Inspector = inspector;
            Initialize();
        }

        /// <summary>
        /// After the forced collection, the base Close drops the inspector and raises Closed.
        /// </summary>
        protected override void Close()
        {
            log.Info("JournalInspector.Close()");
            Item = null;
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            base.Close();
        }

        protected override void Initialize()
        {
            log.Info("\tJournalInspector.Initialize()");
            Item = Inspector.CurrentItem;
        }
    }
}
