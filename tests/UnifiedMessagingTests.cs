using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2007.Tests
{
    /// <summary>
    /// The Unified Messaging group in read windows of mails from the voicemail system. On this machine the
    /// system has no program for .wav/.tif files or web addresses, so opening them fails; a saved file made
    /// executable (and a console address naming such a file) starts, which makes the success path observable.
    /// </summary>
    [Collection("AddIn")]
    public sealed class UnifiedMessagingTests : IDisposable
    {
        private const string Voicemail = "\"Voicemail <vm@pbx.local>\"";
        private readonly AddInFixture fixture;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "um-" + Guid.NewGuid().ToString("N"));

        public UnifiedMessagingTests(AddInFixture fixture)
        {
            this.fixture = fixture;
            Directory.CreateDirectory(this.folder);
        }

        [Fact]
        public void GroupShowsOnlyForVoicemailSystemMails()
        {
            Assert.Contains("group Unified Messaging label=\"Unified Messaging\" visible=true", this.Open(Voicemail, "X-Mailer=NS1000 UM", "a1.wav"));
            this.CloseAll();
            Assert.Contains("group Unified Messaging label=\"Unified Messaging\" visible=false", this.Open("\"Bob <bob@x.local>\"", "X-Mailer=Mailer 2", "a1.wav"));
        }

        [Fact]
        public void FaxMailViewsTheSavedFax()
        {
            string ribbon = this.Open(Voicemail, "X-Mailer=NS1000", "f1.tif");
            AssertShown(ribbon, "ViewFax", "Settings");
            string marker = this.MakeRunnable("f1.tif");
            Assert.Equal("pressed ViewFax", this.fixture.Run("press ViewFax"));
            Assert.Equal(Saved("f1.tif"), WaitForFile(marker));
        }

        [Fact]
        public void FailedFaxViewShowsTheMessage()
        {
            this.Open(Voicemail, "X-Mailer=NS1000", "f2.tiff");
            this.AssertErrorBox("press ViewFax", "The fax could not be opened.");
        }

        [Fact]
        public void OneVoiceFilePlaysOnPhoneAndPc()
        {
            string ribbon = this.Open(Voicemail, "X-Mailer=NS1000", "v1.wav");
            AssertShown(ribbon, "PlayBackWithPhoneWithoutMenu", "PlayBackWithPCWithoutMenu", "Settings");
            Assert.Contains("201 plays voice message v1.wav", this.PlayOnPhone("press PlayBackWithPhoneWithoutMenu"));
            this.AssertErrorBox("press PlayBackWithPCWithoutMenu", "The voice message could not be played.");
        }

        [Fact]
        public void FaxWithVoiceOffersViewFaxAndBothPlays()
        {
            string ribbon = this.Open(Voicemail, "X-Mailer=NS1000", "f3.tif", "v3.wav");
            AssertShown(ribbon, "ViewFax", "PlayBackWithPhoneWithoutMenu", "PlayBackWithPCWithoutMenu", "Settings");
            string marker = this.MakeRunnable("v3.wav");
            this.fixture.Run("press PlayBackWithPCWithoutMenu");
            Assert.Equal(Saved("v3.wav"), WaitForFile(marker));
        }

        [Fact]
        public void TwoVoiceFilesPlayFromMenus()
        {
            string ribbon = this.Open(Voicemail, "X-Mailer=NS1000", "first.wav", "second.wav");
            AssertShown(ribbon, "PlayBackWithPhoneWithMenu", "PlayBackWithPCWithMenu", "Settings");
            Assert.Equal("first.wav label=\"first\"" + Environment.NewLine + "second.wav label=\"second\"", this.fixture.Run("menu PlayBackWithPhoneWithMenu"));
            Assert.Contains("label=\"second\"", this.fixture.Run("menu PlayBackWithPCWithMenu"));
            Assert.Contains("201 plays voice message second.wav", this.PlayOnPhone("pick PlayBackWithPhoneWithMenu second"));
            string marker = this.MakeRunnable("second.wav");
            this.fixture.Run("pick PlayBackWithPCWithMenu second");
            Assert.Equal(Saved("second.wav"), WaitForFile(marker));
        }

        [Fact]
        public void SettingsWithoutUrlShowsTheMessage()
        {
            this.Open(Voicemail, "X-Mailer=NS1000", "f4.tif");
            this.AssertErrorBox("press Settings", "The address of the Web Maintenance Console is not set.");
        }

        [Fact]
        public void SettingsOpensTheWebMaintenanceConsole()
        {
            string console = Path.Combine(this.folder, "webmc");
            string marker = WriteScript(console);
            string settings = File.ReadAllText(this.fixture.SettingsFile);
            File.WriteAllText(this.fixture.SettingsFile, settings.Replace("</Settings>", "<WebMCUrl>" + console + "</WebMCUrl></Settings>"));
            try
            {
                this.fixture.Restart();
                this.Open(Voicemail, "X-Mailer=NS1000", "f5.tif");
                Assert.Equal("pressed Settings", this.fixture.Run("press Settings"));
                Assert.Equal(console, WaitForFile(marker));
            }
            finally
            {
                this.CloseAll();
                File.WriteAllText(this.fixture.SettingsFile, settings);
                this.fixture.Restart();
            }
        }

        [Fact]
        public void ContactListsTheCallerAndNeedsCallerId()
        {
            this.fixture.Run("contact \"Una Caller\" 3344 una@caller.local");
            try
            {
                string ribbon = this.Open(Voicemail, "X-Mailer=NS1000", "Caller-ID=3344", "v6.wav");
                Assert.Contains("dynamicMenu Contact label=\"Contact\" visible=true enabled=true", ribbon);
                Assert.Contains("una@caller.local", this.fixture.Run("menu Contact"));
                this.CloseAll();
                ribbon = this.Open(Voicemail, "X-Mailer=NS1000", "v7.wav");
                Assert.Contains("dynamicMenu Contact label=\"Contact\" visible=true enabled=false", ribbon);
            }
            finally
            {
                this.CloseAll();
                string[] items = this.fixture.Run("items").Split('\n');
                this.fixture.Run("delete " + items.First(l => l.Contains("Una Caller")).Split(' ')[0]);
            }
        }

        public void Dispose()
        {
            this.CloseAll();
            foreach (string file in Directory.GetFiles(this.folder))
            {
                File.Delete(Saved(Path.GetFileName(file)));
            }
            Directory.Delete(this.folder, true);
        }

        private static string Saved(string name)
        {
            return Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache), name));
        }

        private static void AssertShown(string ribbon, params string[] shown)
        {
            string[] all = { "ViewFax", "PlayBackWithPhoneWithMenu", "PlayBackWithPCWithMenu", "PlayBackWithPhoneWithoutMenu", "PlayBackWithPCWithoutMenu", "Settings" };
            foreach (string tag in all)
            {
                Assert.Contains(" " + tag + " label=", ribbon);
                string line = ribbon.Split('\n').First(l => l.Contains(" " + tag + " label="));
                Assert.True(line.Contains("visible=" + (shown.Contains(tag) ? "true" : "false")), line);
            }
        }

        /// <summary>Writes an executable script that records its own path; returns the record's path.</summary>
        private static string WriteScript(string path)
        {
            string marker = path + ".ran";
            File.WriteAllText(path, "#!/bin/sh\necho \"$0\" > \"" + marker + "\"\n");
            Chmod(path);
            return marker;
        }

        private static void Chmod(string path)
        {
            using (Process chmod = Process.Start(new ProcessStartInfo("chmod", "+x \"" + path + "\"") { UseShellExecute = false }))
            {
                chmod.WaitForExit();
            }
        }

        private static string WaitForFile(string path)
        {
            for (int i = 0; i < 100 && !File.Exists(path); i++)
            {
                Thread.Sleep(50);
            }
            Thread.Sleep(100);
            return File.ReadAllText(path).Trim();
        }

        /// <summary>Receives a mail with attachments (the file names among the fields) and opens it; returns its ribbon.</summary>
        private string Open(string from, params string[] fields)
        {
            string command = "mail " + from + " \"Message\"";
            foreach (string field in fields)
            {
                if (field.Contains('='))
                {
                    command += " \"" + field + "\"";
                }
                else
                {
                    string source = Path.Combine(this.folder, field);
                    WriteScript(source);
                    command += " \"attach=" + source + "\"";
                }
            }
            this.fixture.Run(command);
            int count = this.fixture.Run("items").Split('\n').Length;
            this.fixture.Run("open " + count);
            return this.fixture.Run("ribbon");
        }

        /// <summary>Makes the saved copy of an attachment executable; returns where it records that it ran.</summary>
        private string MakeRunnable(string name)
        {
            Assert.True(File.Exists(Saved(name)), Saved(name));
            Chmod(Saved(name));
            return Path.Combine(this.folder, name) + ".ran";
        }

        private void AssertErrorBox(string command, string message)
        {
            Assert.Equal("(a dialog waits: see forms)", this.fixture.Run(command));
            string forms = this.fixture.Run("forms");
            Assert.Contains("form \"Error\" (dialog)", forms);
            Assert.Contains(message, forms);
            this.fixture.Run("button OK");
        }

        /// <summary>Runs the command, hangs up the call it rings and returns what the server logged.</summary>
        private string PlayOnPhone(string command)
        {
            StringWriter log = new StringWriter();
            TextWriter old = this.fixture.Pbx.Log;
            this.fixture.Pbx.Log = log;
            try
            {
                this.fixture.Run(command);
                this.fixture.WaitFor("windows", "VM201");
                string call = this.fixture.Pbx.Execute("calls").Split('\n').First(l => l.Contains(" VM201"));
                this.fixture.Pbx.Execute("hangup " + call.Split(' ')[0]);
                for (int i = 0; i < 100 && this.fixture.Run("windows").Contains("VM201"); i++)
                {
                    Thread.Sleep(50);
                }
                return log.ToString();
            }
            finally
            {
                this.fixture.Pbx.Log = old;
            }
        }

        private void CloseAll()
        {
            for (int i = 0; i < 10 && this.fixture.Run("windows").Contains("inspector"); i++)
            {
                this.fixture.Run("close");
            }
        }
    }
}
