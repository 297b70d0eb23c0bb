// Stand-in for Outlook's object model (Microsoft.Office.Interop.Outlook), which is not here: the types
// and members that the add-in and its host use, under Outlook's names. Items are plain data that a
// host fills; where Outlook acts on a call (Save, Display, Close, selecting, snoozing) this does the
// same, small, and raises the events Outlook raises. Members typed object in Outlook are dynamic here,
// as they are to the add-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlBodyFormat { olFormatUnspecified = 0, olFormatPlain = 1, olFormatHTML = 2, olFormatRichText = 3 }

    public enum OlMailRecipientType { olOriginator = 0, olTo = 1, olCC = 2, olBCC = 3 }

    public enum OlMeetingRecipientType { olOrganizer = 0, olRequired = 1, olOptional = 2, olResource = 3 }

    public enum OlResponseStatus
    {
        olResponseNone = 0, olResponseOrganized = 1, olResponseTentative = 2,
        olResponseAccepted = 3, olResponseDeclined = 4, olResponseNotResponded = 5
    }

    public enum OlObjectClass { olReminder = 100 }

    public enum OlInspectorClose { olSave = 0, olDiscard = 1, olPromptForSave = 2 }

    public delegate void ItemEvents_10_AfterWriteEventHandler();
    public delegate void ItemEvents_10_AttachmentAddEventHandler(Attachment Attachment);
    public delegate void ItemEvents_10_AttachmentReadEventHandler(Attachment Attachment);
    public delegate void ItemEvents_10_AttachmentRemoveEventHandler(Attachment Attachment);
    public delegate void ItemEvents_10_BeforeAttachmentAddEventHandler(Attachment Attachment, ref bool Cancel);
    public delegate void ItemEvents_10_BeforeAttachmentPreviewEventHandler(Attachment Attachment, ref bool Cancel);
    public delegate void ItemEvents_10_BeforeAttachmentReadEventHandler(Attachment Attachment, ref bool Cancel);
    public delegate void ItemEvents_10_BeforeAttachmentSaveEventHandler(Attachment Attachment, ref bool Cancel);
    public delegate void ItemEvents_10_BeforeAttachmentWriteToTempFileEventHandler(Attachment Attachment, ref bool Cancel);
    public delegate void ItemEvents_10_BeforeAutoSaveEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_BeforeCheckNamesEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_BeforeDeleteEventHandler(object Item, ref bool Cancel);
    public delegate void ItemEvents_10_BeforeReadEventHandler();
    public delegate void ItemEvents_10_CloseEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_CustomActionEventHandler(object Action, object Response, ref bool Cancel);
    public delegate void ItemEvents_10_CustomPropertyChangeEventHandler(string Name);
    public delegate void ItemEvents_10_ForwardEventHandler(object Forward, ref bool Cancel);
    public delegate void ItemEvents_10_OpenEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_PropertyChangeEventHandler(string Name);
    public delegate void ItemEvents_10_ReadEventHandler();
    public delegate void ItemEvents_10_ReadCompleteEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_ReplyEventHandler(object Response, ref bool Cancel);
    public delegate void ItemEvents_10_ReplyAllEventHandler(object Response, ref bool Cancel);
    public delegate void ItemEvents_10_SendEventHandler(ref bool Cancel);
    public delegate void ItemEvents_10_WriteEventHandler(ref bool Cancel);

    public interface ItemEvents_10_Event
    {
        event ItemEvents_10_AfterWriteEventHandler AfterWrite;
        event ItemEvents_10_AttachmentAddEventHandler AttachmentAdd;
        event ItemEvents_10_AttachmentReadEventHandler AttachmentRead;
        event ItemEvents_10_AttachmentRemoveEventHandler AttachmentRemove;
        event ItemEvents_10_BeforeAttachmentAddEventHandler BeforeAttachmentAdd;
        event ItemEvents_10_BeforeAttachmentPreviewEventHandler BeforeAttachmentPreview;
        event ItemEvents_10_BeforeAttachmentReadEventHandler BeforeAttachmentRead;
        event ItemEvents_10_BeforeAttachmentSaveEventHandler BeforeAttachmentSave;
        event ItemEvents_10_BeforeAttachmentWriteToTempFileEventHandler BeforeAttachmentWriteToTempFile;
        event ItemEvents_10_BeforeAutoSaveEventHandler BeforeAutoSave;
        event ItemEvents_10_BeforeCheckNamesEventHandler BeforeCheckNames;
        event ItemEvents_10_BeforeDeleteEventHandler BeforeDelete;
        event ItemEvents_10_BeforeReadEventHandler BeforeRead;
        event ItemEvents_10_CloseEventHandler Close;
        event ItemEvents_10_CustomActionEventHandler CustomAction;
        event ItemEvents_10_CustomPropertyChangeEventHandler CustomPropertyChange;
        event ItemEvents_10_ForwardEventHandler Forward;
        event ItemEvents_10_OpenEventHandler Open;
        event ItemEvents_10_PropertyChangeEventHandler PropertyChange;
        event ItemEvents_10_ReadEventHandler Read;
        event ItemEvents_10_ReadCompleteEventHandler ReadComplete;
        event ItemEvents_10_ReplyEventHandler Reply;
        event ItemEvents_10_ReplyAllEventHandler ReplyAll;
        event ItemEvents_10_SendEventHandler Send;
        event ItemEvents_10_WriteEventHandler Write;
    }

    /// <summary>What every item class shares here; Outlook's own item interfaces each repeat it.</summary>
    public abstract class OutlookItem : ItemEvents_10_Event
    {
        private ItemEvents_10_CloseEventHandler _close;
        private ItemEvents_10_SendEventHandler _send;

        protected OutlookItem(string messageClass)
        {
            MessageClass = messageClass;
        }

        public string MessageClass { get; set; }
        public string EntryID { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public dynamic Parent { get; set; }
        public PropertyAccessor PropertyAccessor { get; } = new PropertyAccessor();

        public event ItemEvents_10_AfterWriteEventHandler AfterWrite;
        public event ItemEvents_10_AttachmentAddEventHandler AttachmentAdd;
        public event ItemEvents_10_AttachmentReadEventHandler AttachmentRead;
        public event ItemEvents_10_AttachmentRemoveEventHandler AttachmentRemove;
        public event ItemEvents_10_BeforeAttachmentAddEventHandler BeforeAttachmentAdd;
        public event ItemEvents_10_BeforeAttachmentPreviewEventHandler BeforeAttachmentPreview;
        public event ItemEvents_10_BeforeAttachmentReadEventHandler BeforeAttachmentRead;
        public event ItemEvents_10_BeforeAttachmentSaveEventHandler BeforeAttachmentSave;
        public event ItemEvents_10_BeforeAttachmentWriteToTempFileEventHandler BeforeAttachmentWriteToTempFile;
        public event ItemEvents_10_BeforeAutoSaveEventHandler BeforeAutoSave;
        public event ItemEvents_10_BeforeCheckNamesEventHandler BeforeCheckNames;
        public event ItemEvents_10_BeforeDeleteEventHandler BeforeDelete;
        public event ItemEvents_10_BeforeReadEventHandler BeforeRead;
        public event ItemEvents_10_CustomActionEventHandler CustomAction;
        public event ItemEvents_10_CustomPropertyChangeEventHandler CustomPropertyChange;
        public event ItemEvents_10_ForwardEventHandler Forward;
        public event ItemEvents_10_OpenEventHandler Open;
        public event ItemEvents_10_PropertyChangeEventHandler PropertyChange;
        public event ItemEvents_10_ReadEventHandler Read;
        public event ItemEvents_10_ReadCompleteEventHandler ReadComplete;
        public event ItemEvents_10_ReplyEventHandler Reply;
        public event ItemEvents_10_ReplyAllEventHandler ReplyAll;
        public event ItemEvents_10_WriteEventHandler Write;

        // Outlook's items also have Close and Send methods, so these two events are reached through
        // ItemEvents_10_Event, as with Outlook.
        event ItemEvents_10_CloseEventHandler ItemEvents_10_Event.Close { add => _close += value; remove => _close -= value; }
        event ItemEvents_10_SendEventHandler ItemEvents_10_Event.Send { add => _send += value; remove => _send -= value; }

        /// <summary>Stores the item: it gets an EntryID when it has none, then Write and AfterWrite are raised.</summary>
        public void Save()
        {
            bool cancel = false;
            Write?.Invoke(ref cancel);
            if (cancel) return;
            // In this stub the EntryID is a new GUID written as 32 upper-case hex digits; in
            // Outlook the store assigns the EntryID.
            if (string.IsNullOrEmpty(EntryID)) EntryID = Guid.NewGuid().ToString("N").ToUpperInvariant();
            AfterWrite?.Invoke();
        }

        internal bool RaiseOpen()
        {
            bool cancel = false;
            Open?.Invoke(ref cancel);
            return !cancel;
        }

        internal bool RaiseClose()
        {
            bool cancel = false;
            _close?.Invoke(ref cancel);
            return !cancel;
        }
    }

    public class MailItem : OutlookItem
    {
        public MailItem() : base("IPM.Note") { }
        public string HTMLBody { get; set; }
        public object RTFBody { get; set; }
        public OlBodyFormat BodyFormat { get; set; }
        public DateTime ReceivedTime { get; set; }
        public Recipients Recipients { get; } = new Recipients();
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        public string SenderEmailType { get; set; }
        public AddressEntry Sender { get; set; }
    }

    public class AppointmentItem : OutlookItem
    {
        public AppointmentItem() : base("IPM.Appointment") { }
        public string Location { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        /// <summary>
        /// Read-only here, and computed with ToUniversalTime, which treats a Start of unspecified
        /// Kind as local time; Outlook's StartUTC and EndUTC can also be set.
        /// </summary>
        public DateTime StartUTC => Start.ToUniversalTime();
        public DateTime EndUTC => End.ToUniversalTime();
        public bool AllDayEvent { get; set; }
        public Recipients Recipients { get; } = new Recipients();
        /// <summary>The organizer's address entry, which GetOrganizer returns.</summary>
        public AddressEntry OrganizerEntry { get; set; }
        public AddressEntry GetOrganizer() => OrganizerEntry;
    }

    public class ContactItem : OutlookItem { public ContactItem() : base("IPM.Contact") { } }
    public class MeetingItem : OutlookItem { public MeetingItem() : base("IPM.Schedule.Meeting.Request") { } }
    public class TaskItem : OutlookItem { public TaskItem() : base("IPM.Task") { } }
    public class JournalItem : OutlookItem { public JournalItem() : base("IPM.Activity") { } }
    public class PostItem : OutlookItem { public PostItem() : base("IPM.Post") { } }
    public class DocumentItem : OutlookItem { public DocumentItem() : base("IPM.Document") { } }
    public class NoteItem : OutlookItem { public NoteItem() : base("IPM.StickyNote") { } }
    public class RemoteItem : OutlookItem { public RemoteItem() : base("IPM.Remote") { } }
    public class ReportItem : OutlookItem { public ReportItem() : base("REPORT.IPM.Note") { } }
    public class SharingItem : OutlookItem { public SharingItem() : base("IPM.Sharing") { } }
    public class StorageItem : OutlookItem { public StorageItem() : base("IPM.Storage") { } }
    public class TaskRequestItem : OutlookItem { public TaskRequestItem() : base("IPM.TaskRequest") { } }
    public class TaskRequestAcceptItem : OutlookItem { public TaskRequestAcceptItem() : base("IPM.TaskRequest.Accept") { } }
    public class TaskRequestDeclineItem : OutlookItem { public TaskRequestDeclineItem() : base("IPM.TaskRequest.Decline") { } }
    public class TaskRequestUpdateItem : OutlookItem { public TaskRequestUpdateItem() : base("IPM.TaskRequest.Update") { } }

    public class Attachment
    {
        public string DisplayName { get; set; }
    }

    /// <summary>Keeps the properties set on an item or entry; reading one it does not hold fails, as in Outlook.</summary>
    public class PropertyAccessor
    {
        private readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        public dynamic GetProperty(string SchemaName)
        {
            if (!_properties.TryGetValue(SchemaName, out object value))
                throw new COMException($"The property \"{SchemaName}\" is unknown or cannot be found.");
            return value;
        }

        public void SetProperty(string SchemaName, object Value)
        {
            _properties[SchemaName] = Value;
        }
    }

    /// <summary>Outlook's collections: enumerable, Count, and indexed from 1.</summary>
    public class OutlookCollection<T> : IEnumerable
    {
        protected readonly List<T> List = new List<T>();

        public int Count => List.Count;

        /// <summary>
        /// A non-numeric string index throws FormatException in this stub, whereas Outlook's
        /// Recipients also accept a name as the index.
        /// </summary>
        public T this[object Index] => List[Convert.ToInt32(Index) - 1];

        public IEnumerator GetEnumerator() => List.GetEnumerator();
    }

    public class Recipients : OutlookCollection<Recipient>
    {
        public Recipient Add(string Name)
        {
            var recipient = new Recipient { Name = Name };
            List.Add(recipient);
            return recipient;
        }
    }

    public class Recipient
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public bool Resolved { get; set; }
        public int Type { get; set; }
        public OlResponseStatus MeetingResponseStatus { get; set; }
        public AddressEntry AddressEntry { get; set; }
        public PropertyAccessor PropertyAccessor { get; } = new PropertyAccessor();
    }

    public class AddressEntry
    {
        public string Name { get; set; }
        public string Address { get; set; }
        /// <summary>"SMTP", or "EX" for an Exchange entry.</summary>
        public string Type { get; set; }
        public PropertyAccessor PropertyAccessor { get; } = new PropertyAccessor();
        /// <summary>The Exchange user behind an "EX" entry, which GetExchangeUser returns.</summary>
        public ExchangeUser ExchangeUser { get; set; }
        public ExchangeUser GetExchangeUser() => ExchangeUser;
    }

    public class ExchangeUser
    {
        public string PrimarySmtpAddress { get; set; }
    }

    public class Store
    {
        public string StoreID { get; set; }
    }

    public class MAPIFolder
    {
        public string Name { get; set; }
        public string FolderPath { get; set; }
        public Store Store { get; set; }
    }

    public class Folder : MAPIFolder
    {
    }

    public class View
    {
        public string Name { get; set; }
    }

    public class Account
    {
        public string SmtpAddress { get; set; }
        public Store DeliveryStore { get; set; }
    }

    public class Accounts : OutlookCollection<Account>
    {
        public void Add(Account account) => List.Add(account);
    }

    public class Selection : OutlookCollection<object>
    {
        internal void Add(object item) => List.Add(item);
        internal void Clear() => List.Clear();
    }

    public class NameSpace
    {
        public Recipient CurrentUser { get; set; }
        public Accounts Accounts { get; } = new Accounts();
    }

    public delegate void ExplorerEvents_10_ActivateEventHandler();
    public delegate void ExplorerEvents_10_AttachmentSelectionChangeEventHandler();
    public delegate void ExplorerEvents_10_BeforeFolderSwitchEventHandler(object NewFolder, ref bool Cancel);
    public delegate void ExplorerEvents_10_BeforeItemCopyEventHandler(ref bool Cancel);
    public delegate void ExplorerEvents_10_BeforeItemCutEventHandler(ref bool Cancel);
    public delegate void ExplorerEvents_10_BeforeItemPasteEventHandler(ref object ClipboardContent, MAPIFolder Target, ref bool Cancel);
    public delegate void ExplorerEvents_10_BeforeMaximizeEventHandler(ref bool Cancel);
    public delegate void ExplorerEvents_10_BeforeMinimizeEventHandler(ref bool Cancel);
    public delegate void ExplorerEvents_10_BeforeMoveEventHandler(ref bool Cancel);
    public delegate void ExplorerEvents_10_BeforeSizeEventHandler(ref bool Cancel);
    public delegate void ExplorerEvents_10_BeforeViewSwitchEventHandler(object NewView, ref bool Cancel);
    public delegate void ExplorerEvents_10_CloseEventHandler();
    public delegate void ExplorerEvents_10_DeactivateEventHandler();
    public delegate void ExplorerEvents_10_FolderSwitchEventHandler();
    public delegate void ExplorerEvents_10_InlineResponseEventHandler(object Item);
    public delegate void ExplorerEvents_10_InlineResponseCloseEventHandler();
    public delegate void ExplorerEvents_10_SelectionChangeEventHandler();
    public delegate void ExplorerEvents_10_ViewSwitchEventHandler();

    public interface ExplorerEvents_10_Event
    {
        event ExplorerEvents_10_ActivateEventHandler Activate;
        event ExplorerEvents_10_AttachmentSelectionChangeEventHandler AttachmentSelectionChange;
        event ExplorerEvents_10_BeforeFolderSwitchEventHandler BeforeFolderSwitch;
        event ExplorerEvents_10_BeforeItemCopyEventHandler BeforeItemCopy;
        event ExplorerEvents_10_BeforeItemCutEventHandler BeforeItemCut;
        event ExplorerEvents_10_BeforeItemPasteEventHandler BeforeItemPaste;
        event ExplorerEvents_10_BeforeMaximizeEventHandler BeforeMaximize;
        event ExplorerEvents_10_BeforeMinimizeEventHandler BeforeMinimize;
        event ExplorerEvents_10_BeforeMoveEventHandler BeforeMove;
        event ExplorerEvents_10_BeforeSizeEventHandler BeforeSize;
        event ExplorerEvents_10_BeforeViewSwitchEventHandler BeforeViewSwitch;
        event ExplorerEvents_10_CloseEventHandler Close;
        event ExplorerEvents_10_DeactivateEventHandler Deactivate;
        event ExplorerEvents_10_FolderSwitchEventHandler FolderSwitch;
        event ExplorerEvents_10_InlineResponseEventHandler InlineResponse;
        event ExplorerEvents_10_InlineResponseCloseEventHandler InlineResponseClose;
        event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
        event ExplorerEvents_10_ViewSwitchEventHandler ViewSwitch;
    }

    /// <summary>A main Outlook window: its folder, view and selection.</summary>
    public class Explorer : ExplorerEvents_10_Event
    {
        private readonly Application _application;
        private MAPIFolder _currentFolder;
        private object _currentView = new View { Name = "Compact" };
        private ExplorerEvents_10_ActivateEventHandler _activate;
        private ExplorerEvents_10_CloseEventHandler _close;

        internal Explorer(Application application, MAPIFolder folder)
        {
            _application = application;
            _currentFolder = folder;
        }

        public Selection Selection { get; } = new Selection();

        public event ExplorerEvents_10_AttachmentSelectionChangeEventHandler AttachmentSelectionChange;
        public event ExplorerEvents_10_BeforeFolderSwitchEventHandler BeforeFolderSwitch;
        public event ExplorerEvents_10_BeforeItemCopyEventHandler BeforeItemCopy;
        public event ExplorerEvents_10_BeforeItemCutEventHandler BeforeItemCut;
        public event ExplorerEvents_10_BeforeItemPasteEventHandler BeforeItemPaste;
        public event ExplorerEvents_10_BeforeMaximizeEventHandler BeforeMaximize;
        public event ExplorerEvents_10_BeforeMinimizeEventHandler BeforeMinimize;
        public event ExplorerEvents_10_BeforeMoveEventHandler BeforeMove;
        public event ExplorerEvents_10_BeforeSizeEventHandler BeforeSize;
        public event ExplorerEvents_10_BeforeViewSwitchEventHandler BeforeViewSwitch;
        public event ExplorerEvents_10_DeactivateEventHandler Deactivate;
        public event ExplorerEvents_10_FolderSwitchEventHandler FolderSwitch;
        public event ExplorerEvents_10_InlineResponseEventHandler InlineResponse;
        public event ExplorerEvents_10_InlineResponseCloseEventHandler InlineResponseClose;
        public event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
        public event ExplorerEvents_10_ViewSwitchEventHandler ViewSwitch;

        // Activate and Close are also methods, so these events are reached through the interface.
        event ExplorerEvents_10_ActivateEventHandler ExplorerEvents_10_Event.Activate { add => _activate += value; remove => _activate -= value; }
        event ExplorerEvents_10_CloseEventHandler ExplorerEvents_10_Event.Close { add => _close += value; remove => _close -= value; }

        public MAPIFolder CurrentFolder
        {
            get => _currentFolder;
            set
            {
                bool cancel = false;
                BeforeFolderSwitch?.Invoke(value, ref cancel);
                if (cancel) return;
                _currentFolder = value;
                FolderSwitch?.Invoke();
            }
        }

        public dynamic CurrentView
        {
            get => _currentView;
            set
            {
                bool cancel = false;
                BeforeViewSwitch?.Invoke(value, ref cancel);
                if (cancel) return;
                _currentView = value;
                ViewSwitch?.Invoke();
            }
        }

        public void Activate()
        {
            _application.ActiveExplorerWindow?.Deactivate?.Invoke();
            _application.ActiveExplorerWindow = this;
            _activate?.Invoke();
        }

        public void AddToSelection(object Item)
        {
            Selection.Add(Item);
            SelectionChange?.Invoke();
        }

        public void ClearSelection()
        {
            Selection.Clear();
            SelectionChange?.Invoke();
        }

        public void Close()
        {
            _close?.Invoke();
            // Close leaves ActiveExplorerWindow on this explorer, so in this stub ActiveExplorer
            // can still return it after Close; Outlook does not return a closed window.
            _application.Explorers.Remove(this);
        }
    }

    public delegate void ExplorersEvents_NewExplorerEventHandler(Explorer Explorer);

    public class Explorers : OutlookCollection<Explorer>
    {
        private readonly Application _application;

        internal Explorers(Application application)
        {
            _application = application;
        }

        public event ExplorersEvents_NewExplorerEventHandler NewExplorer;

        /// <summary>
        /// DisplayMode is ignored in this stub, while Outlook opens the new window in the mode it
        /// names.
        /// </summary>
        public Explorer Add(object Folder, object DisplayMode)
        {
            var explorer = new Explorer(_application, (MAPIFolder)Folder);
            List.Add(explorer);
            NewExplorer?.Invoke(explorer);
            return explorer;
        }

        internal void Remove(Explorer explorer) => List.Remove(explorer);
    }

    public delegate void InspectorEvents_10_ActivateEventHandler();
    public delegate void InspectorEvents_10_AttachmentSelectionChangeEventHandler();
    public delegate void InspectorEvents_10_BeforeMaximizeEventHandler(ref bool Cancel);
    public delegate void InspectorEvents_10_BeforeMinimizeEventHandler(ref bool Cancel);
    public delegate void InspectorEvents_10_BeforeMoveEventHandler(ref bool Cancel);
    public delegate void InspectorEvents_10_BeforeSizeEventHandler(ref bool Cancel);
    public delegate void InspectorEvents_10_CloseEventHandler();
    public delegate void InspectorEvents_10_DeactivateEventHandler();
    public delegate void InspectorEvents_10_PageChangeEventHandler(ref string ActivePageName);

    public interface InspectorEvents_10_Event
    {
        event InspectorEvents_10_ActivateEventHandler Activate;
        event InspectorEvents_10_AttachmentSelectionChangeEventHandler AttachmentSelectionChange;
        event InspectorEvents_10_BeforeMaximizeEventHandler BeforeMaximize;
        event InspectorEvents_10_BeforeMinimizeEventHandler BeforeMinimize;
        event InspectorEvents_10_BeforeMoveEventHandler BeforeMove;
        event InspectorEvents_10_BeforeSizeEventHandler BeforeSize;
        event InspectorEvents_10_CloseEventHandler Close;
        event InspectorEvents_10_DeactivateEventHandler Deactivate;
        event InspectorEvents_10_PageChangeEventHandler PageChange;
    }

    /// <summary>A window that shows one item.</summary>
    public class Inspector : InspectorEvents_10_Event
    {
        private readonly Application _application;
        private InspectorEvents_10_ActivateEventHandler _activate;
        private InspectorEvents_10_CloseEventHandler _close;

        internal Inspector(Application application, object item)
        {
            _application = application;
            CurrentItem = item;
        }

        public dynamic CurrentItem { get; }

        public event InspectorEvents_10_AttachmentSelectionChangeEventHandler AttachmentSelectionChange;
        public event InspectorEvents_10_BeforeMaximizeEventHandler BeforeMaximize;
        public event InspectorEvents_10_BeforeMinimizeEventHandler BeforeMinimize;
        public event InspectorEvents_10_BeforeMoveEventHandler BeforeMove;
        public event InspectorEvents_10_BeforeSizeEventHandler BeforeSize;
        public event InspectorEvents_10_DeactivateEventHandler Deactivate;
        public event InspectorEvents_10_PageChangeEventHandler PageChange;

        // Activate and Close are also methods, so these events are reached through the interface.
        event InspectorEvents_10_ActivateEventHandler InspectorEvents_10_Event.Activate { add => _activate += value; remove => _activate -= value; }
        event InspectorEvents_10_CloseEventHandler InspectorEvents_10_Event.Close { add => _close += value; remove => _close -= value; }

        /// <summary>Shows the window: the item's Open is raised, then the window is activated.</summary>
        public void Display()
        {
            if ((CurrentItem as OutlookItem)?.RaiseOpen() == false) return;
            Activate();
        }

        public void Activate()
        {
            _activate?.Invoke();
        }

        /// <summary>Closes the window, saving first when asked: the item's Close, then the window's Close.</summary>
        public void Close(OlInspectorClose SaveMode)
        {
            var item = CurrentItem as OutlookItem;
            // olDiscard and olPromptForSave both close without saving in this stub, with no
            // prompt, and changes set on the item stay on it; for olPromptForSave Outlook asks the
            // user whether to save.
            if (SaveMode == OlInspectorClose.olSave) item?.Save();
            if (item?.RaiseClose() == false) return;
            Deactivate?.Invoke();
            _close?.Invoke();
            _application.Inspectors.Remove(this);
        }
    }

    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);

    public class Inspectors : OutlookCollection<Inspector>
    {
        private readonly Application _application;

        internal Inspectors(Application application)
        {
            _application = application;
        }

        public event InspectorsEvents_NewInspectorEventHandler NewInspector;

        public Inspector Add(object Item)
        {
            var inspector = new Inspector(_application, Item);
            List.Add(inspector);
            NewInspector?.Invoke(inspector);
            return inspector;
        }

        internal void Remove(Inspector inspector) => List.Remove(inspector);
    }

    public delegate void ReminderCollectionEvents_BeforeReminderShowEventHandler(ref bool Cancel);
    public delegate void ReminderCollectionEvents_ReminderAddEventHandler(Reminder ReminderObject);
    public delegate void ReminderCollectionEvents_ReminderChangeEventHandler(Reminder ReminderObject);
    public delegate void ReminderCollectionEvents_ReminderFireEventHandler(Reminder ReminderObject);
    public delegate void ReminderCollectionEvents_ReminderRemoveEventHandler();
    public delegate void ReminderCollectionEvents_SnoozeEventHandler(Reminder ReminderObject);

    public interface ReminderCollectionEvents_Event
    {
        event ReminderCollectionEvents_BeforeReminderShowEventHandler BeforeReminderShow;
        event ReminderCollectionEvents_ReminderAddEventHandler ReminderAdd;
        event ReminderCollectionEvents_ReminderChangeEventHandler ReminderChange;
        event ReminderCollectionEvents_ReminderFireEventHandler ReminderFire;
        event ReminderCollectionEvents_ReminderRemoveEventHandler ReminderRemove;
        event ReminderCollectionEvents_SnoozeEventHandler Snooze;
    }

    public class Reminder
    {
        internal Reminders Parent;

        public string Caption { get; set; }
        public bool IsVisible { get; set; }
        public DateTime OriginalReminderDate { get; set; }
        public DateTime NextReminderDate { get; set; }
        public OlObjectClass Class => OlObjectClass.olReminder;
        public dynamic Item { get; set; }

        /// <summary>Puts the reminder off by SnoozeTime minutes (5 when missing).</summary>
        public void Snooze(object SnoozeTime)
        {
            NextReminderDate = NextReminderDate.AddMinutes(SnoozeTime == null ? 5 : Convert.ToDouble(SnoozeTime));
            IsVisible = false;
            Parent?.RaiseSnooze(this);
        }

        public void Dismiss()
        {
            IsVisible = false;
            Parent?.Remove(this);
        }
    }

    public class Reminders : OutlookCollection<Reminder>, ReminderCollectionEvents_Event
    {
        public event ReminderCollectionEvents_BeforeReminderShowEventHandler BeforeReminderShow;
        public event ReminderCollectionEvents_ReminderAddEventHandler ReminderAdd;
        public event ReminderCollectionEvents_ReminderChangeEventHandler ReminderChange;
        public event ReminderCollectionEvents_ReminderFireEventHandler ReminderFire;
        public event ReminderCollectionEvents_ReminderRemoveEventHandler ReminderRemove;
        public event ReminderCollectionEvents_SnoozeEventHandler Snooze;

        /// <summary>What Outlook does when an item gets a reminder.</summary>
        public void Add(Reminder reminder)
        {
            reminder.Parent = this;
            List.Add(reminder);
            ReminderAdd?.Invoke(reminder);
        }

        /// <summary>What Outlook does when a reminder's time comes: the dialog is about to show, and the reminder fires.</summary>
        public void Fire(Reminder reminder)
        {
            bool cancel = false;
            // Cancel is read by no one in this stub, so the reminder fires even when a handler
            // sets it; in Outlook, setting Cancel keeps the reminder dialog from showing.
            BeforeReminderShow?.Invoke(ref cancel);
            reminder.IsVisible = true;
            ReminderChange?.Invoke(reminder);
            ReminderFire?.Invoke(reminder);
        }

        internal void RaiseSnooze(Reminder reminder)
        {
            ReminderChange?.Invoke(reminder);
            Snooze?.Invoke(reminder);
        }

        internal void Remove(Reminder reminder)
        {
            List.Remove(reminder);
            ReminderRemove?.Invoke();
        }
    }

    /// <summary>Outlook itself; the host fills its session and opens its windows.</summary>
    public class Application
    {
        internal Explorer ActiveExplorerWindow;

        public Application()
        {
            Explorers = new Explorers(this);
            Inspectors = new Inspectors(this);
        }

        public NameSpace Session { get; } = new NameSpace();
        public Explorers Explorers { get; }
        public Inspectors Inspectors { get; }
        public Reminders Reminders { get; } = new Reminders();

        public Explorer ActiveExplorer() => ActiveExplorerWindow ?? (Explorers.Count > 0 ? Explorers[1] : null);
    }
}
