using System;

namespace Lorvolin.CA.OutlookIntegrationCommon.Interface
{
    /// <summary>
    /// One contact entry: its name, e-mail addresses, phone numbers and the state of its card.
    /// </summary>
    public interface IContactContextMenu
    {
        /// <summary>The Outlook entry id; empty for a contact not in the store.</summary>
        string EntryId { get; }

        /// <summary>The display name.</summary>
        string Name { get; set; }

        /// <summary>The first e-mail address.</summary>
        string Email1 { get; set; }

        /// <summary>The second e-mail address.</summary>
        string Email2 { get; set; }

        /// <summary>The third e-mail address.</summary>
        string Email3 { get; set; }

        /// <summary>The assistant's number.</summary>
        string PhoneAssistant { get; set; }

        /// <summary>The business number.</summary>
        string PhoneBusiness { get; set; }

        /// <summary>The second business number.</summary>
        string PhoneBusiness2 { get; set; }

        /// <summary>The callback number.</summary>
        string PhoneCallback { get; set; }

        /// <summary>The car number.</summary>
        string PhoneCar { get; set; }

        /// <summary>The company's main number.</summary>
        string PhoneCompanyMain { get; set; }

        /// <summary>The home number.</summary>
        string PhoneHome { get; set; }

        /// <summary>The second home number.</summary>
        string PhoneHome2 { get; set; }

        /// <summary>The ISDN number.</summary>
        string PhoneISDNNumber { get; set; }

        /// <summary>The mobile number.</summary>
        string PhoneMobile { get; set; }

        /// <summary>The other number.</summary>
        string PhoneOther { get; set; }

        /// <summary>The primary number.</summary>
        string PhonePrimary { get; set; }

        /// <summary>The item's creation time; the key of a contact without entry id.</summary>
        DateTime CreationTime { get; set; }

        /// <summary>True when the contact is saved in the store.</summary>
        bool Saved { get; }

        /// <summary>The id of the call whose card shows this contact.</summary>
        string CustomEntryId { get; set; }

        /// <summary>True while the contact's card is shown.</summary>
        bool Displayed { get; set; }

        /// <summary>True while the contact's card is bound to a call.</summary>
        bool Occupied { get; set; }
    }
}
