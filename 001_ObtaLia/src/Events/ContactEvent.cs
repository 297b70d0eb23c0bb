/*
 * Logs the events raised by one Outlook contact item. The constructor stores the item, gives the
 * instance a new Guid and a logger, and then hands itself to EventSubscriber with the item's
 * ItemEvents_10_Event interface and the prefix "Item". The private handlers below are named by
 * that prefix plus an event name, and nothing in this class calls them directly. Each handler
 * writes one log line made of "ContactEvent." and its own method name, and some add the cancel
 * flag. No handler ever assigns cancel.
 */
using System.Reflection;


using log4net;

using Microsoft.Office.Interop.Outlook;

namespace ObtaLia.Events
{
    internal class ContactEvent : OutlookEvent
    {
        private const string ClassName = "ContactEvent";
        
        /// <summary>
        /// Item has a private setter and is assigned only by the constructor.
        /// </summary>
        public ContactItem Item { get; private set; }

        /// <summary>
        /// Item, Id and log are all set before Subscribe, so by the time the handlers are wired up
        /// the logger they write to already exists.
        /// </summary>
        public ContactEvent(ContactItem item)
        {
            Item = item;
            Id = System.Guid.NewGuid();
            log = LogHelper.GetLogger();
            EventSubscriber.Subscribe(item, typeof(ItemEvents_10_Event), this, "Item");
        }

        /// <summary>
        /// MethodBase.GetCurrentMethod().Name yields this handler's own name, so the logged line
        /// reads "ContactEvent.ItemAfterWrite".
        /// </summary>
        private void ItemAfterWrite()
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemAttachmentAdd(Attachment attachment)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemAttachmentRead(Attachment attachment)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemAttachmentRemove(Attachment attachment)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}");

        /// <summary>
        /// cancel is formatted as a bool, e.g. "ContactEvent.ItemBeforeAttachmentAdd(False)". It is
        /// only read, never assigned, so this handler does not stop the attachment from being
        /// added.
        /// </summary>
        private void ItemBeforeAttachmentAdd(Attachment attachment, ref bool cancel)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemBeforeAttachmentPreview(Attachment attachment, ref bool cancel)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemBeforeAttachmentRead(Attachment attachment, ref bool cancel)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemBeforeAttachmentSave(Attachment attachment, ref bool cancel)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemBeforeAttachmentWriteToTempFile(Attachment attachment, ref bool cancel)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemBeforeAutoSave(ref bool cancel)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemBeforeCheckNames(ref bool cancel)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemBeforeDelete(object item, ref bool cancel)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemBeforeRead()
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemClose(ref bool cancel)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        /// <summary>
        /// Logs only the method name; action, response and cancel are ignored.
        /// </summary>
        private void ItemCustomAction(object action, object response, ref bool cancel)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemCustomPropertyChange(string name)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemForward(object item, ref bool cancel)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemOpen(ref bool cancel)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemPropertyChange(string name)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemRead()
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemReadComplete(ref bool cancel)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemReply(object response, ref bool cancel)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}");

        /// <summary>
        /// Unlike the other handlers, this one logs the runtime type name of response together with
        /// cancel.
        /// </summary>
        private void ItemReplyAll(object response, ref bool cancel)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}({response.GetType().ToString()}, {cancel})");

        private void ItemSend(ref bool cancel)
        {
        }

        /// <summary>
        /// Logs without the cancel value, unlike ItemClose or ItemOpen, and leaves cancel
        /// untouched, so the save is not blocked here.
        /// </summary>
        private void ItemWrite(ref bool cancel)
            => log.Info($"ContactEvent.{MethodBase.GetCurrentMethod().Name}");

    }
}
