/*
 * Wraps one Outlook Explorer window and logs the explorer events routed to it. The constructor
 * passes the explorer, the ExplorerEvents_10_Event interface, itself and an empty prefix to
 * EventSubscriber.Subscribe, so the public methods carry the event names directly. It also hooks
 * Close to raise this wrapper's Closed event with its Guid. Activate and FolderSwitch keep
 * CurrentFolderName up to date, and Deactivate and FolderSwitch read it back. The log4net logger
 * is static, so every wrapper shares it, and each construction assigns it again.
 */
using System;
using System.Collections.Generic;

using Microsoft.Office.Interop.Outlook;

namespace ObtaLia.Explorers
{
    internal delegate void ExplorerWrapperClosedEventHandler(Guid id);

    internal class OutlookExplorer
    {
        public string CurrentFolderName { get; private set; }
        public Explorer Explorer { get; protected set; }
        /// <summary>
        /// Set once per wrapper and sent through Closed, which lets a listener know which explorer
        /// closed.
        /// </summary>
        public Guid Id { get; protected set; }
        public List<MailItem> Items { get; set; }

        public event ExplorerWrapperClosedEventHandler Closed;
        /// <summary>
        /// Static, so it is shared by all instances and must be assigned by a constructor before
        /// any handler runs.
        /// </summary>
        static private log4net.ILog log;

        public OutlookExplorer(Explorer explorer)
        {
            log = LogHelper.GetLogger();
            Explorer = explorer;
            Id = Guid.NewGuid();
            // The empty prefix means each public method below is named exactly after the explorer
            // event it handles.
            EventSubscriber.Subscribe(explorer, typeof(ExplorerEvents_10_Event), this, "");
            ((ExplorerEvents_10_Event)explorer).Close += () => Closed?.Invoke(Id);
        }

        public void Activate()
        {
            // Records the folder name that FolderSwitch later compares against; until this or
            // FolderSwitch has run, the name is null.
            CurrentFolderName = this.Explorer.CurrentFolder.Name;
            log.Info("folder=" + (CurrentFolderName != null ? CurrentFolderName : "null"));
        }

        public void AttachmentSelectionChange()
        {
            log.Info("invoked");
        }

        public void BeforeFolderSwitch(object newFolder, ref bool cancel)
        {
            // The pattern match guards against newFolder not being a Folder; such values are
            // logged at Debug level instead.
            if (newFolder is Folder folder)
            {
                log.Info(cancel.ToString() + ", current=" + (this.Explorer.CurrentFolder?.FolderPath ?? "null") + ", new=" + folder.FolderPath);
            }
            else
            {
                log.Debug(cancel.ToString() + " : Invalid Outlook object as Folder.");
            }
        }

        public void BeforeItemCopy(ref bool cancel)
        {
            log.Info(cancel.ToString() ?? "");
        }

        public void BeforeItemCut(ref bool cancel)
        {
            log.Info(cancel.ToString() ?? "");
        }

        public void BeforeItemPaste(ref object clipboardContent, MAPIFolder target, ref bool cancel)
        {
            // Logs the clipboard content's runtime type, the target folder name and the cancel
            // flag, which is left unchanged so the paste goes ahead.
            log.Info(clipboardContent.GetType().ToString() + ", " + target.Name + ", " + cancel.ToString());
        }

        public void BeforeMaximize(ref bool cancel)
        {
            log.Info("cancel=" + cancel.ToString());
        }

        public void BeforeMinimize(ref bool cancel)
        {
            log.Info("cancel=" + cancel.ToString());
        }

        public void BeforeMove(ref bool cancel)
        {
            log.Info("cancel=" + cancel.ToString());
        }

        public void BeforeSize(ref bool cancel)
        {
            log.Info("cancel=" + cancel.ToString());
        }

