// Stand-in for the Outlook 2007 primary interop assembly (Microsoft.Office.Interop.Outlook).
// Only the members the add-in uses are declared, in the shape of the real interop types:
// interface _X holds the members, coclass interface X : _X, XEvents_Event adds the events.
// The working objects behind these interfaces are in the OfficeStandIn namespace.
using System;
using System.Collections;

namespace Microsoft.Office.Interop.Outlook
{
    /// <summary>Default folders of a store.</summary>
    public enum OlDefaultFolders
    {
        /// <summary>The contacts folder.</summary>
        olFolderContacts = 10
    }

    /// <summary>Item kinds that CreateItem makes.</summary>
    public enum OlItemType
    {
        /// <summary>A mail.</summary>
        olMailItem = 0,
        /// <summary>A contact.</summary>
        olContactItem = 2
    }

    /// <summary>Recipient line of a mail.</summary>
    public enum OlMailRecipientType
    {
        /// <summary>To line.</summary>
        olTo = 1,
        /// <summary>Cc line.</summary>
        olCC = 2,
        /// <summary>Bcc line.</summary>
        olBCC = 3
    }

    /// <summary>What a recipient stands for.</summary>
    public enum OlDisplayType
    {
        /// <summary>A single user.</summary>
        olUser = 0,
        /// <summary>A distribution list.</summary>
        olDistList = 1
    }

    /// <summary>Kind of an address entry.</summary>
    public enum OlAddressEntryUserType
    {
        /// <summary>An Exchange user.</summary>
        olExchangeUserAddressEntry = 0,
        /// <summary>An Exchange distribution list.</summary>
        olExchangeDistributionListAddressEntry = 1,
        /// <summary>An Outlook distribution list.</summary>
        olOutlookDistributionListAddressEntry = 11,
        /// <summary>A plain SMTP address.</summary>
        olSmtpAddressEntry = 30
    }

    /// <summary>How an item window is closed.</summary>
    public enum OlInspectorClose
    {
        /// <summary>Changes are discarded.</summary>
        olDiscard = 1
    }

    /// <summary>The Outlook application.</summary>
    public interface _Application
    {
        /// <summary>Version string, e.g. "12.0.6423.1000".</summary>
        string Version { get; }
        /// <summary>The MAPI session.</summary>
        NameSpace Session { get; }
        /// <summary>The explorer windows.</summary>
        Explorers Explorers { get; }
        /// <summary>The inspector windows.</summary>
        Inspectors Inspectors { get; }
        /// <summary>Returns the session for the given type ("MAPI").</summary>
        NameSpace GetNamespace(string Type);
        /// <summary>Creates a new, unsaved item.</summary>
        object CreateItem(OlItemType ItemType);
        /// <summary>The explorer window that is active, or null.</summary>
        Explorer ActiveExplorer();
    }

    /// <summary>Coclass interface of the application.</summary>
    public interface Application : _Application
    {
    }

