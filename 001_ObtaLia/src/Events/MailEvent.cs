/*
 * Logs the events of one Outlook mail item and stamps a header on the item each time it is saved.
 * The constructor sets Item, Id and the logger, then wires this instance to the item's
 * ItemEvents_10_Event with the prefix "Item", which matches the handler names below. Most handlers
 * only write "MailEvent." plus their own method name, sometimes with cancel or the property name,
 * and none of them assigns cancel. ItemWrite is the exception: on every write it has MailHeader
 * put a fresh Guid on Item.
 */
using System;
using System.Reflection;

using log4net;

using Microsoft.Office.Interop.Outlook;

namespace ObtaLia.Events
{
    internal class MailEvent : OutlookEvent
    {
        private const string ClassName = "MailEvent";

        public MailItem Item { get; private set; }

        /// <summary>
        /// The subscription comes last, after Item and log are set, so the handlers find both in
        /// place once events start arriving.
        /// </summary>
        public MailEvent(MailItem item)
        {
            Item = item;
            Id = Guid.NewGuid();
            log = LogHelper.GetLogger();
            EventSubscriber.Subscribe(item, typeof(ItemEvents_10_Event), this, "Item");
        }

        private void ItemAfterWrite()
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemAttachmentAdd(Attachment attachment)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemAttachmentRead(Attachment attachment)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemAttachmentRemove(Attachment attachment)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}");

        /// <summary>
        /// cancel is read for the log line only, e.g. "MailEvent.ItemBeforeAttachmentAdd(False)";
        /// the handler never sets it.
        /// </summary>
        private void ItemBeforeAttachmentAdd(Attachment attachment, ref bool cancel)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemBeforeAttachmentPreview(Attachment attachment, ref bool cancel)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemBeforeAttachmentRead(Attachment attachment, ref bool cancel)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemBeforeAttachmentSave(Attachment attachment, ref bool cancel)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemBeforeAttachmentWriteToTempFile(Attachment attachment, ref bool cancel)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemBeforeAutoSave(ref bool cancel)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemBeforeCheckNames(ref bool cancel)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemBeforeDelete(object item, ref bool cancel)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemBeforeRead()
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemClose(ref bool cancel)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemCustomAction(object action, object response, ref bool cancel)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemCustomPropertyChange(string name)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemForward(object item, ref bool cancel)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        private void ItemOpen(ref bool cancel)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}({cancel})");

        /// <summary>
        /// Includes the changed property's name, so a change to Subject logs
        /// "MailEvent.ItemPropertyChange(Subject)".
        /// </summary>
        private void ItemPropertyChange(string name)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}({name})");

        private void ItemRead()
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemReadComplete(ref bool cancel)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemReply(object response, ref bool cancel)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemReplyAll(object response, ref bool cancel)
            => log.Info($"MailEvent.{MethodBase.GetCurrentMethod().Name}");

        private void ItemSend(ref bool cancel)
        {
        }

        /// <summary>
        /// Runs on every save, so each save writes a new Guid under X-VELRIRIX-AI-ID; whether that
        /// replaces or adds to the earlier value depends on InjectMailHeaderField.
        /// </summary>
        private void ItemWrite(ref bool cancel)
        {
            // The prefix is built once so the Start and End lines share it, e.g.
            // "MailEvent.ItemWrite Start".
            string szMethod = "MailEvent." + MethodBase.GetCurrentMethod().Name;
            log.Info(szMethod + " Start");

            // A new MailHeader is built on every write, from the add-in's Outlook application
            // object; nothing is kept from one save to the next.
            MailHeader mailHeader = new MailHeader(Globals.OutlookAddIn.OutlookApplication);
            // Item is the mail item being saved, set by the constructor.
            mailHeader.InjectMailHeaderField(Item, "X-VELRIRIX-AI-ID", Guid.NewGuid().ToString());

            // Reached only if InjectMailHeaderField returns normally. An exception leaves just the
            // Start line in the log and propagates out of the handler. cancel is never set here.
            log.Info(szMethod + " End");
        }
    }
}
