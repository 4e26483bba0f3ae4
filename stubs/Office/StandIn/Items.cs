// Stand-in for Outlook 2007's items: contacts, mails (with internet headers and attachments) and
// distribution lists, with their Open/Close item events and their windows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OfficeStandIn
{
    /// <summary>What every item has: entry id, creation time, folder, window and the item events.</summary>
    public abstract class StandInItem : Outlook.ItemEvents_10_Event
    {
        private Outlook.ItemEvents_10_OpenEventHandler openHandlers;
        private Outlook.ItemEvents_10_CloseEventHandler closeHandlers;

        /// <summary>Creates an unsaved item.</summary>
        protected StandInItem(OutlookApplication application)
        {
            this.App = application;
            this.EntryID = string.Empty;
            this.CreationTime = new DateTime(4501, 1, 1);
        }

        event Outlook.ItemEvents_10_OpenEventHandler Outlook.ItemEvents_10_Event.Open
        {
            add { this.openHandlers += value; }
            remove { this.openHandlers -= value; }
        }

        event Outlook.ItemEvents_10_CloseEventHandler Outlook.ItemEvents_10_Event.Close
        {
            add { this.closeHandlers += value; }
            remove { this.closeHandlers -= value; }
        }

        /// <summary>The application.</summary>
        public Outlook.Application Application
        {
            get { return this.App; }
        }

        /// <summary>Entry id; empty until the item is saved.</summary>
        public string EntryID { get; internal set; }

        /// <summary>When the item was saved first; as in Outlook, 4501-01-01 for every unsaved item.</summary>
        public DateTime CreationTime { get; internal set; }

        /// <summary>The folder holding the item; null while unsaved.</summary>
        public StandInFolder Parent { get; internal set; }

        /// <summary>The window showing the item; null while closed.</summary>
        public StandInInspector Inspector { get; internal set; }

        /// <summary>One line describing the item.</summary>
        public abstract string Summary { get; }

        /// <summary>The ribbon id of the item's window.</summary>
        internal abstract string RibbonId { get; }

        internal OutlookApplication App { get; private set; }

        /// <summary>Opens the item in a window (Open, then NewInspector and Activate), or activates its open window.</summary>
        public void Display(object Modal)
        {
            if (this.Inspector != null)
            {
                this.Inspector.Activate();
                return;
            }
            object[] args = ComEvents.Fire(this.openHandlers, false);
            if (!(bool)args[0])
            {
                this.App.OpenInspector(this);
            }
        }

        /// <summary>Closes the item's window, if open.</summary>
        public void Close(Outlook.OlInspectorClose SaveMode)
        {
            if (this.Inspector != null)
            {
                this.Inspector.Close(SaveMode);
            }
        }

        /// <summary>Saves the item: the first save puts it into its folder (ItemAdd), later ones raise ItemChange.</summary>
        public void Save()
        {
            if (this.Parent == null)
            {
                (this is StandInMail ? this.App.Store.Inbox : this.App.Store.Contacts).Add(this);
            }
            else
            {
                this.Parent.ItemList.Change(this);
            }
        }

        /// <summary>Moves the item to Deleted Items (BeforeItemMove may cancel); true if deleted.</summary>
        public bool Delete()
        {
            return this.Parent != null && this.Parent.Move(this, this.App.Store.DeletedItems);
        }

        /// <summary>Raises the item's Close; false if a handler cancelled.</summary>
        internal bool FireClose()
        {
            return !(bool)ComEvents.Fire(this.closeHandlers, false)[0];
        }
    }

    /// <summary>A contact.</summary>
    public sealed class StandInContact : StandInItem, Outlook.ContactItem
    {
        private string fileAs;

        internal StandInContact(OutlookApplication application)
            : base(application)
        {
            this.FullName = this.Email1Address = this.Email2Address = this.Email3Address = string.Empty;
            this.Email1AddressType = this.Email2AddressType = this.Email3AddressType = string.Empty;
            this.AssistantTelephoneNumber = this.BusinessTelephoneNumber = this.Business2TelephoneNumber = string.Empty;
            this.CallbackTelephoneNumber = this.CarTelephoneNumber = this.CompanyMainTelephoneNumber = string.Empty;
            this.HomeTelephoneNumber = this.Home2TelephoneNumber = this.ISDNNumber = string.Empty;
            this.MobileTelephoneNumber = this.OtherTelephoneNumber = this.PrimaryTelephoneNumber = string.Empty;
        }

        /// <summary>Name to file under; the full name unless set.</summary>
        public string FileAs
        {
            get { return string.IsNullOrEmpty(this.fileAs) ? this.FullName : this.fileAs; }
            set { this.fileAs = value; }
        }

        /// <summary>Full name.</summary>
        public string FullName { get; set; }

        /// <summary>First e-mail address.</summary>
        public string Email1Address { get; set; }

        /// <summary>Type of the first address; "SMTP" when an address is set and no type is.</summary>
        public string Email1AddressType
        {
            get { return AddressType(this.Email1Address, this.email1AddressType); }
            set { this.email1AddressType = value; }
        }

        /// <summary>Second e-mail address.</summary>
        public string Email2Address { get; set; }

        /// <summary>Type of the second address.</summary>
        public string Email2AddressType
        {
            get { return AddressType(this.Email2Address, this.email2AddressType); }
            set { this.email2AddressType = value; }
        }

        /// <summary>Third e-mail address.</summary>
        public string Email3Address { get; set; }

        /// <summary>Type of the third address.</summary>
        public string Email3AddressType
        {
            get { return AddressType(this.Email3Address, this.email3AddressType); }
            set { this.email3AddressType = value; }
        }

        /// <summary>Assistant's number.</summary>
        public string AssistantTelephoneNumber { get; set; }

        /// <summary>Business number.</summary>
        public string BusinessTelephoneNumber { get; set; }

        /// <summary>Second business number.</summary>
        public string Business2TelephoneNumber { get; set; }

        /// <summary>Callback number.</summary>
        public string CallbackTelephoneNumber { get; set; }

        /// <summary>Car number.</summary>
        public string CarTelephoneNumber { get; set; }

        /// <summary>Company main number.</summary>
        public string CompanyMainTelephoneNumber { get; set; }

        /// <summary>Home number.</summary>
        public string HomeTelephoneNumber { get; set; }

        /// <summary>Second home number.</summary>
        public string Home2TelephoneNumber { get; set; }

        /// <summary>ISDN number.</summary>
        public string ISDNNumber { get; set; }

        /// <summary>Mobile number.</summary>
        public string MobileTelephoneNumber { get; set; }

        /// <summary>Other number.</summary>
        public string OtherTelephoneNumber { get; set; }

        /// <summary>Primary number.</summary>
        public string PrimaryTelephoneNumber { get; set; }

        /// <summary>"contact NAME | PHONE | EMAIL".</summary>
        public override string Summary
        {
            get { return "contact " + this.FullName + " | " + this.BusinessTelephoneNumber + " | " + this.Email1Address; }
        }

        internal override string RibbonId
        {
            get { return "Microsoft.Outlook.Contact"; }
        }

        private string email1AddressType;
        private string email2AddressType;
        private string email3AddressType;

        private static string AddressType(string address, string type)
        {
            return string.IsNullOrEmpty(type) && !string.IsNullOrEmpty(address) ? "SMTP" : type ?? string.Empty;
        }
    }

    /// <summary>A mail: received (Sent, with internet headers) or new (from CreateItem).</summary>
    public sealed class StandInMail : StandInItem, Outlook.MailItem
    {
        /// <summary>MAPI property PR_TRANSPORT_MESSAGE_HEADERS as a schema name.</summary>
        public const string TransportHeadersProperty = "http://schemas.microsoft.com/mapi/proptag/0x007D001E";

        private readonly StandInRecipients recipients;
        private readonly StandInAttachments attachments = new StandInAttachments();

        internal StandInMail(OutlookApplication application, bool sent)
            : base(application)
        {
            this.Sent = sent;
            this.recipients = new StandInRecipients(application);
            this.Headers = new List<KeyValuePair<string, string>>();
            this.Subject = this.SenderName = this.SenderEmailAddress = this.SenderEmailType = string.Empty;
        }

        /// <summary>Subject.</summary>
        public string Subject { get; set; }

        /// <summary>True for a received or sent mail.</summary>
        public bool Sent { get; private set; }

        /// <summary>Sender's display name.</summary>
        public string SenderName { get; set; }

        /// <summary>Sender's address.</summary>
        public string SenderEmailAddress { get; set; }

        /// <summary>Type of the sender's address.</summary>
        public string SenderEmailType { get; set; }

        /// <summary>The recipients.</summary>
        public Outlook.Recipients Recipients
        {
            get { return this.recipients; }
        }

        /// <summary>The recipients, typed.</summary>
        public StandInRecipients RecipientList
        {
            get { return this.recipients; }
        }

        /// <summary>The attachments.</summary>
        public Outlook.Attachments Attachments
        {
            get { return this.attachments; }
        }

        /// <summary>The attachments, typed.</summary>
        public StandInAttachments AttachmentList
        {
            get { return this.attachments; }
        }

        /// <summary>Extra internet headers of a received mail (e.g. X-Mailer, Caller-ID), in order.</summary>
        public IList<KeyValuePair<string, string>> Headers { get; private set; }

        /// <summary>Reads MAPI properties; the transport headers of a received mail.</summary>
        public Outlook.PropertyAccessor PropertyAccessor
        {
            get { return new StandInPropertyAccessor(this); }
        }

        /// <summary>The header block a received mail came with: From, To, Subject, then the extra headers.</summary>
        public string TransportHeaders
        {
            get
            {
                StringBuilder block = new StringBuilder();
                block.Append("From: ").Append(this.SenderName).Append(" <").Append(this.SenderEmailAddress).Append(">\r\n");
                List<string> to = new List<string>();
                foreach (StandInRecipient recipient in this.recipients.List)
                {
                    if (recipient.Type == (int)Outlook.OlMailRecipientType.olTo)
                    {
                        to.Add(recipient.Name);
                    }
                }
                block.Append("To: ").Append(string.Join(", ", to)).Append("\r\n");
                block.Append("Subject: ").Append(this.Subject).Append("\r\n");
                foreach (KeyValuePair<string, string> header in this.Headers)
                {
                    block.Append(header.Key).Append(": ").Append(header.Value).Append("\r\n");
                }
                return block.ToString();
            }
        }

        /// <summary>"mail "SUBJECT" from NAME &lt;ADDRESS&gt; | N recipients | M attachments", or a new mail's recipients.</summary>
        public override string Summary
        {
            get
            {
                List<string> names = new List<string>();
                foreach (StandInRecipient recipient in this.recipients.List)
                {
                    names.Add(recipient.Name);
                }
                return (this.Sent ? "mail \"" + this.Subject + "\" from " + this.SenderName + " <" + this.SenderEmailAddress + ">" : "new mail \"" + this.Subject + "\"")
                    + " | to: " + string.Join("; ", names) + " | " + this.attachments.Count + " attachments";
            }
        }

        internal override string RibbonId
        {
            get { return this.Sent ? "Microsoft.Outlook.Mail.Read" : "Microsoft.Outlook.Mail.Compose"; }
        }

        internal void AddRecipient(string name, Outlook.OlMailRecipientType type)
        {
            Outlook.Recipient recipient = this.recipients.Add(name);
            recipient.Type = (int)type;
            recipient.Resolve();
        }
    }

    /// <summary>Reads the MAPI properties of a mail.</summary>
    public sealed class StandInPropertyAccessor : Outlook.PropertyAccessor
    {
        private readonly StandInMail mail;

        internal StandInPropertyAccessor(StandInMail mail)
        {
            this.mail = mail;
        }

        /// <summary>The transport headers of a received mail; any other property is not found.</summary>
        public object GetProperty(string SchemaName)
        {
            if (this.mail.Sent && string.Equals(SchemaName, StandInMail.TransportHeadersProperty, StringComparison.OrdinalIgnoreCase))
            {
                return this.mail.TransportHeaders;
            }
            throw new COMException("The property \"" + SchemaName + "\" is unknown or cannot be found.", unchecked((int)0x8004010F));
        }
    }

    /// <summary>The attachments of a mail.</summary>
    public sealed class StandInAttachments : Outlook.Attachments
    {
        private readonly List<StandInAttachment> list = new List<StandInAttachment>();

        /// <summary>Number of attachments.</summary>
        public int Count
        {
            get { return this.list.Count; }
        }

        /// <summary>Attaches a copy of a file's bytes.</summary>
        public StandInAttachment Add(string path)
        {
            StandInAttachment attachment = new StandInAttachment(Path.GetFileName(path), File.ReadAllBytes(path));
            this.list.Add(attachment);
            return attachment;
        }

        /// <summary>Enumerates the attachments.</summary>
        public IEnumerator GetEnumerator()
        {
            return this.list.GetEnumerator();
        }
    }

    /// <summary>An attachment holding a file's bytes.</summary>
    public sealed class StandInAttachment : Outlook.Attachment
    {
        private readonly byte[] content;

        internal StandInAttachment(string fileName, byte[] content)
        {
            this.FileName = fileName;
            this.content = content;
        }

        /// <summary>File name.</summary>
        public string FileName { get; private set; }

        /// <summary>Writes the attachment's bytes to a file.</summary>
        public void SaveAsFile(string Path)
        {
            File.WriteAllBytes(Path, this.content);
        }
    }

    /// <summary>A distribution list.</summary>
    public sealed class StandInDistList : StandInItem, Outlook.DistListItem
    {
        private readonly List<StandInRecipient> members = new List<StandInRecipient>();

        internal StandInDistList(OutlookApplication application)
            : base(application)
        {
            this.DLName = string.Empty;
        }

        /// <summary>Name of the list.</summary>
        public string DLName { get; set; }

        /// <summary>Number of members.</summary>
        public int MemberCount
        {
            get { return this.members.Count; }
        }

        /// <summary>The members.</summary>
        public IList<StandInRecipient> Members
        {
            get { return this.members.AsReadOnly(); }
        }

        /// <summary>"distlist NAME | MEMBER; MEMBER".</summary>
        public override string Summary
        {
            get
            {
                List<string> names = new List<string>();
                foreach (StandInRecipient member in this.members)
                {
                    names.Add(member.Name);
                }
                return "distlist " + this.DLName + " | " + string.Join("; ", names);
            }
        }

        internal override string RibbonId
        {
            get { return "Microsoft.Outlook.DistributionList"; }
        }

        /// <summary>The member at a 1-based index.</summary>
        public Outlook.Recipient GetMember(int Index)
        {
            return this.members[Index - 1];
        }

        /// <summary>Adds a member by name or address, resolved against the store.</summary>
        public void AddMember(string nameOrAddress)
        {
            StandInRecipient member = new StandInRecipient(this.App, nameOrAddress);
            member.Resolve();
            this.members.Add(member);
        }
    }
}
