/*
 * Tests that drive the add-in's toolbar through text commands sent to the shared fixture, such as
 * type, click, choose and select. Each test checks the result either in the fixture's text dumps
 * of the toolbar, menus and forms, or in the simulated PBX's calls listing and log. Because every
 * test in the "AddIn" collection shares one fixture, each test undoes what it changes: it hangs up
 * its call, closes windows, writes back the "pw201" settings and restarts. HangUp polls the PBX
 * until extension 201 has no call left. The private Restart waits for an enabled Answer button
 * before returning.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2007.Tests
{
    /// <summary>
    /// The "Lorvolin PBX" toolbar of the main window, used as a user clicks and types into it.
    /// </summary>
    [Collection("AddIn")]
    public class ToolbarTests
    {
        /// <summary>
        /// Shared with every test in the "AddIn" collection, so settings, PBX state and open
        /// windows carry over from one test to the next.
        /// </summary>
        private readonly AddInFixture fixture;

        public ToolbarTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void DialedNumberIsCalledAndStaysOnTopOfTheListAfterRestart()
        {
            this.fixture.Run("type CA_exp_CallComboBox 5550100");
            this.fixture.WaitForCalls("201 OutgoingRinging 5550100");
            // The quoted list must begin with the number, so the newest dial sits first in the
            // history.
            this.fixture.WaitFor("toolbar", "list=\"5550100");
            this.HangUp();

            this.Restart();
            // After the restart the history still starts with the number, so it outlives the
            // add-in process.
            Assert.Contains("list=\"5550100", this.fixture.Run("toolbar"));
        }

        [Fact]
        public void LoggingOutEmptiesTheDialHistoryShown()
        {
            this.fixture.Run("type CA_exp_CallComboBox 5550106");
            this.fixture.WaitFor("toolbar", "list=\"5550106");
            this.HangUp();
            Thread.Sleep(5000);
            this.fixture.Pbx.Stop();
            try
            {
                // Eventually re-reads the toolbar until the combo box is both disabled and showing
                // an empty quoted list.
                this.fixture.Eventually(() => this.fixture.Run("toolbar"), text => Regex.IsMatch(text, "CA_exp_CallComboBox .*enabled=false .*list=\"\""));
            }
            finally
            {
                // Starting the server again, rewriting the "pw201" settings and restarting leave
                // the add-in logged in for later tests, even when the assertion failed.
                this.fixture.Pbx.Start();
                this.fixture.WriteSettings("pw201");
                this.Restart();
            }
        }

        [Fact]
        public void DialBoxCallsNothingForBlankTextAndCutsLongNumbersTo32()
        {
            // The PBX log is swapped for a private writer so MAKECALL entries from this test alone
            // can be counted; the finally block puts the original writer back.
            TextWriter before = this.fixture.Pbx.Log;
            StringWriter log = new StringWriter();
            this.fixture.Pbx.Log = log;
            try
            {
                // The three spaces are quoted so the blank text reaches the box as one argument.
                this.fixture.Run("type CA_exp_CallComboBox \"   \"");
                this.fixture.Run("type CA_exp_CallComboBox " + new string('7', 40));
                // 40 sevens typed must ring as exactly 32; the trailing newline rules out a longer
                // number on that line.
                this.fixture.WaitForCalls("201 OutgoingRinging " + new string('7', 32) + Environment.NewLine);
            }
            finally
            {
                this.fixture.Pbx.Log = before;
            }
            this.fixture.Pbx.Execute("calls");
            // Exactly one MAKECALL means the blank entry placed no call.
            Assert.Single(Regex.Matches(log.ToString(), "MAKECALL"));
            this.HangUp();
        }

        [Fact]
        public void AnswerAnswersTheRingingCallAndHangUpEndsIt()
        {
            this.fixture.Pbx.Execute("ring 5550101 201");
            this.fixture.WaitForCalls("201 IncomingRinging 5550101");
            this.fixture.Run("click CA_exp_Answer");
            this.fixture.WaitForCalls("201 Talking 5550101");
            this.HangUp();
            // Closes windows still open after the incoming call, such as an inspector.
            this.fixture.CloseWindows();
        }

        [Fact]
        public void CallHistoryOpensTheWindowListingTheCalls()
        {
            this.fixture.Run("type CA_exp_CallComboBox 5550105");
            this.fixture.WaitForCalls("201 OutgoingRinging 5550105");
            this.HangUp();
            this.fixture.Run("click CA_exp_CallHistory");
            // (.|\n)* lets the match span lines, since . does not match a newline; the row with
            // the number must follow the form's heading.
            Assert.Matches("form \"Call History\"(.|\n)*row: .*5550105", this.fixture.Run("forms"));
            Form form = Application.OpenForms.Cast<Form>().First(f => f.Text == "Call History");
            // Invoke runs Close on the thread that owns the form's handle, as Windows Forms
            // requires.
            form.Invoke(new MethodInvoker(form.Close));
        }

        [Fact]
        public void ParkPickUpParksTheTalkingCallAndPicksItUpAgain()
        {
            this.fixture.Pbx.Execute("ring 5550102 201");
            this.fixture.WaitForCalls("201 IncomingRinging 5550102");
            this.fixture.Run("click CA_exp_Answer");
            this.fixture.WaitForCalls("201 Talking 5550102");
            // The same button toggles: the first click parks the talking call and the second
            // retrieves it.
            this.fixture.Run("click CA_exp_ParkRetrieve");
            this.fixture.WaitForCalls("parked: 5550102");
            this.fixture.Run("click CA_exp_ParkRetrieve");
            this.fixture.WaitForCalls("201 Talking 5550102");
            this.HangUp();
            this.fixture.CloseWindows();
        }

        [Fact]
        public void CallStatusShowsTheActiveCallAndItsMenuShowsTheCallsContact()
        {
            this.fixture.Pbx.Execute("ring 5550103 201");
            // The ringing call switches the caption to "Active Call" and opens an inspector; that
            // window is closed before the status button is clicked.
            this.fixture.WaitFor("toolbar", "CA_exp_CallStatus caption=\"Active Call\"");
            this.fixture.WaitFor("windows", "inspector");
            this.fixture.CloseWindows();
            this.fixture.Run("click CA_exp_CallStatus");
            Assert.Contains("menu item: 5550103 - Incoming Call", this.fixture.Run("menus"));
            this.fixture.Run("choose 5550103 - Incoming Call");
            this.fixture.WaitFor("windows", "inspector contact");
            this.HangUp();
            // Once the call ends, the caption returns to "No Call".
            this.fixture.WaitFor("toolbar", "CA_exp_CallStatus caption=\"No Call\"");
            this.fixture.CloseWindows();
        }

        [Fact]
        public void ContactButtonFollowsTheSelectionAndShowsItsContactMenu()
        {
            this.fixture.Run("mail \"Voicemail <vm@pbx.example>\" \"Toolbar voice message\" X-Mailer=NS1000");
            this.fixture.Run("mail \"Tess <tt@example.org>\" \"Toolbar hello\"");
            this.fixture.Run("contact \"Toolbar Contact\" 5550104");
            // The voicemail-system mail, marked by X-Mailer=NS1000, leaves the Contact button
            // disabled, while the ordinary mail and the contact enable it.
            Assert.False(this.ContactButtonEnabled("Toolbar voice message"));
            Assert.True(this.ContactButtonEnabled("Toolbar hello"));
            Assert.True(this.ContactButtonEnabled("5550104"));
            this.fixture.Run("click CA_exp_Contact");
            Assert.Contains("menu item: Toolbar Contact", this.fixture.Run("menus"));
            ToolStripDropDown menu = (ToolStripDropDown)ToolStripManager.FindToolStrip("ContactMenu");
            // The drop-down is found by its name and closed on its owning thread through Invoke.
            menu.Invoke(new MethodInvoker(menu.Close));
            // A null argument selects nothing, which must disable the button.
            Assert.False(this.ContactButtonEnabled(null));
            foreach (string item in new[] { "Toolbar voice message", "Toolbar hello", "5550104" })
            {
                // Removes the three items so they do not stay in the shared store.
                this.fixture.Run("delete " + this.fixture.ItemNumber(item));
            }
        }

        [Fact]
        public void PresenceMenuSetsTheOwnStatus()
        {
            this.fixture.WaitFor("toolbar", "CA_exp_PresenceSettingsItem caption=\"Available\"");
            this.fixture.Run("click CA_exp_PresenceSettingsItem");
            // Stripping "\r" lets the "\n"-joined expectation match output with CRLF line ends.
            Assert.Contains("menu item: Available\nmenu item: Busy\nmenu item: Away", this.fixture.Run("menus").Replace("\r", string.Empty));
            this.fixture.Run("choose Busy");
            this.fixture.WaitFor("toolbar", "CA_exp_PresenceSettingsItem caption=\"Busy\"");
            // A presence change made on the server must reach the caption, and it also restores
            // "Available" for later tests.
            this.fixture.Pbx.Execute("presence 201 Available");
            this.fixture.WaitFor("toolbar", "CA_exp_PresenceSettingsItem caption=\"Available\"");
        }

        [Fact]
        public void CallButtonsAreDisabledWhenLoggedOut()
        {
            this.fixture.WriteSettings("wrong");
            // Calls the fixture's Restart directly, because the private Restart waits for an
            // enabled Answer button, which never appears with the "wrong" settings.
            this.fixture.Restart();
            try
            {
                foreach (string tag in new[] { "CallComboBox", "Answer", "HangUp", "CallHistory", "ParkRetrieve", "CallStatus" })
                {
                    Assert.Matches("CA_exp_" + tag + " .*enabled=false", this.fixture.Run("toolbar"));
                }
            }
            finally
            {
                this.fixture.WriteSettings("pw201");
                this.Restart();
            }
        }

        /// <summary>
        /// Restarts the add-in and treats a visible, enabled Answer button as the sign that it has
        /// logged in again.
        /// </summary>
        private void Restart()
        {
            this.fixture.Restart();
            this.fixture.WaitFor("toolbar", "CA_exp_Answer caption=\"Answer\" visible=true enabled=true");
        }

        /// <summary>
        /// Clicks Hang Up, then polls the PBX every 50 ms for up to 5000 ms until no calls line
        /// starts with an id followed by "201". The final assertion fails the test if such a line
        /// remains.
        /// </summary>
        private void HangUp()
        {
            this.fixture.Run("click CA_exp_HangUp");
            Stopwatch watch = Stopwatch.StartNew();
            while (Regex.IsMatch(this.fixture.Pbx.Execute("calls"), "(?m)^\\d+ 201 ") && watch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(50);
            }
            Assert.DoesNotMatch("(?m)^\\d+ 201 ", this.fixture.Pbx.Execute("calls"));
        }

        /// <summary>
        /// Selects the item with the given text by its number, or sends a bare "select" for null.
        /// Returns true only if the toolbar dump contains the Contact button as visible and
        /// enabled.
        /// </summary>
        private bool ContactButtonEnabled(string itemText)
        {
            this.fixture.Run(itemText == null ? "select" : "select " + this.fixture.ItemNumber(itemText));
            return this.fixture.Run("toolbar").Contains("CA_exp_Contact caption=\"Contact\" visible=true enabled=true");
        }
    }
}
