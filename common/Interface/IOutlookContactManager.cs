using System;
using System.Collections.Generic;

namespace Lorvolin.CA.OutlookIntegrationCommon.Interface
{
    /// <summary>
    /// Access to the Outlook contacts kept in memory.
    /// </summary>
    public interface IOutlookContactManager
    {
        /// <summary>
        /// Loads the contacts and starts following their changes.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Stops following the contacts and empties the cache.
        /// </summary>
        void Deinitialize();

        /// <summary>
        /// Every cached contact with a phone number matching the number; never null.
        /// </summary>
        List<IContactContextMenu> GetAllOutlookContactInfoByNumber(string number);

        /// <summary>
        /// Every cached contact with an e-mail address equal to the address; never null.
        /// </summary>
        List<IContactContextMenu> GetAllOutlookContactInfoByEmail(string address);

        /// <summary>
        /// The Outlook contact item with that entry id, or null.
        /// </summary>
        object GetOutlookContactItemByEntryId(string entryId);

        /// <summary>
        /// Called when an inspector is wrapped.
        /// </summary>
        void AddInspector(object wrappedInspector);

        /// <summary>
        /// Called when a wrapped inspector closes.
        /// </summary>
        void RemoveInspector(Guid wrappedInspectorGuid);

        /// <summary>
        /// Called when an explorer is wrapped.
        /// </summary>
        void AddExplorer(object wrappedExplorer);

        /// <summary>
        /// Called when a wrapped explorer closes.
        /// </summary>
        void RemoveExplorer(Guid wrappedExplorerGuid);
    }
}