        public void BeforeViewSwitch(object newView, ref bool cancel)
        {
            if (newView is View view)
            {
#pragma warning disable CS1720, CA2208
                log.Info(newView.GetType().ToString() + ", cancel=" + cancel.ToString() + ")");

                // Reads the application-wide active explorer so the extra line is written only
                // when this wrapper's window is the one in front.
                Explorer activeExplorer = Globals.OutlookAddIn.OutlookApplication.ActiveExplorer();

                // For these interface types == compares references rather than contents.
                if (this.Explorer == activeExplorer)
                {
                    // CurrentView still names the view being left, since the switch has not
                    // happened yet, and view names the one being entered.
                    log.Info(string.Format("possibly leaving {0}, new View = {1}", this.Explorer.CurrentView.Name, view.Name));
                }
            }
            else
            {
                // Logs at Error level with a newly created InvalidOperationException that is
                // passed to the logger and not thrown.
                log.Error(cancel.ToString() + ") Invalid Outlook object as View", new InvalidOperationException());
            }
#pragma warning restore CS1720, CA2208
        }

        public void Deactivate()
        {
            // Logs the last folder name recorded by Activate or FolderSwitch, or an empty string
            // if none has been recorded.
            log.Info(this.CurrentFolderName ?? "");
        }

        public void FolderSwitch()
        {
            string previousFolderName = this.CurrentFolderName;
            string currentFolderName = this.Explorer.CurrentFolder.Name;

            // The comparison ignores case, so moving from "Inbox" to "inbox" returns early, with
            // no log line and CurrentFolderName unchanged.
            if (string.Equals(previousFolderName, currentFolderName, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            this.CurrentFolderName = currentFolderName;

            // For a move from "Inbox" to "Sent Items" this logs "old=Inbox, new=Sent Items)"; if
            // no folder was recorded before, old is "null".
            log.Info("old=" + (previousFolderName ?? "null") + ", new=" + (this.CurrentFolderName ?? "null") + ")");
        }

        public void InlineResponse(object item)
        {
            log.Info("invoke");
        }

        public void InlineResponseClose()
        {
            log.Info("invoke");
        }

        public void SelectionChange()
        {
            // The selection comes from the active explorer, which need not be the window this
            // wrapper holds.
            Selection selection = Globals.OutlookAddIn.OutlookApplication.ActiveExplorer().Selection;
            // A null selection counts as zero, so empty or multiple selections fall through and
            // nothing is logged.
            int count = selection != null ? selection.Count : 0;

            if (count == 1)
            {
                // Outlook collections are 1-based, so index 1 is the only selected item.
                object obj = selection[1];
                // Cases are tested from top to bottom and the first matching interface wins, with
                // "unknown" logged when none match.
                switch (obj)
                {
                    case AppointmentItem _:
                        log.Debug("AppointmentItem");
                        break;

                    case ContactItem _:
                        log.Debug("ContactItem");
                        break;

                    case DocumentItem _:
                        log.Debug("DocumentItem");
                        break;

                    case JournalItem _:
                        log.Debug("JournalItem");
                        break;

                    case MailItem _:
                        log.Debug("MailItem");
                        break;

                    case MeetingItem _:
                        log.Debug("MeetingItem");
                        break;

                    case NoteItem _:
                        log.Debug("NoteItem");
                        break;

                    case PostItem _:
                        log.Debug("PostItem");
                        break;

                    case RemoteItem _:
                        log.Debug("RemoteItem");
                        break;

                    case ReportItem _:
                        log.Debug("ReportItem");
                        break;

                    case SharingItem _:
                        log.Debug("SharingItem");
                        break;

                    case StorageItem _:
                        log.Debug("StorageItem");
                        break;

                    case TaskRequestAcceptItem _:
                        log.Debug("TaskRequestAcceptItem");
                        break;

                    case TaskRequestDeclineItem _:
                        log.Debug("TaskRequestDeclineItem");
                        break;

                    case TaskRequestItem _:
                        log.Debug("TaskRequestItem");
                        break;

                    case TaskRequestUpdateItem _:
                        log.Debug("TaskRequestUpdateItem");
                        break;

                    default:
                        log.Debug("unknown");
                        break;
                }
            }
        }

        public void ViewSwitch()
        {
            // A null current view is logged as "null" and stops here, before the type test.
            if (Explorer.CurrentView == null)
            {
                log.Info("null");
                return;
            }

            // A view that does not match View is logged as "unknown" rather than by name.
            if (Explorer.CurrentView is View view)
            {
                log.Info(view.Name ?? "");
            }
            else
            {
                log.Info("unknown");
            }
        }
    }
}
