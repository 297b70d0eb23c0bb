/*
 * Base for the wrappers that follow one open Outlook inspector window. GetWrapperFor reads the
 * current item's MessageClass and picks a subclass by exact string match, or returns null when
 * there is none. The constructor gives each wrapper a new Id and subscribes its methods to the
 * inspector's events. When the Close event fires, Close clears Inspector, runs the subclass's
 * LocalClose, forces a garbage collection, and finally raises Closed with the Id so the owner can
 * forget the wrapper.
 */
using System;
using System.Reflection;

using Microsoft.Office.Interop.Outlook;


namespace ObtaLia.Inspectors
{
    /// <summary>
    /// Receives the Id of the wrapper that has just closed.
    /// </summary>
    internal delegate void InspectorWrapperClosedEventHandler(Guid id);

    internal abstract class OutlookInspector
    {
        /// <summary>
        /// Raised last in Close, after the Inspector reference and subclass cleanup are gone.
        /// </summary>
        public event InspectorWrapperClosedEventHandler Closed;

        public Guid Id { get; protected set; }

        public Inspector Inspector { get; protected set; }


        protected OutlookInspector(Inspector inspector)
        {
            Id = Guid.NewGuid();
            Inspector = inspector;
            // Close and the subclass's window handlers, by the names of the inspector's events.
            EventSubscriber.Subscribe(inspector, typeof(InspectorEvents_10_Event), this, "");
        }
        /// <summary>
        /// Returns null for every class that is not matched or is marked unsupported, so callers
        /// must check for null before using the result.
        /// </summary>
        public static OutlookInspector GetWrapperFor(Inspector inspector)
        {
            var log = LogHelper.GetLogger();
            log.Info("GetWrapperFor(" + inspector.GetType().ToString() + ")");

            dynamic item = inspector.CurrentItem;
            // MessageClass is read by reflection on the current item, whatever its concrete type
            // is, and then turned into a string.
            string messageClass = item.GetType().InvokeMember("MessageClass", BindingFlags.GetProperty, null, inspector.CurrentItem, null).ToString();
            log.Debug(messageClass);
            // Matching is exact: "IPM.Note" gives a MailInspector, but "IPM.Note.SMIME" falls
            // through to default and returns null.
            switch (messageClass)
            {
                case "IPM.Appointment":
                    log.Info("Wrapper: IPM.Appointment");
                    var appt = new AppointmentInspector(inspector);
                    // This is the only branch that calls Initialize before returning the wrapper.
                    appt.Initialize();
                    return appt;
                case "IPM.Contact":
                    log.Info("Wrapper: IPM.Contact");
                    return new ContactInspector(inspector);
                case "IPM.Document":
                    log.Info("Wrapper: IPM.Document (unsupported)");
                    break;
                case "IPM.Activity":
                    log.Info("Wrapper: IPM.Activity");
                    return new JournalInspector(inspector);
                case "IPM.Meeting":
                    log.Info("Wrapper: IPM.Meeting");
                    return new MeetingInspector(inspector);
                case "IPM.Note":
                    log.Info("Wrapper: IPM.Note");
                    return new MailInspector(inspector);
                case "IPM.Post":
                    log.Info("Wrapper: IPM.Post");
                    return new PostInspector(inspector);
                case "IPM.Schedule.Meeting.Canceled":
                    log.Info("Wrapper: IPM.Schedule.Meeting.Canceled (unsupported)");
                    break;
                case "IPM.Schedule.Meeting.Request":
                    log.Info("Wrapper: IPM.Schedule.Meeting.Request (unsupported)");
                    break;
                case "IPM.Schedule.Meeting.Resp.Neg":
                    log.Info("Wrapper: IPM.Schedule.Meeting.Resp.Neg (unsupported)");
                    break;
                case "IPM.Schedule.Meeting.Resp.Pos":
                    log.Info("Wrapper: IPM.Schedule.Meeting.Resp.Pos (unsupported)");
                    break;
                case "IPM.Schedule.Meeting.Resp.Tent":
                    log.Info("Wrapper: IPM.Schedule.Meeting.Resp.Tent (unsupported)");
                    break;
                case "IPM.Task":
                    log.Info("Wrapper: IPM.Task");
                    return new TaskInspector(inspector);
                case "IPM.TaskRequest.Accept":
                    log.Info("Wrapper: IPM.TaskRequest.Accept (unsupported)");
                    break;
                case "IPM.TaskRequest.Decline":
                    log.Info("Wrapper: IPM.TaskRequest.Decline (unsupported)");
                    break;
                case "IPM.TaskRequest":
                    log.Info("Wrapper: IPM.TaskRequest (unsupported)");
                    break;
                case "IPM.TaskRequest.Update":
                    log.Info("Wrapper: IPM.TaskRequest.Update (unsupported)");
                    break;
                default:
                    log.Info($"GetWrapperFor({messageClass}) does not yet have a supported wrapper -- returning null.");
                    break;
            }

            return null;
        }

        protected virtual void Activate()
        {
        }

        /// <summary>
        /// Order: the reference is dropped and LocalClose runs before the forced collection, and
        /// subscribers hear Closed only at the end. With no subscribers, nothing is raised.
        /// </summary>
        protected virtual void Close()
        {
            Inspector = null;
            
            LocalClose();

            GC.Collect();
            GC.WaitForPendingFinalizers();

            if (Closed != null) Closed(Id);
        }

        protected virtual void Initialize()
        {
            var log = LogHelper.GetLogger();
            log.Info("Inspector.Initialize()");
        }

        protected virtual void LocalClose()
        {
            var log = LogHelper.GetLogger();
            log.Info("Inspector.Close.LocalClose()");
        }
    }
}
