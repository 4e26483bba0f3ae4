using System;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;

namespace Lorvolin.CA.OutlookIntegrationCommon.Contact
{
    /// <summary>
    /// The data of one Outlook contact, or of a person who is not one, kept in memory.
    /// </summary>
    public class OutlookContactInfo : IContactContextMenu
    {
        /// <summary>The Outlook entry id; empty for a contact not in the store.</summary>
        public string EntryId { get; set; }

        /// <summary>The display name.</summary>
        public string Name { get; set; }

        /// <summary>The first e-mail address.</summary>
        public string Email1 { get; set; }

        /// <summary>The second e-mail address.</summary>
        public string Email2 { get; set; }

        /// <summary>The third e-mail address.</summary>
        public string Email3 { get; set; }

        /// <summary>The assistant's number.</summary>
        public string PhoneAssistant { get; set; }

        /// <summary>The business number.</summary>
        public string PhoneBusiness { get; set; }

        /// <summary>The second business number.</summary>
        public string PhoneBusiness2 { get; set; }

        /// <summary>The callback number.</summary>
        public string PhoneCallback { get; set; }

        /// <summary>The car number.</summary>
        public string PhoneCar { get; set; }

        /// <summary>The company's main number.</summary>
        public string PhoneCompanyMain { get; set; }

        /// <summary>The home number.</summary>
        public string PhoneHome { get; set; }

        /// <summary>The second home number.</summary>
        public string PhoneHome2 { get; set; }

        /// <summary>The ISDN number.</summary>
        public string PhoneISDNNumber { get; set; }

        /// <summary>The mobile number.</summary>
        public string PhoneMobile { get; set; }

        /// <summary>The other number.</summary>
        public string PhoneOther { get; set; }

        /// <summary>The primary number.</summary>
        public string PhonePrimary { get; set; }

        /// <summary>The item's creation time; the key of a contact without entry id.</summary>
        public DateTime CreationTime { get; set; }

        /// <summary>True when the contact is saved in the store.</summary>
        public bool Saved { get; set; }

        /// <summary>The id of the call whose card shows this contact.</summary>
        public string CustomEntryId { get; set; }

        /// <summary>True while the contact's card is shown.</summary>
        public bool Displayed { get; set; }

        /// <summary>True while the contact's card is bound to a call.</summary>
        public bool Occupied { get; set; }
    }
}
