using System.Collections.Generic;

namespace Lorvolin.CA.OutlookIntegrationCommon.Connection
{
    /// <summary>
    /// Handles the server's question for the Outlook contact name behind one number.
    /// </summary>
    /// <param name="callerNumber">The number to look up</param>
    public delegate void GetOutlookContactNameEventHandler(string callerNumber);

    /// <summary>
    /// Handles the server's question for the Outlook contact names behind several numbers.
    /// </summary>
    /// <param name="callerNumbers">The numbers to look up</param>
    public delegate void GetOutlookContactNameListEventHandler(List<string> callerNumbers);

    /// <summary>
    /// Carries the server's caller-name lookups (NAMEQUERY, NAMEQUERIES) to the add-in and its
    /// answers (NAME, NAMES) back to the server.
    /// </summary>
    public sealed class ContactConnector
    {
        private readonly DataConnectorManager manager;

        internal ContactConnector(DataConnectorManager manager)
        {
            this.manager = manager;
        }

        /// <summary>
        /// The server asks for the name behind one number (NAMEQUERY), on the reader thread.
        /// </summary>
        public event GetOutlookContactNameEventHandler NotifyGetOutlookContactName;

        /// <summary>
        /// The server asks for the names behind several numbers (NAMEQUERIES), on the reader thread.
        /// </summary>
        public event GetOutlookContactNameListEventHandler NotifyGetOutlookContactNameList;

        /// <summary>
        /// Sends NAME number name; an empty name means no contact matches.
        /// </summary>
        /// <param name="callerNumber">The number asked for</param>
        /// <param name="name">The contact's name or empty</param>
        public void GetOutlookContactNameResponse(string callerNumber, string name)
        {
            this.manager.Send("NAME", callerNumber, name);
        }

        /// <summary>
        /// Sends NAMES number name number name ...; an empty name means no contact matches.
        /// </summary>
        /// <param name="numberToName">The names by number</param>
        public void GetOutlookContactNameListResponse(Dictionary<string, string> numberToName)
        {
            List<string> fields = new List<string>();
            fields.Add("NAMES");
            foreach (KeyValuePair<string, string> pair in numberToName)
            {
                fields.Add(pair.Key);
                fields.Add(pair.Value);
            }

            this.manager.Send(fields.ToArray());
        }

        /// <summary>
        /// Raises NotifyGetOutlookContactName.
        /// </summary>
        internal void RaiseGetOutlookContactName(string callerNumber)
        {
            GetOutlookContactNameEventHandler handler = this.NotifyGetOutlookContactName;
            if (handler != null)
            {
                handler(callerNumber);
            }
        }

        /// <summary>
        /// Raises NotifyGetOutlookContactNameList with the fields after NAMEQUERIES.
        /// </summary>
        internal void RaiseGetOutlookContactNameList(string[] fields)
        {
            GetOutlookContactNameListEventHandler handler = this.NotifyGetOutlookContactNameList;
            if (handler != null)
            {
                List<string> numbers = new List<string>(fields);
                numbers.RemoveAt(0);
                handler(numbers);
            }
        }
    }
}
