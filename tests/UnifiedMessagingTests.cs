/*
 * Tests for the Unified Messaging ribbon group on mails from the voicemail system. The constructor
 * creates a unique temporary folder with a bin directory holding a shell script named xdg-open,
 * makes it executable and puts it first on PATH, so opening a file or address writes that argument
 * into the record file. Open writes each attachment into the folder, receives and opens the mail,
 * and returns the ribbon dump. Opened and PlayOnPhone then press buttons and read what the script
 * recorded or what the PBX logged. Saved gives the expected path of a saved attachment copy, and
 * Dispose deletes those copies, the folder and the PATH change.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2007.Tests
{
    /// <summary>
    /// The Unified Messaging group in read windows of mails from the voicemail system. Files and addresses are
    /// opened through xdg-open; the tests put their own xdg-open first on PATH, which records its argument.
    /// </summary>
    [Collection("AddIn")]
    public sealed class UnifiedMessagingTests : IDisposable
    {
        /// <summary>
        /// Quoted so the display name and address travel as one command argument.
        /// </summary>
        private const string Voicemail = "\"Voicemail <vm@pbx.local>\"";
        private readonly AddInFixture fixture;
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "um-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The PATH at construction time, restored by Dispose and extended by the constructor.
        /// </summary>
        private readonly string path = Environment.GetEnvironmentVariable("PATH");

        public UnifiedMessagingTests(AddInFixture fixture)
        {
            this.fixture = fixture;
            string programs = Path.Combine(this.folder, "bin");
            Directory.CreateDirectory(programs);
            string xdgOpen = Path.Combine(programs, "xdg-open");
            // printf '%s' writes the first argument with no trailing newline, so Opened can
            // compare it exactly.
            File.WriteAllText(xdgOpen, "#!/bin/sh\nprintf '%s' \"$1\" > \"" + this.Record + "\"\n");
            // Running chmod directly and waiting for it to exit ensures the script is executable
            // before any test presses a button.
            using (Process chmod = Process.Start(new ProcessStartInfo("chmod", "+x \"" + xdgOpen + "\"") { UseShellExecute = false }))
            {
                chmod.WaitForExit();
            }
            // The colon-separated, Unix-style PATH puts the script's directory ahead of any system
            // xdg-open.
            Environment.SetEnvironmentVariable("PATH", programs + ":" + this.path);
        }

        /// <summary>Where the tests' xdg-open writes its argument.</summary>
        private string Record
        {
            get { return Path.Combine(this.folder, "opened"); }
        }

        [Fact]
        public void GroupShowsOnlyForVoicemailSystemMails()
        {
            Assert.Contains("group Unified Messaging label=\"Unified Messaging\" visible=true", this.Open(Voicemail, "X-Mailer=NS1000 UM", "a1.wav"));
            this.fixture.CloseWindows();
            // This mail differs from the first in both sender and X-Mailer, and the group is
            // hidden.
            Assert.Contains("group Unified Messaging label=\"Unified Messaging\" visible=false", this.Open("\"Bob <bob@x.local>\"", "X-Mailer=Mailer 2", "a1.wav"));
        }

        [Fact]
        public void FaxMailViewsTheSavedFax()
        {
            string ribbon = this.Open(Voicemail, "X-Mailer=NS1000", "f1.tif");
            AssertShown(ribbon, "ViewFax", "Settings");
            // View Fax hands xdg-open the full path of the fax's saved copy.
            Assert.Equal(Saved("f1.tif"), this.Opened("press ViewFax"));
        }

        [Fact]
        public void FailedFaxViewShowsTheMessage()
        {
            this.Open(Voicemail, "X-Mailer=NS1000", "f2.tiff");
            // The folder holds only the attachments, the record and the bin directory, so no
            // xdg-open can be found and the view fails.
            Environment.SetEnvironmentVariable("PATH", this.folder);
            this.AssertErrorBox("press ViewFax", "The fax could not be opened.");
        }

        [Fact]
        public void OneVoiceFilePlaysOnPhoneAndPc()
        {
            string ribbon = this.Open(Voicemail, "X-Mailer=NS1000", "v1.wav");
            // A single voice file gives the menu-less play buttons.
            AssertShown(ribbon, "PlayBackWithPhoneWithoutMenu", "PlayBackWithPCWithoutMenu", "Settings");
            Assert.Contains("201 plays voice message v1.wav", this.PlayOnPhone("press PlayBackWithPhoneWithoutMenu"));
            Assert.Equal(Saved("v1.wav"), this.Opened("press PlayBackWithPCWithoutMenu"));
        }

        [Fact]
        public void FaxWithVoiceOffersViewFaxAndBothPlays()
        {
            string ribbon = this.Open(Voicemail, "X-Mailer=NS1000", "f3.tif", "v3.wav");
            AssertShown(ribbon, "ViewFax", "PlayBackWithPhoneWithoutMenu", "PlayBackWithPCWithoutMenu", "Settings");
        }

        [Fact]
        public void TwoVoiceFilesPlayFromMenus()
        {
            string ribbon = this.Open(Voicemail, "X-Mailer=NS1000", "first.wav", "second.wav");
            // Two voice files switch to the menu variants, one entry per file, labelled by the
            // name without its extension.
            AssertShown(ribbon, "PlayBackWithPhoneWithMenu", "PlayBackWithPCWithMenu", "Settings");
            Assert.Equal("first.wav label=\"first\"" + Environment.NewLine + "second.wav label=\"second\"", this.fixture.Run("menu PlayBackWithPhoneWithMenu"));
            Assert.Contains("label=\"second\"", this.fixture.Run("menu PlayBackWithPCWithMenu"));
            Assert.Contains("201 plays voice message second.wav", this.PlayOnPhone("pick PlayBackWithPhoneWithMenu second"));
            Assert.Equal(Saved("second.wav"), this.Opened("pick PlayBackWithPCWithMenu second"));
        }

        [Fact]
        public void TwoVoiceFilesOfOneNameAreSavedApart()
        {
            // A second attachment also named twin.wav but from another directory, with the content
            // "other twin"; Open gives the first twin.wav its own name as content.
            string other = Path.Combine(this.folder, "other");
            Directory.CreateDirectory(other);
            File.WriteAllText(Path.Combine(other, "twin.wav"), "other twin");
            this.Open(Voicemail, "X-Mailer=NS1000", "twin.wav", "attach=" + Path.Combine(other, "twin.wav"));
            // Each menu line begins with the saved copy's path, followed by " label=".
            string[] saved = this.fixture.Run("menu PlayBackWithPCWithMenu").Split('\n').Select(line => line.Substring(0, line.IndexOf(" label="))).ToArray();
            try
            {
                // Distinct contents in the two copies show that neither overwrote the other.
                Assert.Equal(new[] { "twin.wav", "other twin" }, saved.Select(File.ReadAllText));
            }
            finally
            {
                // Dispose deletes only Saved copies named after files directly in the folder, so
                // the second copy, and its separate directory if any, are removed here.
                File.Delete(saved[1]);
                if (Path.GetDirectoryName(saved[1]) != Path.GetDirectoryName(saved[0]))
                {
                    Directory.Delete(Path.GetDirectoryName(saved[1]));
                }
            }
        }

        [Fact]
        public void VoiceFileThatCouldNotBeSavedIsNotOffered()
        {
            // A directory already occupies the path where unsaved.wav's copy would go, so saving
            // it fails and only saved.wav may appear in the menu.
            Directory.CreateDirectory(Saved("unsaved.wav"));
            try
            {
                this.Open(Voicemail, "X-Mailer=NS1000", "unsaved.wav", "saved.wav");
                Assert.Equal(Saved("saved.wav") + " label=\"saved\"", this.fixture.Run("menu PlayBackWithPCWithMenu"));
            }
            finally
            {
                // Removed here, before Dispose calls File.Delete on this same path for the
                // unsaved.wav file in the folder.
                Directory.Delete(Saved("unsaved.wav"));
            }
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
            string settings = File.ReadAllText(this.fixture.SettingsFile);
            // Adds a WebMCUrl element to the settings; the restart makes the add-in read it, and
            // the finally block writes back the original text and restarts again.
            File.WriteAllText(this.fixture.SettingsFile, settings.Replace("</Settings>", "<WebMCUrl>http://127.0.0.1/mc</WebMCUrl></Settings>"));
            try
            {
                this.fixture.Restart();
                this.Open(Voicemail, "X-Mailer=NS1000", "f5.tif");
                Assert.Equal("http://127.0.0.1/mc", this.Opened("press Settings"));
            }
            finally
            {
                this.fixture.CloseWindows();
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
                // The mail's Caller-ID matches the contact's number 3344, which enables the
                // Contact menu and lists the contact's address; the later mail without a Caller-ID
                // leaves it disabled.
                string ribbon = this.Open(Voicemail, "X-Mailer=NS1000", "Caller-ID=3344", "v6.wav");
                Assert.Contains("dynamicMenu Contact label=\"Contact\" visible=true enabled=true", ribbon);
                Assert.Contains("una@caller.local", this.fixture.Run("menu Contact"));
                this.fixture.CloseWindows();
                ribbon = this.Open(Voicemail, "X-Mailer=NS1000", "v7.wav");
                Assert.Contains("dynamicMenu Contact label=\"Contact\" visible=true enabled=false", ribbon);
            }
            finally
            {
                this.fixture.CloseWindows();
                this.fixture.Run("delete " + this.fixture.ItemNumber("Una Caller"));
            }
        }

        public void Dispose()
        {
            this.fixture.CloseWindows();
            Environment.SetEnvironmentVariable("PATH", this.path);
            foreach (string file in Directory.GetFiles(this.folder))
            {
                // For each file directly in the folder, including the record, deletes the copy
                // saved under that name; File.Delete does not throw when that file does not exist.
                File.Delete(Saved(Path.GetFileName(file)));
            }
            // The recursive delete also removes the bin directory and its script.
            Directory.Delete(this.folder, true);
        }

        private static string Saved(string name)
        {
            // GetFullPath normalises the cache path so it can be compared as a plain string.
            return Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.InternetCache), name));
        }

        private static void AssertShown(string ribbon, params string[] shown)
        {
            // All six button tags must appear in the ribbon dump, with visible=true exactly for
            // those passed in shown and visible=false for the rest.
            string[] all = { "ViewFax", "PlayBackWithPhoneWithMenu", "PlayBackWithPCWithMenu", "PlayBackWithPhoneWithoutMenu", "PlayBackWithPCWithoutMenu", "Settings" };
            foreach (string tag in all)
            {
                Assert.Contains(" " + tag + " label=", ribbon);
                string line = ribbon.Split('\n').First(l => l.Contains(" " + tag + " label="));
                Assert.True(line.Contains("visible=" + (shown.Contains(tag) ? "true" : "false")), line);
            }
        }

        /// <summary>Receives a mail with attachments (the file names among the fields) and opens it; returns its ribbon.</summary>
        private string Open(string from, params string[] fields)
        {
            string command = "mail " + from + " \"Message\"";
            foreach (string field in fields)
            {
                // Fields containing '=' pass through as quoted options. Any other field is a file
                // name: a file with that name, holding the name as text, is written to the folder
                // and attached.
                if (field.Contains('='))
                {
                    command += " \"" + field + "\"";
                }
                else
                {
                    string source = Path.Combine(this.folder, field);
                    File.WriteAllText(source, field);
                    command += " \"attach=" + source + "\"";
                }
            }
            this.fixture.Run(command);
            // LastItem is the mail just received, which is opened so its ribbon can be dumped.
            this.fixture.Run("open " + this.fixture.LastItem());
            return this.fixture.Run("ribbon");
        }

        /// <summary>Runs the command; returns what it handed to xdg-open.</summary>
        private string Opened(string command)
        {
            // Deleting the old record makes Eventually wait for a fresh write, polling until the
            // file holds text.
            File.Delete(this.Record);
            // The command must finish without leaving a dialog open.
            Assert.NotEqual("(a dialog waits: see forms)", this.fixture.Run(command));
            return this.fixture.Eventually(() => File.Exists(this.Record) ? File.ReadAllText(this.Record) : "", opened => opened.Length > 0);
        }

        private void AssertErrorBox(string command, string message)
        {
            Assert.Equal("(a dialog waits: see forms)", this.fixture.Run(command));
            string forms = this.fixture.Run("forms");
            Assert.Contains("form \"Error\" (dialog)", forms);
            Assert.Contains(message, forms);
            // Dismissing the box keeps it from blocking later commands.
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
                // Waits for a window naming VM201. The PBX calls line containing " VM201" starts
                // with the call id that hangup needs.
                this.fixture.WaitFor("windows", "VM201");
                string call = this.fixture.Pbx.Execute("calls").Split('\n').First(l => l.Contains(" VM201"));
                this.fixture.Pbx.Execute("hangup " + call.Split(' ')[0]);
                // Waits at most 100 × 50 ms, or 5 s, for the VM201 window to close.
                for (int i = 0; i < 100 && this.fixture.Run("windows").Contains("VM201"); i++)
                {
                    Thread.Sleep(50);
                }
                return log.ToString();
            }
            finally
            {
                // Restores the original writer even if a step above throws.
                this.fixture.Pbx.Log = old;
            }
        }
    }
}
