using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// The add-in's settings: string keys and values kept in Settings.xml in the folder
    /// ApplicationData\Lorvolin\OutlookIntegration, one element per key, e.g.
    /// &lt;Settings&gt;&lt;ServerPort&gt;5060&lt;/ServerPort&gt;&lt;/Settings&gt;. Number lists are stored
    /// oldest first, separated by "|".
    /// </summary>
    public class SettingsManager
    {
        /// <summary>
        /// The answer of GetData for a key that is not set.
        /// </summary>
        public const string NotSet = "NOTSET";

        /// <summary>
        /// The most numbers a history list keeps.
        /// </summary>
        private const int MaxNumbers = 10;

        private const char NumberSeparator = '|';

        private readonly object sync = new object();
        private readonly Dictionary<string, string> data = new Dictionary<string, string>();
        private readonly string filePath;

        /// <summary>
        /// Loads the settings file; a missing or unreadable file leaves every key unset.
        /// </summary>
        public SettingsManager()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.filePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Lorvolin", "OutlookIntegration", "Settings.xml");
            try
            {
                if (File.Exists(this.filePath))
                {
                    XmlDocument document = new XmlDocument();
                    document.Load(this.filePath);
                    foreach (XmlNode node in document.DocumentElement.ChildNodes)
                    {
                        if (node.NodeType == XmlNodeType.Element)
                        {
                            this.data[node.Name] = node.InnerText;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Raised after the transfer number list changed.
        /// </summary>
        public static event NumbersUpdatedEventHandler TransferNumbersUpdated;

        /// <summary>
        /// Raised after the dialled number list changed.
        /// </summary>
        public static event NumbersUpdatedEventHandler DialedNumbersUpdated;

        /// <summary>
        /// The address of the PBX's Web Maintenance Console; null when not set.
        /// </summary>
        public string GetWebMCUrl
        {
            get
            {
                string url = this.GetData("WebMCUrl");
                return (url == NotSet) ? null : url;
            }
        }

        /// <summary>
        /// The value of the key, or "NOTSET".
        /// </summary>
        public string GetData(string key)
        {
            lock (this.sync)
            {
                string value;
                return this.data.TryGetValue(key, out value) ? value : NotSet;
            }
        }

        /// <summary>
        /// Sets the value of the key in memory; Save writes it.
        /// </summary>
        public void SetData(string key, string value)
        {
            lock (this.sync)
            {
                this.data[key] = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Writes every setting to Settings.xml; a failure is logged.
        /// </summary>
        public void Save()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                XmlDocument document = new XmlDocument();
                document.AppendChild(document.CreateXmlDeclaration("1.0", "utf-8", null));
                XmlElement root = document.CreateElement("Settings");
                document.AppendChild(root);
                lock (this.sync)
                {
                    foreach (KeyValuePair<string, string> entry in this.data)
                    {
                        root.AppendChild(document.CreateElement(entry.Key)).InnerText = entry.Value;
                    }
                }
                Directory.CreateDirectory(Path.GetDirectoryName(this.filePath));
                document.Save(this.filePath);
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The dialled numbers, oldest first.
        /// </summary>
        public List<string> GetDialedNumbers()
        {
            return this.GetNumbers("DialedNumbers");
        }

        /// <summary>
        /// Puts the number last in the dialled numbers, saves and raises DialedNumbersUpdated.
        /// </summary>
        public void UpdateDialedNumber(string number)
        {
            RaiseUpdated(DialedNumbersUpdated, this.UpdateNumbers("DialedNumbers", number));
        }

        /// <summary>
        /// The transfer destinations, oldest first.
        /// </summary>
        public List<string> GetTransferNumbers()
        {
            return this.GetNumbers("TransferNumbers");
        }

        /// <summary>
        /// Puts the number last in the transfer destinations, saves and raises TransferNumbersUpdated.
        /// </summary>
        public void UpdateTransferNumber(string number)
        {
            RaiseUpdated(TransferNumbersUpdated, this.UpdateNumbers("TransferNumbers", number));
        }

        /// <summary>
        /// Reads a number list; empty when the key is not set.
        /// </summary>
        private List<string> GetNumbers(string key)
        {
            string value = this.GetData(key);
            if (value == NotSet)
            {
                return new List<string>();
            }
            return value.Split(new[] { NumberSeparator }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// Moves or appends the number to the end of the list, keeps the newest MaxNumbers, saves
        /// and returns the new list.
        /// </summary>
        private List<string> UpdateNumbers(string key, string number)
        {
            List<string> numbers;
            lock (this.sync)
            {
                numbers = this.GetNumbers(key);
                numbers.Remove(number);
                numbers.Add(number);
                if (numbers.Count > MaxNumbers)
                {
                    numbers.RemoveRange(0, numbers.Count - MaxNumbers);
                }
                this.SetData(key, string.Join(NumberSeparator.ToString(), numbers));
            }
            this.Save();
            return numbers;
        }

        /// <summary>
        /// Hands each handler a copy of the list.
        /// </summary>
        private static void RaiseUpdated(NumbersUpdatedEventHandler handler, List<string> numbers)
        {
            if (handler != null)
            {
                handler(new List<string>(numbers));
            }
        }
    }
}
