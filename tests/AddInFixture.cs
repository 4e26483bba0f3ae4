using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using OutlookHost;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2007.Tests
{
    /// <summary>
    /// The add-in loaded into the stand-in Outlook as the start loads it, on a UI thread with a message
    /// loop, logged in as extension 201 on an in-process stand-in PBX server (202 and 203 also exist).
    /// </summary>
    public sealed class AddInFixture : IDisposable
    {
        public AddInFixture()
        {
            this.ConfigFolder = Path.Combine(Path.GetTempPath(), "oi-tests-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", this.ConfigFolder);
            this.Pbx = new PbxServer.Server(0, new[] { "201:Alice:pw201", "202:Bob:pw202", "203:Carol:pw203" });
            this.Pbx.Start();
            this.WriteSettings("pw201");
            this.Host = HostSession.Start(null);
        }

        public string ConfigFolder { get; private set; }

        public PbxServer.Server Pbx { get; private set; }

        public HostSession Host { get; private set; }

        public string SettingsFile
        {
            get { return Path.Combine(this.ConfigFolder, "Lorvolin", "OutlookIntegration", "Settings.xml"); }
        }

        /// <summary>Runs a typed command of the start on the UI thread.</summary>
        public string Run(string command)
        {
            return this.Host.Execute(command);
        }

        /// <summary>Quits Outlook and starts it again with the same settings folder (and a store file, or none).</summary>
        public void Restart(string storeFile = null)
        {
            this.Run("quit");
            this.Host = HostSession.Start(storeFile);
        }

        /// <summary>Writes the settings that point the add-in at the stand-in server.</summary>
        public void WriteSettings(string password)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(this.SettingsFile));
            File.WriteAllText(this.SettingsFile, "<Settings><ServerAddress>127.0.0.1</ServerAddress><ServerPort>" + this.Pbx.Port
                + "</ServerPort><Extension>201</Extension><Password>" + password + "</Password></Settings>");
        }

        /// <summary>Polls the command's output until it contains the text, or fails after five seconds.</summary>
        public string WaitFor(string command, string text)
        {
            return this.Eventually(() => this.Run(command), output => output.Contains(text));
        }

        /// <summary>Polls the server's list of calls until it contains the text.</summary>
        public string WaitForCalls(string text)
        {
            return this.Eventually(() => this.Pbx.Execute("calls"), output => output.Contains(text));
        }

        /// <summary>Reads until the reading is done, or fails after five seconds; returns the last reading.</summary>
        public string Eventually(Func<string> read, Func<string, bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            string output = read();
            while (!done(output) && watch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(50);
                output = read();
            }
            Assert.True(done(output), output);
            return output;
        }

        /// <summary>The number of the first item whose line in the start's `items` contains the text.</summary>
        public string ItemNumber(string text)
        {
            return this.Run("items").Split('\n').First(line => line.Contains(text)).Split(' ')[0];
        }

        /// <summary>The number of the last item in the start's `items`.</summary>
        public string LastItem()
        {
            return this.Run("items").Split('\n').Length.ToString();
        }

        /// <summary>Closes the open item windows, at most ten.</summary>
        public void CloseWindows()
        {
            for (int i = 0; i < 10 && this.Run("windows").Contains("inspector"); i++)
            {
                this.Run("close");
            }
        }

        /// <summary>Runs the action and returns what the server logs until the awaited text and a little after.</summary>
        public string ServerLog(Action action, string awaited)
        {
            TextWriter before = this.Pbx.Log;
            StringWriter text = new StringWriter();
            TextWriter log = TextWriter.Synchronized(text);
            this.Pbx.Log = log;
            try
            {
                action();
                this.Eventually(() => { lock (log) { return text.ToString(); } }, output => output.Contains(awaited));
                Thread.Sleep(200);
                lock (log)
                {
                    return text.ToString();
                }
            }
            finally
            {
                this.Pbx.Log = before;
            }
        }

        public void Dispose()
        {
            this.Run("quit");
            this.Pbx.Stop();
        }
    }

    [CollectionDefinition("AddIn")]
    public class AddInCollection : ICollectionFixture<AddInFixture>
    {
    }
}
