// Stand-in for the PBX's CTI server: keeps extensions, calls, the park slot and presence, and talks
// the line protocol of the add-in's connection (UTF-8 lines, fields separated by TAB).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PbxServer
{
    /// <summary>
    /// Stand-in for the PBX's CTI server. Listens on 127.0.0.1, answers the clients' requests from its
    /// state and takes console commands for the phone side through Execute.
    /// </summary>
    public class Server
    {
        /// <summary>
        /// The presence statuses a user may choose.
        /// </summary>
        private static readonly string[] Statuses = { "Available", "Busy", "Away", "Meeting", "DoNotDisturb" };

        /// <summary>
        /// Guards all state, the sending of events and the log.
        /// </summary>
        private readonly object sync = new object();
        private readonly List<Extension> extensions = new List<Extension>();
        private readonly List<Session> sessions = new List<Session>();
        private readonly List<Leg> legs = new List<Leg>();
        private readonly int requestedPort;
        private TcpListener listener;
        private int nextId = 1;

        /// <summary>
        /// The call waiting in the park slot, or null.
        /// </summary>
        private Parked parked;

        /// <summary>
        /// Creates the server.
        /// </summary>
        /// <param name="port">The port to listen on; 0 picks a free one (see Port)</param>
        /// <param name="extensionSpecs">Extensions as EXT:NAME:PASSWORD</param>
        public Server(int port, IEnumerable<string> extensionSpecs)
        {
            this.requestedPort = port;
            this.Log = TextWriter.Null;
            foreach (string spec in extensionSpecs)
            {
                string[] parts = spec.Split(new[] { ':' }, 3);
                this.extensions.Add(new Extension { Number = parts[0], Name = parts[1], Password = parts[2] });
            }
        }

        /// <summary>
        /// Where every request received, every event sent and each connection change is written.
        /// </summary>
        public TextWriter Log { get; set; }

        /// <summary>
        /// The port the server listens on, known after Start.
        /// </summary>
        public int Port { get; private set; }

        /// <summary>
        /// True between Start and Stop.
        /// </summary>
        public bool IsRunning { get; private set; }

        /// <summary>
        /// Starts listening on 127.0.0.1 and accepting clients.
        /// </summary>
        public void Start()
        {
            this.listener = new TcpListener(IPAddress.Loopback, this.requestedPort);
            this.listener.Start();
            this.Port = ((IPEndPoint)this.listener.LocalEndpoint).Port;
            this.IsRunning = true;
            Thread acceptThread = new Thread(this.AcceptClients);
            acceptThread.IsBackground = true;
            acceptThread.Start();
            this.Write("listening on 127.0.0.1:" + this.Port);
        }

        /// <summary>
        /// Stops listening and closes every client connection.
        /// </summary>
        public void Stop()
        {
            lock (this.sync)
            {
                this.IsRunning = false;
                this.listener.Stop();
                foreach (Session session in this.sessions.ToList())
                {
                    session.Client.Close();
                }

                this.sessions.Clear();
            }
        }

        /// <summary>
        /// Runs one console command for the phone side and answers what it did:
        /// ring FROM EXT, answer ID, hangup ID, status ID STATUS, presence EXT STATUS [MESSAGE],
        /// query NUMBER..., calls, quit.
        /// </summary>
        /// <param name="consoleCommand">The command line</param>
        /// <returns>The command's output</returns>
        public string Execute(string consoleCommand)
        {
            string[] words = consoleCommand.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                return string.Empty;
            }

            lock (this.sync)
            {
                Leg leg = words.Length > 1 ? this.legs.FirstOrDefault(l => l.Id == words[1]) : null;
                switch (words[0])
                {
                    case "ring":
                        Extension target = words.Length > 2 ? this.FindExtension(words[2]) : null;
                        if (target == null)
                        {
                            return "usage: ring FROM EXT (EXT a known extension)";
                        }

                        leg = this.NewLeg(target, "IncomingRinging", words[1]);
                        return "call " + leg.Id + ": " + words[1] + " rings at " + target.Number;
                    case "answer":
                        if (leg == null)
                        {
                            return "no call " + (words.Length > 1 ? words[1] : string.Empty);
                        }

                        this.Answer(leg);
                        return "call " + leg.Id + " Talking";
                    case "hangup":
                        if (leg == null)
                        {
                            return "no call " + (words.Length > 1 ? words[1] : string.Empty);
                        }

                        this.HangUp(leg);
                        return "call " + leg.Id + " Idle";
                    case "status":
                        if (leg == null || words.Length < 3)
                        {
                            return "usage: status ID STATUS (ID an active call)";
                        }

                        leg.Status = words[2];
                        if (leg.Status == "Idle")
                        {
                            this.End(leg);
                        }
                        else
                        {
                            this.Update(leg);
                        }

                        return "call " + leg.Id + " " + leg.Status;
                    case "presence":
                        Extension extension = words.Length > 2 ? this.FindExtension(words[1]) : null;
                        if (extension == null)
                        {
                            return "usage: presence EXT STATUS [MESSAGE]";
                        }

                        this.SetPresence(extension, words[2], string.Join(" ", words.Skip(3)));
                        return extension.Number + " " + extension.Status + " " + extension.Message;
                    case "query":
                        if (words.Length < 2)
                        {
                            return "usage: query NUMBER...";
                        }

                        string[] query = words.Length == 2 ? new[] { "NAMEQUERY", words[1] } : new[] { "NAMEQUERIES" }.Concat(words.Skip(1)).ToArray();
                        List<Session> loggedIn = this.sessions.Where(s => s.Extension != null).ToList();
                        foreach (Session session in loggedIn)
                        {
                            this.SendLine(session, query);
                        }

                        return "asked " + loggedIn.Count + " client(s)";
                    case "calls":
                        StringBuilder text = new StringBuilder();
                        foreach (Leg each in this.legs)
                        {
                            text.AppendLine(each.Id + " " + each.Extension.Number + " " + each.Status + " " + each.Number
                                + (each.Recording ? " recording" : string.Empty)
                                + (each.Peer != null ? " peer " + each.Peer.Id : string.Empty));
                        }

                        text.Append(this.parked != null ? "parked: " + this.parked.Number : "park slot empty");
                        return text.ToString();
                    case "quit":
                        this.Stop();
                        return "stopped";
                    default:
                        return "unknown command " + words[0];
                }
            }
        }

        private void AcceptClients()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = this.listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }

                Session session = new Session { Client = client };
                NetworkStream stream = client.GetStream();
                session.Writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\n", AutoFlush = true };
                lock (this.sync)
                {
                    this.sessions.Add(session);
                    this.Write("-- client connected");
                }

                Thread readerThread = new Thread(() => this.ReadRequests(session, new StreamReader(stream, new UTF8Encoding(false))));
                readerThread.IsBackground = true;
                readerThread.Start();
            }
        }

        private void ReadRequests(Session session, StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    lock (this.sync)
                    {
                        string[] fields = line.Split('\t');
                        this.Write("<- " + session.Label + " " + string.Join(" ", fields));
                        this.Handle(session, fields);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ObjectDisposedException)
            {
            }

            lock (this.sync)
            {
                if (this.sessions.Remove(session))
                {
                    this.Write("-- client " + session.Label + " disconnected");
                }

                session.Client.Close();
            }
        }

        /// <summary>
        /// Answers one request of a client.
        /// </summary>
        private void Handle(Session session, string[] fields)
        {
            string request = fields[0];
            string arg1 = fields.Length > 1 ? fields[1] : string.Empty;
            string arg2 = fields.Length > 2 ? fields[2] : string.Empty;
            if (request == "LOGIN")
            {
                this.Login(session, arg1, arg2);
                return;
            }

            Extension own = session.Extension;
            if (own == null)
            {
                this.SendLine(session, "ERROR", request, "not logged in");
                return;
            }

            Leg leg;
            switch (request)
            {
                case "LOGOUT":
                    session.Extension = null;
                    break;
                case "MAKECALL":
                    Extension target = this.FindExtension(arg1);
                    if (arg1.Length == 0 || target == own)
                    {
                        this.SendLine(session, "ERROR", request, "invalid number");
                        break;
                    }

                    leg = this.NewLeg(own, "OutgoingRinging", arg1);
                    if (target != null)
                    {
                        this.Connect(leg, this.NewLeg(target, "IncomingRinging", own.Number));
                    }

                    break;
                case "ANSWER":
                    leg = this.FindLeg(session, request, arg1, "IncomingRinging", "Recall");
                    if (leg != null)
                    {
                        this.Answer(leg);
                    }

                    break;
                case "HANGUP":
                    leg = this.FindLeg(session, request, arg1);
                    if (leg != null)
                    {
                        this.HangUp(leg);
                    }

                    break;
                case "HOLD":
                    leg = this.FindLeg(session, request, arg1, "Talking");
                    if (leg != null)
                    {
                        leg.Status = "Hold";
                        this.Update(leg);
                    }

                    break;
                case "RETRIEVE":
                    leg = this.FindLeg(session, request, arg1, "Hold");
                    if (leg != null)
                    {
                        leg.Status = "Talking";
                        this.Update(leg);
                    }

                    break;
                case "PARK":
                    leg = this.FindLeg(session, request, arg1, "Talking", "Hold");
                    if (leg != null)
                    {
                        this.Park(session, request, leg);
                    }

                    break;
                case "PARKRETRIEVE":
                    this.ParkRetrieve(session, own);
                    break;
                case "REDIRECT":
                    leg = this.FindLeg(session, request, arg1, "IncomingRinging", "Recall");
                    if (leg != null)
                    {
                        this.HandOver(session, request, leg, arg2);
                    }

                    break;
                case "TRANSFER":
                    leg = this.FindLeg(session, request, arg1, "Talking", "Hold");
                    if (leg != null)
                    {
                        this.HandOver(session, request, leg, arg2);
                    }

                    break;
                case "TRANSFERVM":
                    leg = this.FindLeg(session, request, arg1, "IncomingRinging", "Recall", "Talking", "Hold");
                    if (leg != null)
                    {
                        Leg peer = leg.Peer;
                        this.End(leg);
                        if (peer != null)
                        {
                            peer.Status = "Talking";
                            peer.Number = VoiceMailNumber(own);
                            this.Update(peer);
                        }
                    }

                    break;
                case "RECORDVM":
                    leg = this.FindLeg(session, request, arg1, "Talking", "Hold");
                    if (leg != null)
                    {
                        leg.Recording = !leg.Recording;
                        this.Update(leg);
                    }

                    break;
                case "PRESENCE":
                    if (!Statuses.Contains(arg1))
                    {
                        this.SendLine(session, "ERROR", request, "unknown status");
                        break;
                    }

                    this.SetPresence(own, arg1, arg2);
                    break;
                case "PLAYVM":
                    this.Write("-- " + own.Number + " plays voice message " + arg1);
                    this.NewLeg(own, "IncomingRinging", VoiceMailNumber(own));
                    break;
                case "NAME":
                case "NAMES":
                    break;
                default:
                    this.SendLine(session, "ERROR", request, "unknown request");
                    break;
            }
        }

        private void Login(Session session, string number, string password)
        {
            Extension extension = this.FindExtension(number);
            if (extension == null || extension.Password != password)
            {
                this.SendLine(session, "LOGIN", "NG", extension == null ? "unknown extension" : "wrong password");
                return;
            }

            foreach (Session other in this.sessions.Where(s => s.Extension == extension))
            {
                other.Extension = null;
            }

            session.Extension = extension;
            this.SendLine(session, "LOGIN", "OK", extension.Name);
            this.SendLine(session, new[] { "STATUSLIST" }.Concat(Statuses).ToArray());
            foreach (Extension each in this.extensions)
            {
                this.SendLine(session, PresenceLine(each));
            }

            foreach (Leg leg in this.legs.Where(l => l.Extension == extension))
            {
                this.SendLine(session, CallLine(leg, string.Empty));
            }
        }

        /// <summary>
        /// Finds this extension's call by id, or with an empty id its latest call in one of the
        /// statuses; sends ERROR and answers null when there is none or its status does not fit.
        /// </summary>
        private Leg FindLeg(Session session, string request, string id, params string[] statuses)
        {
            Leg leg;
            if (id.Length == 0)
            {
                leg = this.legs.LastOrDefault(l => l.Extension == session.Extension && (statuses.Length == 0 || statuses.Contains(l.Status)));
                if (leg == null)
                {
                    this.SendLine(session, "ERROR", request, "no current call");
                }

                return leg;
            }

            leg = this.legs.FirstOrDefault(l => l.Id == id && l.Extension == session.Extension);
            if (leg == null)
            {
                this.SendLine(session, "ERROR", request, "unknown call id");
            }
            else if (statuses.Length > 0 && !statuses.Contains(leg.Status))
            {
                this.SendLine(session, "ERROR", request, "call is " + leg.Status);
                leg = null;
            }

            return leg;
        }

        /// <summary>
        /// The call's extension picks up (or the called party answers): both ends talk.
        /// </summary>
        private void Answer(Leg leg)
        {
            leg.Status = "Talking";
            this.Update(leg);
            if (leg.Peer != null)
            {
                leg.Peer.Status = "Talking";
                this.Update(leg.Peer);
            }
        }

        /// <summary>
        /// Ends the call at both ends.
        /// </summary>
        private void HangUp(Leg leg)
        {
            Leg peer = leg.Peer;
            this.End(leg);
            if (peer != null)
            {
                this.End(peer);
            }
        }

        /// <summary>
        /// The call leaves this extension and rings at number (REDIRECT, TRANSFER).
        /// </summary>
        private void HandOver(Session session, string request, Leg leg, string number)
        {
            Extension target = this.FindExtension(number);
            if (number.Length == 0 || target == leg.Extension)
            {
                this.SendLine(session, "ERROR", request, "invalid number");
                return;
            }

            Leg peer = leg.Peer;
            string party = peer != null ? peer.Extension.Number : leg.Number;
            this.End(leg);
            Leg ringing = target != null ? this.NewLeg(target, "IncomingRinging", party) : null;
            if (peer != null)
            {
                peer.Status = "OutgoingRinging";
                peer.Number = number;
                this.Update(peer);
                if (ringing != null)
                {
                    this.Connect(peer, ringing);
                }
            }
        }

        /// <summary>
        /// Puts the other party of this extension's call into the park slot; the call goes idle here.
        /// </summary>
        private void Park(Session session, string request, Leg leg)
        {
            if (this.parked != null)
            {
                this.SendLine(session, "ERROR", request, "park slot busy");
                return;
            }

            Leg peer = leg.Peer;
            this.parked = new Parked { Peer = peer, Number = peer != null ? peer.Extension.Number : leg.Number, OldId = leg.Id };
            this.End(leg);
            if (peer != null)
            {
                peer.Status = "Hold";
                this.Update(peer);
            }
        }

        /// <summary>
        /// Picks up the parked call as a new call of this extension, else parks its talking call.
        /// </summary>
        private void ParkRetrieve(Session session, Extension own)
        {
            if (this.parked == null)
            {
                Leg talking = this.legs.LastOrDefault(l => l.Extension == own && l.Status == "Talking");
                if (talking == null)
                {
                    this.SendLine(session, "ERROR", "PARKRETRIEVE", "nothing parked");
                    return;
                }

                this.Park(session, "PARKRETRIEVE", talking);
                return;
            }

            Parked call = this.parked;
            this.parked = null;
            Leg leg = this.NewLeg(own, "Talking", call.Number, call.OldId);
            if (call.Peer != null)
            {
                call.Peer.Status = "Talking";
                call.Peer.Number = own.Number;
                this.Update(call.Peer);
                this.Connect(leg, call.Peer);
            }
        }

        private void SetPresence(Extension extension, string status, string message)
        {
            extension.Status = status;
            extension.Message = message;
            foreach (Session session in this.sessions.Where(s => s.Extension != null).ToList())
            {
                this.SendLine(session, PresenceLine(extension));
            }
        }

        /// <summary>
        /// Creates a call of the extension and sends its first CALL line (with oldid when it replaces one).
        /// </summary>
        private Leg NewLeg(Extension extension, string status, string number, string oldId = "")
        {
            Leg leg = new Leg { Id = (this.nextId++).ToString(), Extension = extension, Status = status, Number = number };
            this.legs.Add(leg);
            this.Update(leg, oldId);
            return leg;
        }

        private void Connect(Leg a, Leg b)
        {
            a.Peer = b;
            b.Peer = a;
        }

        /// <summary>
        /// The call goes idle for its extension and is forgotten; the other party stays alone.
        /// </summary>
        private void End(Leg leg)
        {
            leg.Status = "Idle";
            this.Update(leg);
            this.legs.Remove(leg);
            if (leg.Peer != null)
            {
                leg.Peer.Peer = null;
            }

            if (this.parked != null && this.parked.Peer == leg)
            {
                this.parked = null;
            }
        }

        /// <summary>
        /// Sends the call's CALL line to the client logged in as its extension, if any.
        /// </summary>
        private void Update(Leg leg, string oldId = "")
        {
            foreach (Session session in this.sessions.Where(s => s.Extension == leg.Extension).ToList())
            {
                this.SendLine(session, CallLine(leg, oldId));
            }
        }

        private void SendLine(Session session, params string[] fields)
        {
            this.Write("-> " + session.Label + " " + string.Join(" ", fields));
            try
            {
                session.Writer.WriteLine(string.Join("\t", fields));
            }
            catch (Exception)
            {
                this.sessions.Remove(session);
                session.Client.Close();
            }
        }

        private void Write(string text)
        {
            lock (this.sync)
            {
                this.Log.WriteLine(text);
                this.Log.Flush();
            }
        }

        private Extension FindExtension(string number)
        {
            return this.extensions.FirstOrDefault(e => e.Number == number);
        }

        private static string VoiceMailNumber(Extension extension)
        {
            return "VM" + extension.Number;
        }

        private static string[] CallLine(Leg leg, string oldId)
        {
            return new[] { "CALL", leg.Id, leg.Status, leg.Number, leg.Recording ? "recording" : string.Empty, oldId };
        }

        private static string[] PresenceLine(Extension extension)
        {
            return new[] { "PRESENCE", extension.Number, extension.Name, extension.Status, extension.Message };
        }

        /// <summary>
        /// An extension of the PBX and its presence.
        /// </summary>
        private class Extension
        {
            public string Number;
            public string Name;
            public string Password;
            public string Status = "Available";
            public string Message = string.Empty;
        }

        /// <summary>
        /// A client connection and the extension logged in on it (null before LOGIN and after LOGOUT).
        /// </summary>
        private class Session
        {
            public TcpClient Client;
            public StreamWriter Writer;
            public Extension Extension;

            public string Label
            {
                get { return this.Extension != null ? this.Extension.Number : "-"; }
            }
        }

        /// <summary>
        /// One extension's end of a call: its own id and status, and the other party's number.
        /// Peer is the other end when that is an extension too.
        /// </summary>
        private class Leg
        {
            public string Id;
            public Extension Extension;
            public string Status;
            public string Number;
            public bool Recording;
            public Leg Peer;
        }

        /// <summary>
        /// The call in the park slot: the waiting party's number, its end when it is an extension,
        /// and the id the call had when it was parked.
        /// </summary>
        private class Parked
        {
            public Leg Peer;
            public string Number;
            public string OldId;
        }
    }
}
