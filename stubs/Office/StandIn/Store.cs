// Stand-in for Outlook 2007's MAPI store: the session (NameSpace), its folders and their items,
// the address book that resolves names, and an explorer's selection.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OfficeStandIn
{
    /// <summary>The session: the folders of the one store, entry ids and the address book.</summary>
    public sealed class StandInNameSpace : Outlook.NameSpace
    {
        private const string StoreId = "0000000038A1BB1005E5101AA1BB08002B2A56C20000";
        private readonly OutlookApplication application;
        private readonly Dictionary<string, StandInAddressEntry> exchangeDirectory = new Dictionary<string, StandInAddressEntry>(StringComparer.OrdinalIgnoreCase);
        private int lastEntryId;
        private DateTime lastCreationTime;

        internal StandInNameSpace(OutlookApplication application)
        {
            this.application = application;
            this.Contacts = new StandInFolder("Contacts", StoreId);
            this.Inbox = new StandInFolder("Inbox", StoreId);
            this.DeletedItems = new StandInFolder("Deleted Items", StoreId);
        }

        /// <summary>The application.</summary>
        public Outlook.Application Application
        {
            get { return this.application; }
        }

        /// <summary>The contacts folder (contacts and distribution lists).</summary>
        public StandInFolder Contacts { get; private set; }

        /// <summary>The inbox (received mails).</summary>
        public StandInFolder Inbox { get; private set; }

        /// <summary>Where deleted items go.</summary>
        public StandInFolder DeletedItems { get; private set; }

        /// <summary>Returns the contacts folder.</summary>
        public Outlook.MAPIFolder GetDefaultFolder(Outlook.OlDefaultFolders FolderType)
        {
            if (FolderType != Outlook.OlDefaultFolders.olFolderContacts)
            {
                throw new ArgumentException("Folder not in this store: " + FolderType);
            }
            return this.Contacts;
        }

        /// <summary>Returns the item with that entry id from any folder.</summary>
        public object GetItemFromID(string EntryIDItem, object EntryIDStore)
        {
            foreach (StandInFolder folder in new StandInFolder[] { this.Contacts, this.Inbox, this.DeletedItems })
            {
                foreach (StandInItem item in folder.ItemList.List)
                {
                    if (string.Equals(item.EntryID, EntryIDItem, StringComparison.OrdinalIgnoreCase))
                    {
                        return item;
                    }
                }
            }
            throw new COMException("The operation failed. An object could not be found.", unchecked((int)0x8004010F));
        }

        /// <summary>Creates an unresolved recipient.</summary>
        public Outlook.Recipient CreateRecipient(string RecipientName)
        {
            return new StandInRecipient(this.application, RecipientName);
        }

        /// <summary>Adds an Exchange user (or list) to the address book: its legacy address, name and SMTP address.</summary>
        public void AddExchangeEntry(string address, string name, string smtpAddress, bool isList)
        {
            StandInAddressEntry entry = new StandInAddressEntry(this.application, name, address, "EX",
                isList ? Outlook.OlAddressEntryUserType.olExchangeDistributionListAddressEntry : Outlook.OlAddressEntryUserType.olExchangeUserAddressEntry);
            entry.SmtpAddress = smtpAddress;
            this.exchangeDirectory[address] = entry;
            this.exchangeDirectory[name] = entry;
        }

        /// <summary>
        /// Looks a name or address up as Outlook resolves it: the Exchange directory, the distribution
        /// lists and contacts of the contacts folder, then any text with an @ as an SMTP address. Null if nothing matches.
        /// </summary>
        internal StandInAddressEntry ResolveName(string text)
        {
            StandInAddressEntry entry;
            if (this.exchangeDirectory.TryGetValue(text, out entry))
            {
                return entry;
            }
            foreach (StandInItem item in this.Contacts.ItemList.List)
            {
                StandInDistList list = item as StandInDistList;
                if (list != null && string.Equals(list.DLName, text, StringComparison.OrdinalIgnoreCase))
                {
                    entry = new StandInAddressEntry(this.application, list.DLName, string.Empty, "MAPIPDL", Outlook.OlAddressEntryUserType.olOutlookDistributionListAddressEntry);
                    entry.MemberList = list.Members;
                    return entry;
                }
                StandInContact contact = item as StandInContact;
                if (contact != null)
                {
                    foreach (string address in new string[] { contact.Email1Address, contact.Email2Address, contact.Email3Address })
                    {
                        bool byName = string.Equals(contact.FullName, text, StringComparison.OrdinalIgnoreCase) || string.Equals(contact.FileAs, text, StringComparison.OrdinalIgnoreCase);
                        if (!string.IsNullOrEmpty(address) && (byName || string.Equals(address, text, StringComparison.OrdinalIgnoreCase)))
                        {
                            return new StandInAddressEntry(this.application, contact.FullName, address, "SMTP", Outlook.OlAddressEntryUserType.olSmtpAddressEntry);
                        }
                    }
                }
            }
            if (text.Contains("@"))
            {
                return new StandInAddressEntry(this.application, text, text, "SMTP", Outlook.OlAddressEntryUserType.olSmtpAddressEntry);
            }
            return null;
        }

        /// <summary>A new entry id, given when an item is first saved.</summary>
        internal string NewEntryId()
        {
            this.lastEntryId++;
            return "00000000" + StoreId.Substring(8, 24) + this.lastEntryId.ToString("X8");
        }

        /// <summary>The creation time of a new item: now, to the second, and later than any item before.</summary>
        internal DateTime NextCreationTime()
        {
            DateTime now = DateTime.Now;
            now = new DateTime(now.Year, now.Month, now.Day, now.Hour, now.Minute, now.Second);
            this.lastCreationTime = now > this.lastCreationTime ? now : this.lastCreationTime.AddSeconds(1);
            return this.lastCreationTime;
        }
    }

    /// <summary>A folder of the store.</summary>
    public sealed class StandInFolder : Outlook.Folder
    {
        private readonly StandInItems items = new StandInItems();

        internal StandInFolder(string name, string storeId)
        {
            this.Name = name;
            this.StoreID = storeId;
        }

        /// <summary>Raised before an item leaves the folder (moved or deleted); a handler may cancel.</summary>
        public event Outlook.MAPIFolderEvents_12_BeforeItemMoveEventHandler BeforeItemMove;

        /// <summary>Folder name.</summary>
        public string Name { get; private set; }

        /// <summary>Entry id of the store.</summary>
        public string StoreID { get; private set; }

        /// <summary>The items.</summary>
        public Outlook.Items Items
        {
            get { return this.items; }
        }

        /// <summary>The items, typed.</summary>
        public StandInItems ItemList
        {
            get { return this.items; }
        }

        /// <summary>Moves an item to another folder unless a BeforeItemMove handler cancels; true if moved.</summary>
        public bool Move(StandInItem item, StandInFolder target)
        {
            object[] args = ComEvents.Fire(this.BeforeItemMove, item, target, false);
            if ((bool)args[2])
            {
                return false;
            }
            this.items.Remove(item);
            target.Add(item);
            return true;
        }

        /// <summary>Puts an item into the folder (ItemAdd); an item saved for the first time gets its entry id and creation time.</summary>
        internal void Add(StandInItem item)
        {
            if (string.IsNullOrEmpty(item.EntryID))
            {
                item.EntryID = item.App.Store.NewEntryId();
                item.CreationTime = item.App.Store.NextCreationTime();
            }
            item.Parent = this;
            this.items.Add(item);
        }
    }

    /// <summary>The items of a folder, 1-based.</summary>
    public sealed class StandInItems : Outlook.Items
    {
        private readonly List<StandInItem> list = new List<StandInItem>();

        /// <summary>Raised when an item is added.</summary>
        public event Outlook.ItemsEvents_ItemAddEventHandler ItemAdd;

        /// <summary>Raised when a saved item changes.</summary>
        public event Outlook.ItemsEvents_ItemChangeEventHandler ItemChange;

        /// <summary>Number of items.</summary>
        public int Count
        {
            get { return this.list.Count; }
        }

        /// <summary>The items, in order.</summary>
        public IList<StandInItem> List
        {
            get { return this.list.AsReadOnly(); }
        }

        /// <summary>The item at a 1-based index.</summary>
        public object this[object Index]
        {
            get { return this.list[Convert.ToInt32(Index) - 1]; }
        }

        internal void Add(StandInItem item)
        {
            this.list.Add(item);
            ComEvents.Fire(this.ItemAdd, item);
        }

        internal void Change(StandInItem item)
        {
            ComEvents.Fire(this.ItemChange, item);
        }

        internal void Remove(StandInItem item)
        {
            this.list.Remove(item);
        }
    }

    /// <summary>The items selected in an explorer, 1-based; a snapshot taken when read.</summary>
    public sealed class StandInSelection : Outlook.Selection
    {
        private readonly List<object> items;

        internal StandInSelection(IEnumerable<object> items)
        {
            this.items = new List<object>(items);
        }

        /// <summary>Number of selected items.</summary>
        public int Count
        {
            get { return this.items.Count; }
        }

        /// <summary>The selected item at a 1-based index.</summary>
        public object this[object Index]
        {
            get { return this.items[Convert.ToInt32(Index) - 1]; }
        }
    }
}
