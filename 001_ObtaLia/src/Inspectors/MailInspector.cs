/*
 * Wraps an Outlook inspector that shows a mail item and mostly logs what happens to it. The
 * constructor fetches the logger and hooks the inspector's Activate event to Activated. Initialize
 * copies the inspector's current item into Item and logs its EntryID. The log field is static, so
 * all instances share it and each construction reassigns it.
 */
using log4net;
using Microsoft.Office.Interop.Outlook;

namespace ObtaLia.Inspectors
{
    internal class MailInspector : OutlookInspector
    {
        private const string ClassName = "MailInspector";
        private static log4net.ILog log;
        public MailItem Item
        {
            get;
            private set;
        }

        /// <summary>
        /// The cast to InspectorEvents_10_Event is needed to reach the Activate event, because
        /// Inspector also has an Activate method with the same name.
        /// </summary>
        public MailInspector(Inspector inspector)
            : base(inspector)
        {
            log = LogHelper.GetLogger();
            log.Info("MailInspector()");
            ((InspectorEvents_10_Event)inspector).Activate += Activated;
        }

        protected override void Initialize()
        {
            log.Info("MailInspector.Initialize()");
            Item = Inspector.CurrentItem;
            // A null current item leaves Item null and returns before EntryID is read; otherwise
            // ?? logs the word null when EntryID is missing.
            if (Item == null)
            {
                log.Info ("MailInspector.Initialize(): No current Item.");
                return;
            }
            log.Info ($"MailInspector.Initialize(Item Id = {Item.EntryID ?? "null"})");
        }

        void Activated()
        {
           log.Info("MailInspector.Activated()");
        }

        void AttachmentSelectionChange()
        {
            log.Info("MailInspector.AttachmentSelectionChange()");
        }

        void BeforeMaximize(ref bool cancel)
        {
            log.Info($"MailInspector.BeforeMaximize({cancel})");
        }

        void BeforeMinimize(ref bool cancel)
        {
            log.Info($"MailInspector.BeforeMinimize({cancel})");
        }

        void BeforeMove(ref bool cancel)
        {
            log.Info($"MailInspector.BeforeMove({cancel})");
        }

        void BeforeSize(ref bool cancel)
        {
            log.Info($"MailInspector.BeforeSize({cancel})");
        }
        void Deactivate()
        {
            log.Info($"{ClassName}.Deactivate({Id})");
        }

        void PageChange(ref string activePageName)
        {
            log.Info($"MailInspector.PageChange({activePageName})");
            log.Info($"MailInspector.PageChange({activePageName})");
        }
    }
}
