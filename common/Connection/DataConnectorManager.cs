using System;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Connection
{
    /// <summary>
    /// Handles one line received from the PBX server, split into its TAB-separated fields.
    /// </summary>
    /// <param name="fields">The fields of the line; the first is the event name.</param>
    public delegate void LineReceivedEventHandler(string[] fields);

    /// <summary>
    /// Handles the end of the connection to the PBX server.
    /// </summary>
    public delegate void ConnectionClosedEventHandler();

    /// <summary>
    /// The connection to the PBX server: a TCP connection carrying UTF-8 lines whose fields are
    /// separated by TAB. One background thread reads the server's lines and raises LineReceived.
    /// </summary>
    public sealed class DataConnectorManager
    {
        private static readonly DataConnectorManager instance = new DataConnectorManager();

        /// <summary>
        /// Guards client and writer, so that a line is written whole and a connection closes once.
        /// </summary>
        private readonly object sync = new object();
        private TcpClient client;
        private StreamWriter writer;

        private DataConnectorManager()
        {
            this.ContactConnector = new ContactConnector(this);
        }

        /// <summary>
        /// The only instance.
        /// </summary>
        public static DataConnectorManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Answers the server's caller-name lookups.
        /// </summary>
        public ContactConnector ContactConnector { get; private set; }

        /// <summary>
        /// True while the connection to the server is open.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                lock (this.sync)
                {
                    return this.client != null;
                }
            }
        }

        /// <summary>
        /// Every line the server sends, on the reader thread.
        /// </summary>
        public event LineReceivedEventHandler LineReceived;

        /// <summary>
        /// The server went away or Disconnect was called; raised once per connection.
        /// </summary>
        public event ConnectionClosedEventHandler ConnectionClosed;

        /// <summary>
        /// Opens the connection to the server and starts the thread that reads its lines.
        /// An open connection is closed first.
        /// </summary>
        /// <param name="address">Server address</param>
        /// <param name="port">Server port</param>
        /// <returns>false when the server cannot be reached</returns>
        public bool Connect(string address, int port)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            this.Disconnect();
            TcpClient newClient = new TcpClient();
            try
            {
                newClient.Connect(address, port);
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), "cannot connect to " + address + ":" + port, ex);
                newClient.Close();
                DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                return false;
            }

            NetworkStream stream = newClient.GetStream();
            lock (this.sync)
            {
                this.client = newClient;
                this.writer = new StreamWriter(stream, new UTF8Encoding(false));
                this.writer.NewLine = "\n";
                this.writer.AutoFlush = true;
            }

            StreamReader reader = new StreamReader(stream, new UTF8Encoding(false));
            Thread readerThread = new Thread(() => this.ReadLines(newClient, reader));
            readerThread.IsBackground = true;
            readerThread.Name = "PBX connection reader";
            readerThread.Start();

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return true;
        }

        /// <summary>
        /// Closes the connection; raises ConnectionClosed when one was open.
        /// </summary>
        public void Disconnect()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            TcpClient current;
            lock (this.sync)
            {
                current = this.client;
            }

            if (current != null)
            {
                this.Close(current);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Sends one line made of the fields joined by TAB. Does nothing when not connected.
        /// </summary>
        /// <param name="fields">The request name and its arguments</param>
        public void Send(params string[] fields)
        {
            TcpClient current;
            lock (this.sync)
            {
                if (this.client == null)
                {
                    return;
                }

                current = this.client;
                try
                {
                    this.writer.WriteLine(string.Join("\t", fields));
                    DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), "sent ", fields[0]);
                    return;
                }
                catch (Exception ex)
                {
                    ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), "cannot send " + fields[0], ex);
                }
            }

            this.Close(current);
        }

        /// <summary>
        /// The reader thread: raises LineReceived (and the name lookups) for each line until the
        /// connection ends, then closes it.
        /// </summary>
        private void ReadLines(TcpClient owner, StreamReader reader)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), "received ", line.Replace('\t', ' '));
                    this.Dispatch(line.Split('\t'));
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }

            this.Close(owner);

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Raises LineReceived for one line, and the ContactConnector's lookup for NAMEQUERY and
        /// NAMEQUERIES. A handler's exception is logged and does not end the connection.
        /// </summary>
        private void Dispatch(string[] fields)
        {
            try
            {
                LineReceivedEventHandler handler = this.LineReceived;
                if (handler != null)
                {
                    handler(fields);
                }

                if (fields[0] == "NAMEQUERY" && fields.Length > 1)
                {
                    this.ContactConnector.RaiseGetOutlookContactName(fields[1]);
                }
                else if (fields[0] == "NAMEQUERIES")
                {
                    this.ContactConnector.RaiseGetOutlookContactNameList(fields);
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), "handler of " + fields[0] + " failed", ex);
            }
        }

        /// <summary>
        /// Closes the given connection if it is still the current one and raises ConnectionClosed.
        /// A handler's exception is logged, so that it cannot end the reader thread's process.
        /// </summary>
        private void Close(TcpClient owner)
        {
            lock (this.sync)
            {
                if (this.client != owner)
                {
                    return;
                }

                this.client = null;
                this.writer = null;
                owner.Close();
            }

            DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), "connection closed");

            try
            {
                ConnectionClosedEventHandler handler = this.ConnectionClosed;
                if (handler != null)
                {
                    handler();
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), "handler of ConnectionClosed failed", ex);
            }
        }
    }
}
