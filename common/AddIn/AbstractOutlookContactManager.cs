using System;
using System.Collections.Generic;
using System.Linq;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;

namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// The Outlook contacts kept in memory (at most 5000) and the lookups on them. The list is
    /// filled by a loader thread and read from other threads, so every access takes a lock.
    /// </summary>
    public abstract class AbstractOutlookContactManager : IOutlookContactManager
    {
        /// <summary>
        /// The most contacts kept in memory.
        /// </summary>
        protected const int MaxOutlookContactItems = 5000;

        private readonly object sync = new object();
        private List<IContactContextMenu> outlookContactItems = new List<IContactContextMenu>();

        /// <summary>
        /// Loads the contacts and starts following their changes.
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// Stops following the contacts and empties the cache.
        /// </summary>
        public abstract void Deinitialize();

        /// <summary>
        /// The Outlook contact item with that entry id, or null.
        /// </summary>
        public abstract object GetOutlookContactItemByEntryId(string entryId);

        /// <summary>
        /// Called when an inspector is wrapped.
        /// </summary>
        public abstract void AddInspector(object wrappedInspector);

        /// <summary>
        /// Called when a wrapped inspector closes.
        /// </summary>
        public abstract void RemoveInspector(Guid wrappedInspectorGuid);

        /// <summary>
        /// Called when an explorer is wrapped.
        /// </summary>
        public abstract void AddExplorer(object wrappedExplorer);

        /// <summary>
        /// Called when a wrapped explorer closes.
        /// </summary>
        public abstract void RemoveExplorer(Guid wrappedExplorerGuid);

        /// <summary>
        /// Every cached contact with a phone number matching the number; never null.
        /// </summary>
        public List<IContactContextMenu> GetAllOutlookContactInfoByNumber(string number)
        {
            lock (this.sync)
            {
                return this.outlookContactItems.Where(contact => HasNumber(contact, number)).ToList();
            }
        }

        /// <summary>
        /// Every cached contact with an e-mail address equal (ignoring case) to the address; never null.
        /// </summary>
        public List<IContactContextMenu> GetAllOutlookContactInfoByEmail(string address)
        {
            lock (this.sync)
            {
                return this.outlookContactItems.Where(contact => HasEmail(contact, address)).ToList();
            }
        }

        /// <summary>
        /// True when one of the contact's phone numbers matches the number: both have the same
        /// digits, ignoring every other character. A number without digits matches nothing.
        /// </summary>
        internal static bool HasNumber(IContactContextMenu contact, string number)
        {
            string digits = Digits(number);
            if (contact == null || digits.Length == 0)
            {
                return false;
            }
            string[] phones =
            {
                contact.PhoneAssistant, contact.PhoneBusiness, contact.PhoneBusiness2, contact.PhoneCallback, contact.PhoneCar,
                contact.PhoneCompanyMain, contact.PhoneHome, contact.PhoneHome2, contact.PhoneISDNNumber, contact.PhoneMobile,
                contact.PhoneOther, contact.PhonePrimary
            };
            return phones.Any(phone => Digits(phone) == digits);
        }

        /// <summary>
        /// The first cached contact matching the number, or null.
        /// </summary>
        protected IContactContextMenu GetFirstOutlookContactInfoByNumber(string number)
        {
            lock (this.sync)
            {
                return this.outlookContactItems.FirstOrDefault(contact => HasNumber(contact, number));
            }
        }

        /// <summary>
        /// Makes room for the given number of contacts, up to the limit.
        /// </summary>
        protected void SetOutlookContactItemsCapacity(int capacity)
        {
            lock (this.sync)
            {
                this.outlookContactItems.Capacity = Math.Max(this.outlookContactItems.Count, Math.Min(capacity, MaxOutlookContactItems));
            }
        }

        /// <summary>
        /// Replaces the cache with the list in one step.
        /// </summary>
        protected void SetOutlookContactItems(List<IContactContextMenu> contacts)
        {
            lock (this.sync)
            {
                this.outlookContactItems = new List<IContactContextMenu>(contacts);
            }
        }

        /// <summary>
        /// The number of cached contacts.
        /// </summary>
        protected int TotalOutlookContactItems()
        {
            lock (this.sync)
            {
                return this.outlookContactItems.Count;
            }
        }

        /// <summary>
        /// Adds a contact; false when the cache already holds the most contacts.
        /// </summary>
        protected bool AddOutlookContactItem(IContactContextMenu contact)
        {
            lock (this.sync)
            {
                if (this.outlookContactItems.Count >= MaxOutlookContactItems)
                {
                    return false;
                }
                this.outlookContactItems.Add(contact);
                return true;
            }
        }

        /// <summary>
        /// Replaces the first cached contact with that entry id.
        /// </summary>
        protected void UpdateFirstOutlookContactItemByEntryId(string entryId, IContactContextMenu contact)
        {
            lock (this.sync)
            {
                int index = this.IndexOfEntryId(entryId);
                if (index >= 0)
                {
                    this.outlookContactItems[index] = contact;
                }
            }
        }

        /// <summary>
        /// Removes the first cached contact with that entry id.
        /// </summary>
        protected void RemoveFirstOutlookContactItemByEntryId(string entryId)
        {
            lock (this.sync)
            {
                int index = this.IndexOfEntryId(entryId);
                if (index >= 0)
                {
                    this.outlookContactItems.RemoveAt(index);
                }
            }
        }

        /// <summary>
        /// Empties the cache.
        /// </summary>
        protected void ClearOutlookContactItems()
        {
            lock (this.sync)
            {
                this.outlookContactItems.Clear();
            }
        }

        /// <summary>
        /// The index of the first contact with that entry id, or -1; called under the lock.
        /// </summary>
        private int IndexOfEntryId(string entryId)
        {
            if (string.IsNullOrEmpty(entryId))
            {
                return -1;
            }
            return this.outlookContactItems.FindIndex(contact => string.Equals(contact.EntryId, entryId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// True when one of the contact's addresses equals the address, ignoring case.
        /// </summary>
        private static bool HasEmail(IContactContextMenu contact, string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return false;
            }
            return string.Equals(contact.Email1, address, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(contact.Email2, address, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(contact.Email3, address, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The digits of a number; empty for null.
        /// </summary>
        private static string Digits(string number)
        {
            return (number == null) ? string.Empty : new string(number.Where(char.IsDigit).ToArray());
        }
    }
}