    /// <summary>The MAPI session.</summary>
    public interface _NameSpace
    {
        /// <summary>The application.</summary>
        Application Application { get; }
        /// <summary>Returns a default folder of the store.</summary>
        MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);
        /// <summary>Returns the item with that entry id.</summary>
        object GetItemFromID(string EntryIDItem, object EntryIDStore);
        /// <summary>Creates an unresolved recipient.</summary>
        Recipient CreateRecipient(string RecipientName);
    }

    /// <summary>Coclass interface of the session.</summary>
    public interface NameSpace : _NameSpace
    {
    }

    /// <summary>A folder.</summary>
    public interface MAPIFolder
    {
        /// <summary>The items of the folder.</summary>
        Items Items { get; }
        /// <summary>Entry id of the folder's store.</summary>
        string StoreID { get; }
    }

    /// <summary>Handler of BeforeItemMove.</summary>
    public delegate void MAPIFolderEvents_12_BeforeItemMoveEventHandler(object Item, MAPIFolder MoveTo, ref bool Cancel);

    /// <summary>Events of a folder.</summary>
    public interface MAPIFolderEvents_12_Event
    {
        /// <summary>Raised before an item is moved out of the folder or deleted.</summary>
        event MAPIFolderEvents_12_BeforeItemMoveEventHandler BeforeItemMove;
    }

    /// <summary>Coclass interface of a folder.</summary>
    public interface Folder : MAPIFolder, MAPIFolderEvents_12_Event
    {
    }

    /// <summary>The items of a folder.</summary>
    public interface _Items
    {
        /// <summary>Number of items.</summary>
        int Count { get; }
        /// <summary>The item at a 1-based index.</summary>
        object this[object Index] { get; }
    }

    /// <summary>Handler of ItemAdd.</summary>
    public delegate void ItemsEvents_ItemAddEventHandler(object Item);

    /// <summary>Handler of ItemChange.</summary>
    public delegate void ItemsEvents_ItemChangeEventHandler(object Item);

    /// <summary>Events of a folder's items.</summary>
    public interface ItemsEvents_Event
    {
        /// <summary>Raised when an item is added.</summary>
        event ItemsEvents_ItemAddEventHandler ItemAdd;
        /// <summary>Raised when an item is changed.</summary>
        event ItemsEvents_ItemChangeEventHandler ItemChange;
    }

    /// <summary>Coclass interface of a folder's items.</summary>
    public interface Items : _Items, ItemsEvents_Event
    {
    }

    /// <summary>Handler of an item's Open.</summary>
    public delegate void ItemEvents_10_OpenEventHandler(ref bool Cancel);

    /// <summary>Handler of an item's Close.</summary>
    public delegate void ItemEvents_10_CloseEventHandler(ref bool Cancel);

    /// <summary>Events of an item.</summary>
    public interface ItemEvents_10_Event
    {
        /// <summary>Raised when the item is opened in a window.</summary>
        event ItemEvents_10_OpenEventHandler Open;
        /// <summary>Raised when the item's window closes.</summary>
        event ItemEvents_10_CloseEventHandler Close;
    }

    /// <summary>A contact.</summary>
    public interface _ContactItem
    {
        /// <summary>The application.</summary>
        Application Application { get; }
        /// <summary>Entry id; empty until saved.</summary>
        string EntryID { get; }
        /// <summary>When the item was created.</summary>
        DateTime CreationTime { get; }
        /// <summary>Name to file the contact under.</summary>
        string FileAs { get; }
        /// <summary>Full name.</summary>
        string FullName { get; }
        /// <summary>First e-mail address.</summary>
        string Email1Address { get; }
        /// <summary>Type of the first e-mail address.</summary>
        string Email1AddressType { get; }
        /// <summary>Second e-mail address.</summary>
        string Email2Address { get; }
        /// <summary>Type of the second e-mail address.</summary>
        string Email2AddressType { get; }
        /// <summary>Third e-mail address.</summary>
        string Email3Address { get; }
        /// <summary>Type of the third e-mail address.</summary>
        string Email3AddressType { get; }
        /// <summary>Assistant's number.</summary>
        string AssistantTelephoneNumber { get; }
        /// <summary>Business number.</summary>
        string BusinessTelephoneNumber { get; set; }
        /// <summary>Second business number.</summary>
        string Business2TelephoneNumber { get; }
        /// <summary>Callback number.</summary>
        string CallbackTelephoneNumber { get; }
        /// <summary>Car number.</summary>
        string CarTelephoneNumber { get; }
        /// <summary>Company main number.</summary>
        string CompanyMainTelephoneNumber { get; }
        /// <summary>Home number.</summary>
        string HomeTelephoneNumber { get; }
        /// <summary>Second home number.</summary>
        string Home2TelephoneNumber { get; }
        /// <summary>ISDN number.</summary>
        string ISDNNumber { get; }
        /// <summary>Mobile number.</summary>
        string MobileTelephoneNumber { get; }
        /// <summary>Other number.</summary>
        string OtherTelephoneNumber { get; }
        /// <summary>Primary number.</summary>
        string PrimaryTelephoneNumber { get; }
        /// <summary>Opens the contact in a window.</summary>
        void Display(object Modal);
        /// <summary>Closes the contact's window.</summary>
        void Close(OlInspectorClose SaveMode);
    }

    /// <summary>Coclass interface of a contact.</summary>
    public interface ContactItem : _ContactItem, ItemEvents_10_Event
    {
    }

    /// <summary>A mail.</summary>
    public interface _MailItem
    {
        /// <summary>The application.</summary>
        Application Application { get; }
        /// <summary>True once the mail was sent or received.</summary>
        bool Sent { get; }
        /// <summary>Sender's display name.</summary>
        string SenderName { get; }
        /// <summary>Sender's address.</summary>
        string SenderEmailAddress { get; }
        /// <summary>Type of the sender's address ("SMTP", "EX").</summary>
        string SenderEmailType { get; }
        /// <summary>The recipients.</summary>
        Recipients Recipients { get; }
        /// <summary>The attachments.</summary>
        Attachments Attachments { get; }
        /// <summary>Reads MAPI properties.</summary>
        PropertyAccessor PropertyAccessor { get; }
        /// <summary>Opens the mail in a window.</summary>
        void Display(object Modal);
    }

    /// <summary>Coclass interface of a mail.</summary>
    public interface MailItem : _MailItem, ItemEvents_10_Event
    {
    }

    /// <summary>A distribution list.</summary>
    public interface _DistListItem
    {
        /// <summary>Number of members.</summary>
        int MemberCount { get; }
        /// <summary>The member at a 1-based index.</summary>
        Recipient GetMember(int Index);
    }

    /// <summary>Coclass interface of a distribution list.</summary>
    public interface DistListItem : _DistListItem, ItemEvents_10_Event
    {
    }

    /// <summary>The recipients of a mail.</summary>
    public interface Recipients : IEnumerable
    {
        /// <summary>Number of recipients.</summary>
        int Count { get; }
        /// <summary>Adds a recipient by name or address.</summary>
        Recipient Add(string Name);
        /// <summary>Removes the recipient at a 1-based index.</summary>
        void Remove(int Index);
        /// <summary>Resolves every recipient; true if all resolved.</summary>
        bool ResolveAll();
    }

    /// <summary>A recipient.</summary>
    public interface Recipient
    {
        /// <summary>The application.</summary>
        Application Application { get; }
        /// <summary>The address entry behind the recipient.</summary>
        AddressEntry AddressEntry { get; }
        /// <summary>User or distribution list.</summary>
        OlDisplayType DisplayType { get; }
        /// <summary>Recipient line (OlMailRecipientType value).</summary>
        int Type { get; set; }
        /// <summary>Resolves the recipient; true if it resolved.</summary>
        bool Resolve();
    }

    /// <summary>An address book entry.</summary>
    public interface AddressEntry
    {
        /// <summary>The application.</summary>
        Application Application { get; }
        /// <summary>Display name.</summary>
        string Name { get; }
        /// <summary>Address.</summary>
        string Address { get; }
        /// <summary>Address type ("SMTP", "EX").</summary>
        string Type { get; }
        /// <summary>Members of a list entry.</summary>
        AddressEntries Members { get; }
        /// <summary>Kind of the entry.</summary>
        OlAddressEntryUserType AddressEntryUserType { get; }
    }

    /// <summary>A list of address entries.</summary>
    public interface AddressEntries : IEnumerable
    {
    }

    /// <summary>The attachments of a mail.</summary>
    public interface Attachments : IEnumerable
    {
    }

    /// <summary>An attachment.</summary>
    public interface Attachment
    {
        /// <summary>File name of the attachment.</summary>
        string FileName { get; }
        /// <summary>Saves the attachment to a file.</summary>
        void SaveAsFile(string Path);
    }

    /// <summary>Reads MAPI properties of an item.</summary>
    public interface PropertyAccessor
    {
        /// <summary>Returns the property named by its schema name.</summary>
        object GetProperty(string SchemaName);
    }

    /// <summary>The items selected in an explorer.</summary>
    public interface Selection
    {
        /// <summary>Number of selected items.</summary>
        int Count { get; }
        /// <summary>The selected item at a 1-based index.</summary>
        object this[object Index] { get; }
    }

    /// <summary>A main window showing a folder.</summary>
    public interface _Explorer
    {
        /// <summary>The window's command bars.</summary>
        Microsoft.Office.Core.CommandBars CommandBars { get; }
        /// <summary>The selected items.</summary>
        Selection Selection { get; }
        /// <summary>Window height.</summary>
        int Height { get; }
        /// <summary>Window width.</summary>
        int Width { get; }
        /// <summary>Activates the window.</summary>
        void Activate();
        /// <summary>Closes the window.</summary>
        void Close();
    }

    /// <summary>Handler of an explorer's Activate.</summary>
    public delegate void ExplorerEvents_10_ActivateEventHandler();

    /// <summary>Handler of an explorer's Deactivate.</summary>
    public delegate void ExplorerEvents_10_DeactivateEventHandler();

    /// <summary>Handler of an explorer's Close.</summary>
    public delegate void ExplorerEvents_10_CloseEventHandler();

    /// <summary>Handler of an explorer's SelectionChange.</summary>
    public delegate void ExplorerEvents_10_SelectionChangeEventHandler();

    /// <summary>Events of an explorer.</summary>
    public interface ExplorerEvents_10_Event
    {
        /// <summary>Raised when the window becomes active.</summary>
        event ExplorerEvents_10_ActivateEventHandler Activate;
        /// <summary>Raised when the window stops being active.</summary>
        event ExplorerEvents_10_DeactivateEventHandler Deactivate;
        /// <summary>Raised when the window closes.</summary>
        event ExplorerEvents_10_CloseEventHandler Close;
        /// <summary>Raised when the selection changes.</summary>
        event ExplorerEvents_10_SelectionChangeEventHandler SelectionChange;
    }

    /// <summary>Coclass interface of an explorer.</summary>
    public interface Explorer : _Explorer, ExplorerEvents_10_Event
    {
    }

    /// <summary>The explorer windows.</summary>
    public interface _Explorers : IEnumerable
    {
    }

    /// <summary>Handler of NewExplorer.</summary>
    public delegate void ExplorersEvents_NewExplorerEventHandler(Explorer Explorer);

    /// <summary>Events of the explorer windows.</summary>
    public interface ExplorersEvents_Event
    {
        /// <summary>Raised when an explorer window opens.</summary>
        event ExplorersEvents_NewExplorerEventHandler NewExplorer;
    }

    /// <summary>Coclass interface of the explorer windows.</summary>
    public interface Explorers : _Explorers, ExplorersEvents_Event
    {
    }

    /// <summary>A window showing one item.</summary>
    public interface _Inspector
    {
        /// <summary>The item shown.</summary>
        object CurrentItem { get; }
        /// <summary>The window's command bars.</summary>
        Microsoft.Office.Core.CommandBars CommandBars { get; }
        /// <summary>Activates the window.</summary>
        void Activate();
        /// <summary>Closes the window.</summary>
        void Close(OlInspectorClose SaveMode);
    }

    /// <summary>Handler of an inspector's Activate.</summary>
    public delegate void InspectorEvents_10_ActivateEventHandler();

    /// <summary>Handler of an inspector's Close.</summary>
    public delegate void InspectorEvents_10_CloseEventHandler();

    /// <summary>Events of an inspector.</summary>
    public interface InspectorEvents_10_Event
    {
        /// <summary>Raised when the window becomes active.</summary>
        event InspectorEvents_10_ActivateEventHandler Activate;
        /// <summary>Raised when the window closes.</summary>
        event InspectorEvents_10_CloseEventHandler Close;
    }

    /// <summary>Coclass interface of an inspector.</summary>
    public interface Inspector : _Inspector, InspectorEvents_10_Event
    {
    }

    /// <summary>The inspector windows.</summary>
    public interface _Inspectors : IEnumerable
    {
    }

    /// <summary>Handler of NewInspector.</summary>
    public delegate void InspectorsEvents_NewInspectorEventHandler(Inspector Inspector);

    /// <summary>Events of the inspector windows.</summary>
    public interface InspectorsEvents_Event
    {
        /// <summary>Raised when an inspector window opens.</summary>
        event InspectorsEvents_NewInspectorEventHandler NewInspector;
    }

    /// <summary>Coclass interface of the inspector windows.</summary>
    public interface Inspectors : _Inspectors, InspectorsEvents_Event
    {
    }
}
