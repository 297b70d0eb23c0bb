/*
 * Wraps an inspector showing a task and logs both window and item events. The base constructor
 * subscribes the window handlers, such as BeforeMove and Deactivate, by the inspector's event
 * names. This constructor then reads the current item into Item and subscribes the item handlers,
 * such as Open and Write, by the item's event names, using an empty prefix. Every handler only
 * writes a log line tagged "TaskItemInspectorWrapper", and none of them assigns cancel. Closing
 * runs through the base Close, which calls LocalClose here.
 */
using System.Reflection;

using Microsoft.Office.Interop.Outlook;
using Attachment = Microsoft.Office.Interop.Outlook.Attachment;
using log4net;

using Microsoft.Office.Tools.Outlook;

namespace ObtaLia.Inspectors
{
    internal class TaskInspector : OutlookInspector
    {
        private const string ClassName = "TaskItemInspectorWrapper";
        static log4net.ILog log;

        public TaskItem Item { get; private set; }

        public TaskInspector(Inspector inspector)
            : base(inspector)
        {
            // Static, so it is shared by all task wrappers and reset by each new one.
            log = LogHelper.GetLogger();
            log.Info("TaskItemInspectorWrapper()");
            // Item is set from CurrentItem here, before the next line, because Subscribe needs the
            // item object whose events it wires up.
            Item = inspector.CurrentItem;
            EventSubscriber.Subscribe(Item, typeof(ItemEvents_10_Event), this, "");
        }

        protected override void Activate()
        {
            log.Info($"Inspector.Activate()");
        }

        protected override void Initialize()
        {
            log.Info($"TaskItemInspectorWrapper.Initialize()");
        }

        /// <summary>
        /// Only logs. The base Close calls it after setting Inspector to null and before the forced
        /// collection and the Closed event.
        /// </summary>
        protected override void LocalClose()
        {

            log.Info($"TaskItemInspectorWrapper.Close.LocalClose()");
        }

        // Event Handlers
        private void AttachmentSelectionChange() => log.Info($"TaskItemInspectorWrapper.AttachmentSelectionChange()");

        /// <summary>
        /// The window handlers log cancel, e.g. "TaskItemInspectorWrapper.BeforeMove(False)", and
        /// never set it, so the window action goes ahead as far as this code is concerned.
        /// </summary>
        private void BeforeMaximize(ref bool cancel) => log.Info($"TaskItemInspectorWrapper.BeforeMaximize({cancel})");

        private void BeforeMinimize(ref bool cancel) => log.Info($"TaskItemInspectorWrapper.BeforeMinimize({cancel})");

        private void BeforeMove(ref bool cancel) => log.Info($"TaskItemInspectorWrapper.BeforeMove({cancel})");

        private void BeforeSize(ref bool cancel) => log.Info($"TaskItemInspectorWrapper.BeforeSize({cancel})");

        private void Deactivate() => log.Info($"TaskItemInspectorWrapper.Deactivate()");

        /// <summary>
        /// Logs without the page name; activePageName is neither read nor changed.
        /// </summary>
        private void PageChange(ref string activePageName) => log.Info($"TaskItemInspectorWrapper.PageChange");

        // Item Event Handlers

        private void AfterWrite()
        {
            // The item handlers log only their own method name from GetCurrentMethod, e.g.
            // "TaskItemInspectorWrapper.AfterWrite", with no arguments or cancel values.
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        private void AttachmentAdd(Attachment attachment)
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        private void AttachmentRead(Attachment attachment)
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        private void AttachmentRemove(Attachment attachment)
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        private void BeforeAttachmentAdd(Attachment attachment, ref bool cancel)
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        private void BeforeAttachmentPreview(Attachment attachment, ref bool cancel)
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        private void BeforeAttachmentRead(Attachment attachment, ref bool cancel)
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        private void BeforeAttachmentSave(Attachment attachment, ref bool cancel)
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        private void BeforeAttachmentWriteToTempFile(Attachment attachment, ref bool cancel)
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        private void BeforeAutoSave(ref bool cancel)
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        private void BeforeCheckNames(ref bool cancel)
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        private void BeforeDelete(object item, ref bool cancel)
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        private void BeforeRead()
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        private void CustomAction(object action, object response, ref bool cancel)
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        private void CustomPropertyChange(string name)
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        private void Open(ref bool cancel)
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        private void PropertyChange(string name)
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        private void ReadComplete(ref bool cancel)
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        private void Read()
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }

        /// <summary>
        /// Logs only and leaves cancel as it was. Unlike MailEvent.ItemWrite, saving a task here
        /// adds no header.
        /// </summary>
        private void Write(ref bool cancel)
        {
            log.Info($"TaskItemInspectorWrapper.{MethodBase.GetCurrentMethod().Name}");
        }
    }
}
