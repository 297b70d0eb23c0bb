/*
 * Wraps one Outlook MeetingItem and writes a log4net line for events raised on it. The constructor
 * stores the item, gives the wrapper a fresh Guid, fetches a logger, and then passes the item, the
 * ItemEvents_10_Event interface, itself and the prefix "Item" to EventSubscriber.Subscribe. The
 * private handlers are named by that prefix followed by the interface's event names, so Open pairs
 * with ItemOpen and Close with ItemClose. None of the handlers sets cancel, so Outlook carries out
 * each action as it would without them.
 */
using Microsoft.Office.Interop.Outlook;

namespace ObtaLia.Events
{
    internal class MeetingEvent : OutlookEvent
    {
        private const string ClassName = "MeetingEvent";

        /// <summary>
        /// Holds the wrapped item; the private setter means it is fixed once the constructor has
        /// run.
        /// </summary>
        public MeetingItem Item { get; private set; }

        public MeetingEvent(MeetingItem item)
        {
            Item = item;
            // Each wrapper gets its own Guid, the same type that the base class's Closed event
            // passes to its subscribers.
            Id = System.Guid.NewGuid();
            // The logger is assigned before subscribing, so it is already set by the time any
            // handler writes to it.
            log = LogHelper.GetLogger();
            // The "Item" prefix must stay in step with the handler names below, which all start
            // with it.
            EventSubscriber.Subscribe(item, typeof(ItemEvents_10_Event), this, "Item");
        }

        private void ItemAfterWrite()
        {
            // GetCurrentMethod().Name yields the running handler's own name, so this line logs
            // "MeetingEvent.ItemAfterWrite".
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void ItemAttachmentAdd(Attachment attachment)
        {
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void ItemAttachmentRead(Attachment attachment)
        {
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void ItemAttachmentRemove(Attachment attachment)
        {
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void ItemBeforeAttachmentAdd(Attachment attachment, ref bool cancel)
        {
            // Logs the incoming cancel flag without changing it; for a normal add the line reads
            // "MeetingEvent.ItemBeforeAttachmentAdd(False)" and the attachment is added.
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name + '(' + cancel.ToString() + ')');
        }

        private void ItemBeforeAttachmentPreview(Attachment attachment, ref bool cancel)
        {
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name + '(' + cancel.ToString() + ')');
        }

        private void ItemBeforeAttachmentRead(Attachment attachment, ref bool cancel)
        {
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name + '(' + cancel.ToString() + ')');
        }

        private void ItemBeforeAttachmentSave(Attachment attachment, ref bool cancel)
        {
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name + '(' + cancel.ToString() + ')');
        }

        private void ItemBeforeAttachmentWriteToTempFile(Attachment attachment, ref bool cancel)
        {
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name + '(' + cancel.ToString() + ')');
        }

        private void ItemBeforeAutoSave(ref bool cancel)
        {
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name + '(' + cancel.ToString() + ')');
        }

        private void ItemBeforeCheckNames(ref bool cancel)
        {
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name + '(' + cancel.ToString() + ')');
        }

        private void ItemBeforeDelete(object item, ref bool cancel)
        {
            // Logs the flag only; the item about to be deleted is passed in but not examined.
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name + '(' + cancel.ToString() + ')');
        }

        private void ItemBeforeRead()
        {
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void ItemClose(ref bool cancel)
        {
            // Leaving cancel as received lets Outlook close the item; the logged line is, for
            // example, "MeetingEvent.ItemClose(False)".
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name + '(' + cancel.ToString() + ')');
        }

        private void ItemCustomAction(object action, object response, ref bool cancel)
        {
            // Unlike the handlers above, this logs the name alone; action, response and cancel are
            // not recorded.
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void ItemCustomPropertyChange(string name)
        {
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void ItemForward(object item, ref bool cancel)
        {
            // The forwarded copy arrives as item but only the cancel flag is logged, and
            // forwarding goes ahead.
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name + '(' + cancel.ToString() + ')');
        }

        private void ItemOpen(ref bool cancel)
        {
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name + '(' + cancel.ToString() + ')');
        }

        private void ItemPropertyChange(string name)
        {
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void ItemRead()
        {
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void ItemReadComplete(ref bool cancel)
        {
            // Only the name is logged here, though a cancel flag is passed in.
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void ItemReply(object response, ref bool cancel)
        {
            // The reply object is received but not inspected, and cancel is left as it came in.
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void ItemReplyAll(object response, ref bool cancel)
        {
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }

        private void ItemSend(ref bool cancel)
        {
        }

        private void ItemWrite(ref bool cancel)
        {
            // cancel is left as received, so the save proceeds; only the handler name is logged.
            log.Info("MeetingEvent." + System.Reflection.MethodBase.GetCurrentMethod().Name);
        }
    }
}
