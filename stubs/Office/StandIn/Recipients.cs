// Stand-in for Outlook 2007's recipients and address book entries, including the Exchange user
// lookup the add-in reaches by reflection (GetExchangeUser / GetExchangeDistributionList).
using System.Collections;
using System.Collections.Generic;
using Outlook = Microsoft.Office.Interop.Outlook;

namespace OfficeStandIn
{
    /// <summary>The recipients of a mail, 1-based.</summary>
    public sealed class StandInRecipients : Outlook.Recipients
    {
        private readonly OutlookApplication application;
        private readonly List<StandInRecipient> list = new List<StandInRecipient>();

        internal StandInRecipients(OutlookApplication application)
        {
            this.application = application;
        }

        /// <summary>Number of recipients.</summary>
        public int Count
        {
            get { return this.list.Count; }
        }

        /// <summary>The recipients, in order.</summary>
        public IList<StandInRecipient> List
        {
            get { return this.list.AsReadOnly(); }
        }

        /// <summary>Adds an unresolved To recipient.</summary>
        public Outlook.Recipient Add(string Name)
        {
            StandInRecipient recipient = new StandInRecipient(this.application, Name);
            this.list.Add(recipient);
            return recipient;
        }

        /// <summary>Removes the recipient at a 1-based index.</summary>
        public void Remove(int Index)
        {
            this.list.RemoveAt(Index - 1);
        }

        /// <summary>Resolves every recipient; true if all resolved.</summary>
        public bool ResolveAll()
        {
            bool all = true;
            foreach (StandInRecipient recipient in this.list)
            {
                all &= recipient.Resolve();
            }
            return all;
        }

        /// <summary>Enumerates the recipients.</summary>
        public IEnumerator GetEnumerator()
        {
            return this.list.GetEnumerator();
        }
    }

    /// <summary>A recipient: the text typed, and once resolved, the address book entry behind it.</summary>
    public sealed class StandInRecipient : Outlook.Recipient
    {
        private readonly OutlookApplication application;
        private StandInAddressEntry entry;

        internal StandInRecipient(OutlookApplication application, string name)
        {
            this.application = application;
            this.Name = name;
            this.Type = (int)Outlook.OlMailRecipientType.olTo;
        }

        /// <summary>The name or address as given.</summary>
        public string Name { get; private set; }

        /// <summary>Whether the recipient resolved.</summary>
        public bool Resolved
        {
            get { return this.entry != null; }
        }

        /// <summary>The application.</summary>
        public Outlook.Application Application
        {
            get { return this.application; }
        }

        /// <summary>The resolved entry; before resolving, an SMTP entry holding the text as given.</summary>
        public Outlook.AddressEntry AddressEntry
        {
            get { return this.entry ?? new StandInAddressEntry(this.application, this.Name, this.Name, "SMTP", Outlook.OlAddressEntryUserType.olSmtpAddressEntry); }
        }

        /// <summary>A list for a distribution list entry, else a user.</summary>
        public Outlook.OlDisplayType DisplayType
        {
            get { return this.entry != null && this.entry.IsList ? Outlook.OlDisplayType.olDistList : Outlook.OlDisplayType.olUser; }
        }

        /// <summary>Recipient line (OlMailRecipientType value).</summary>
        public int Type { get; set; }

        /// <summary>Resolves the name against the store's address book; true if it resolved.</summary>
        public bool Resolve()
        {
            this.entry = this.application.Store.ResolveName(this.Name);
            return this.entry != null;
        }
    }

    /// <summary>An address book entry.</summary>
    public sealed class StandInAddressEntry : Outlook.AddressEntry
    {
        private readonly OutlookApplication application;

        internal StandInAddressEntry(OutlookApplication application, string name, string address, string type, Outlook.OlAddressEntryUserType userType)
        {
            this.application = application;
            this.Name = name;
            this.Address = address;
            this.Type = type;
            this.AddressEntryUserType = userType;
        }

        /// <summary>The application.</summary>
        public Outlook.Application Application
        {
            get { return this.application; }
        }

        /// <summary>Display name.</summary>
        public string Name { get; private set; }

        /// <summary>Address.</summary>
        public string Address { get; private set; }

        /// <summary>Address type ("SMTP", "EX", "MAPIPDL").</summary>
        public string Type { get; private set; }

        /// <summary>Kind of the entry.</summary>
        public Outlook.OlAddressEntryUserType AddressEntryUserType { get; private set; }

        /// <summary>The members of a list entry; null for a user.</summary>
        public Outlook.AddressEntries Members
        {
            get
            {
                if (!this.IsList)
                {
                    return null;
                }
                List<Outlook.AddressEntry> entries = new List<Outlook.AddressEntry>();
                foreach (StandInRecipient member in this.MemberList ?? new StandInRecipient[0])
                {
                    entries.Add(member.AddressEntry);
                }
                return new StandInAddressEntries(entries);
            }
        }

        internal bool IsList
        {
            get
            {
                return this.AddressEntryUserType == Outlook.OlAddressEntryUserType.olOutlookDistributionListAddressEntry
                    || this.AddressEntryUserType == Outlook.OlAddressEntryUserType.olExchangeDistributionListAddressEntry;
            }
        }

        internal IList<StandInRecipient> MemberList { get; set; }

        internal string SmtpAddress { get; set; }

        /// <summary>The Exchange user behind an Exchange user entry; null for any other entry.</summary>
        public ExchangeEntry GetExchangeUser()
        {
            return this.AddressEntryUserType == Outlook.OlAddressEntryUserType.olExchangeUserAddressEntry ? new ExchangeEntry(this.Name, this.SmtpAddress) : null;
        }

        /// <summary>The Exchange list behind an Exchange list entry; null for any other entry.</summary>
        public ExchangeEntry GetExchangeDistributionList()
        {
            return this.AddressEntryUserType == Outlook.OlAddressEntryUserType.olExchangeDistributionListAddressEntry ? new ExchangeEntry(this.Name, this.SmtpAddress) : null;
        }
    }

    /// <summary>A list of address entries.</summary>
    public sealed class StandInAddressEntries : Outlook.AddressEntries
    {
        private readonly List<Outlook.AddressEntry> list;

        internal StandInAddressEntries(List<Outlook.AddressEntry> list)
        {
            this.list = list;
        }

        /// <summary>Enumerates the entries.</summary>
        public IEnumerator GetEnumerator()
        {
            return this.list.GetEnumerator();
        }
    }

    /// <summary>An Exchange user or list as the directory describes it.</summary>
    public sealed class ExchangeEntry
    {
        internal ExchangeEntry(string name, string primarySmtpAddress)
        {
            this.Name = name;
            this.PrimarySmtpAddress = primarySmtpAddress;
        }

        /// <summary>Display name.</summary>
        public string Name { get; private set; }

        /// <summary>The SMTP address.</summary>
        public string PrimarySmtpAddress { get; private set; }
    }
}
