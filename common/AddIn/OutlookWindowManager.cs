using System.Collections.Generic;

namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// Decides from a table how a window shows a feature for a kind of message.
    /// </summary>
    public sealed class OutlookWindowManager
    {
        private static readonly OutlookWindowManager instance = new OutlookWindowManager();

        /// <summary>
        /// The visible entries, keyed "window|feature|message type"; every other entry is hidden.
        /// </summary>
        private readonly Dictionary<string, DisplayType> table = new Dictionary<string, DisplayType>();

        private OutlookWindowManager()
        {
            this.Show("NS1000.ViewFax", "Fax", "FaxWithSound");
            this.Show("NS1000.PlayBackWithPhoneWithoutMenu", "Sound", "FaxWithSound");
            this.Show("NS1000.PlayBackWithPCWithoutMenu", "Sound", "FaxWithSound");
            this.Show("NS1000.PlayBackWithPhoneWithMenu", "DoubleSound");
            this.Show("NS1000.PlayBackWithPCWithMenu", "DoubleSound");
            this.Show("NS1000.Settings", "Fax", "FaxWithSound", "Sound", "DoubleSound");
        }

        /// <summary>
        /// The only instance.
        /// </summary>
        public static OutlookWindowManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// How the window shows the feature for the message type; Hidden when the table has no entry.
        /// </summary>
        public DisplayType CheckDisplay(string windowType, string featureName, string messageType)
        {
            DisplayType result;
            return this.table.TryGetValue(windowType + "|" + featureName + "|" + messageType, out result) ? result : DisplayType.Hidden;
        }

        /// <summary>
        /// Adds the inspector entries that show the feature for the message types.
        /// </summary>
        private void Show(string featureName, params string[] messageTypes)
        {
            foreach (string messageType in messageTypes)
            {
                this.table[WindowType.Inspector + "|" + featureName + "|" + messageType] = DisplayType.DisabledVisible;
            }
        }
    }
}
