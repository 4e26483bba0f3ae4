// Stand-in for Outlook 2007's Application object: the store, item creation and the windows
// (explorers and inspectors) with their activation order. It is also the driver the host uses to play the user.
using System;
using System.Collections.Generic;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OfficeStandIn
{
    /// <summary>
    /// The Outlook application. The add-in sees it through Outlook.Application; the host drives it
    /// through the public methods below (add items, open windows).
    /// </summary>
    public class OutlookApplication : Outlook.Application
    {
        private readonly StandInNameSpace session;
        private readonly StandInExplorers explorers = new StandInExplorers();
        private readonly StandInInspectors inspectors = new StandInInspectors();
        private readonly List<object> windows = new List<object>();
        private object activeWindow;

        /// <summary>Creates Outlook with an empty store.</summary>
        public OutlookApplication()
            : this(null)
        {
        }

        /// <summary>Creates Outlook with the items of a store file (see StoreFile), or an empty store for null.</summary>
        public OutlookApplication(string storeFile)
        {
            this.Version = "12.0.6423.1000";
            this.session = new StandInNameSpace(this);
            this.Ribbon = new RibbonHost(this);
            if (storeFile != null)
            {
                StoreFile.Load(this, storeFile);
            }
        }

        /// <summary>Version string; Outlook 2007 unless the host sets another.</summary>
        public string Version { get; set; }

        /// <summary>The MAPI session.</summary>
        public Outlook.NameSpace Session
        {
            get { return this.session; }
        }

        /// <summary>The store: folders, address book.</summary>
        public StandInNameSpace Store
        {
            get { return this.session; }
        }

        /// <summary>The explorer windows.</summary>
        public Outlook.Explorers Explorers
        {
            get { return this.explorers; }
        }

        /// <summary>The inspector windows.</summary>
        public Outlook.Inspectors Inspectors
        {
            get { return this.inspectors; }
        }

        /// <summary>The open inspectors, oldest first.</summary>
        public IList<StandInInspector> OpenInspectors
        {
            get { return this.inspectors.List.AsReadOnly(); }
        }

        /// <summary>The active window (a StandInExplorer or StandInInspector), or null.</summary>
        public object ActiveWindow
        {
            get { return this.activeWindow; }
        }

        /// <summary>The inspector activated last, or null.</summary>
        public StandInInspector ActiveInspector
        {
            get { return this.LastWindow<StandInInspector>(); }
        }

        /// <summary>Every item of the store: the contacts folder, then the inbox.</summary>
        public IList<StandInItem> Items
        {
            get
            {
                List<StandInItem> items = new List<StandInItem>(this.session.Contacts.ItemList.List);
                items.AddRange(this.session.Inbox.ItemList.List);
                return items;
            }
        }

        /// <summary>The ribbon as Office shows it; the loader hands it the add-in's ribbon.</summary>
        internal RibbonHost Ribbon { get; private set; }

        /// <summary>Returns the session for "MAPI".</summary>
        public Outlook.NameSpace GetNamespace(string Type)
        {
            return this.session;
        }

        /// <summary>Creates a new, unsaved mail or contact.</summary>
        public object CreateItem(Outlook.OlItemType ItemType)
        {
            switch (ItemType)
            {
                case Outlook.OlItemType.olMailItem:
                    return new StandInMail(this, false);
                case Outlook.OlItemType.olContactItem:
                    return new StandInContact(this);
                default:
                    throw new ArgumentException("Item type not supported: " + ItemType);
            }
        }

        /// <summary>The explorer activated last, or null.</summary>
        public Outlook.Explorer ActiveExplorer()
        {
            return this.LastWindow<StandInExplorer>();
        }

        /// <summary>
        /// Adds a contact to the contacts folder (ItemAdd), or, if a contact of that name exists,
        /// sets its business number and e-mail and saves it (ItemChange).
        /// </summary>
        public StandInContact AddContact(string name, string phone, string email)
        {
            StandInContact contact = null;
            foreach (StandInItem item in this.session.Contacts.ItemList.List)
            {
                StandInContact existing = item as StandInContact;
                if (existing != null && existing.FullName == name)
                {
                    contact = existing;
                    break;
                }
            }
            if (contact == null)
            {
                contact = new StandInContact(this);
                contact.FullName = name;
            }
            contact.BusinessTelephoneNumber = phone ?? string.Empty;
            contact.Email1Address = email ?? string.Empty;
            contact.Save();
            return contact;
        }

        /// <summary>
        /// Adds a received mail to the inbox. Each field is one of to=ADDRESS, cc=ADDRESS, bcc=ADDRESS,
        /// attach=FILE (the file's bytes are read now) or Header-Name=value (an internet header).
        /// </summary>
        public StandInMail AddMail(string senderName, string senderAddress, string subject, params string[] fields)
        {
            StandInMail mail = new StandInMail(this, true);
            mail.SenderName = senderName;
            mail.SenderEmailAddress = senderAddress;
            mail.SenderEmailType = senderAddress.StartsWith("/", StringComparison.Ordinal) ? "EX" : "SMTP";
            mail.Subject = subject;
            foreach (string field in fields)
            {
                int eq = field.IndexOf('=');
                if (eq <= 0)
                {
                    throw new ArgumentException("Mail field must be NAME=VALUE: " + field);
                }
                string name = field.Substring(0, eq);
                string value = field.Substring(eq + 1);
                switch (name.ToLowerInvariant())
                {
                    case "to":
                        mail.AddRecipient(value, Outlook.OlMailRecipientType.olTo);
                        break;
                    case "cc":
                        mail.AddRecipient(value, Outlook.OlMailRecipientType.olCC);
                        break;
                    case "bcc":
                        mail.AddRecipient(value, Outlook.OlMailRecipientType.olBCC);
                        break;
                    case "attach":
                        mail.AttachmentList.Add(value);
                        break;
                    default:
                        mail.Headers.Add(new KeyValuePair<string, string>(name, value));
                        break;
                }
            }
            this.session.Inbox.Add(mail);
            return mail;
        }

        /// <summary>Adds a distribution list to the contacts folder; members are names or addresses.</summary>
        public StandInDistList AddDistList(string name, params string[] members)
        {
            StandInDistList list = new StandInDistList(this);
            list.DLName = name;
            foreach (string member in members)
            {
                list.AddMember(member);
            }
            list.Save();
            return list;
        }

        /// <summary>
        /// Opens an explorer window: raises NewExplorer (nobody listens yet for the main window opened
        /// before the add-in loads), then activates it.
        /// </summary>
        public StandInExplorer OpenExplorer()
        {
            StandInExplorer explorer = new StandInExplorer(this);
            this.explorers.Add(explorer);
            explorer.Activate();
            return explorer;
        }

        /// <summary>Opens an item's inspector: NewInspector, the ribbon's first load, then Activate.</summary>
        internal void OpenInspector(StandInItem item)
        {
            StandInInspector inspector = new StandInInspector(this, item);
            item.Inspector = inspector;
            this.inspectors.Add(inspector);
            inspector.Ribbon.Load();
            inspector.Activate();
        }

        /// <summary>Makes a window the active one: the previous explorer gets Deactivate, the new window Activate.</summary>
        internal void ActivateWindow(object window)
        {
            if (this.activeWindow == window)
            {
                return;
            }
            object previous = this.activeWindow;
            this.activeWindow = window;
            this.windows.Remove(window);
            this.windows.Add(window);
            if (previous is StandInExplorer)
            {
                ((StandInExplorer)previous).FireDeactivate();
            }
            if (window is StandInExplorer)
            {
                ((StandInExplorer)window).FireActivate();
            }
            else
            {
                ((StandInInspector)window).FireActivate();
            }
        }

        /// <summary>Forgets a closed window and activates the window used before it.</summary>
        internal void WindowClosed(object window)
        {
            this.windows.Remove(window);
            this.explorers.List.Remove(window as StandInExplorer);
            this.inspectors.List.Remove(window as StandInInspector);
            if (this.activeWindow == window)
            {
                this.activeWindow = null;
                if (this.windows.Count > 0)
                {
                    this.ActivateWindow(this.windows[this.windows.Count - 1]);
                }
            }
        }

        private T LastWindow<T>() where T : class
        {
            for (int i = this.windows.Count - 1; i >= 0; i--)
            {
                T window = this.windows[i] as T;
                if (window != null)
                {
                    return window;
                }
            }
            return null;
        }
    }
}
