/*
 * Wraps an Outlook inspector that shows a meeting item. The constructor only fetches the logger
 * and logs, and Initialize copies the inspector's current item into Item, which only this class
 * can set.
 */
using log4net;
using Microsoft.Office.Interop.Outlook;

namespace ObtaLia.Inspectors
{
    internal class MeetingInspector : OutlookInspector
    {
        private const string ClassName = "MeetingInspector";
        /// <summary>
        /// Static, so every instance shares it and each constructor call reassigns it; it is null
        /// until the first instance is built.
        /// </summary>
        private static log4net.ILog log;
        public MeetingItem Item
        {
            get;
            private set;
        }

        public MeetingInspector(Inspector inspector)
            : base(inspector)
        {
            log = LogHelper.GetLogger();
            log.Info("MeetingInspector()");
        }

        protected override void Initialize()
        {
            log.Info("MeetingInspector.Initialize()");
            // Item holds whatever CurrentItem returns when Initialize runs, null included.
            Item = Inspector.CurrentItem;
        }

        void AttachmentSelectionChange()
        {
            log.Info("MeetingInspector.AttachmentSelectionChange()");
        }

        void BeforeMaximize(ref bool cancel)
        {
            log.Info($"MeetingInspector.BeforeMaximize({cancel})");
        }

        void BeforeMinimize(ref bool cancel)
        {
            log.Info($"MeetingInspector.BeforeMinimize({cancel})");
        }

        void BeforeMove(ref bool cancel)
        {
            log.Info($"MeetingInspector.BeforeMove({cancel})");
        }

        void BeforeSize(ref bool cancel)
        {
            log.Info($"MeetingInspector.BeforeSize({cancel})");
        }

        void Deactivate()
        {
            log.Info($"MeetingInspector.Deactivate()");
        }

        void PageChange(ref string activePageName)
        {
            log.Info($"MeetingInspector.PageChange");
        }
    }
}
