/*
 * Drives calls through the add-in's contact windows and toolbar, and checks both the ribbon state
 * and the call listing that the test server reports. xUnit hands every class in the AddIn
 * collection the same fixture, so calls, windows and settings left by one test reach the next. For
 * that reason Dispose hangs up every listed call after each test, and most tests close the windows
 * they opened. Ring starts a call at extension 201 and returns its id. AnswerNewCall builds on
 * Ring to reach a connected call. WaitForButton turns a button's tag, label and visibility into
 * the ribbon text to wait for.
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
    [Collection("AddIn")]
    public class CallTests : IDisposable
    {
        private readonly AddInFixture fixture;

        public CallTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        public void Dispose()
        {
            // The regex takes the leading number of each line of the call listing as the call id.
            // Calls at any extension are hung up, unlike AssertCalled in ContactTests, which only
            // matches lines for 201.
            foreach (Match call in Regex.Matches(this.fixture.Pbx.Execute("calls"), "(?m)^(\\d+) "))
            {
                this.fixture.Pbx.Execute("hangup " + call.Groups[1].Value);
            }
        }

        [Fact]
        public void AnsweredCallIsControlledFromTheCallersContactWhichStaysOpen()
        {
            // The contact is stored with a dash, but the call comes from the digits alone, so the
            // pop-up depends on numbers being matched by their digits.
            this.fixture.Run("contact \"Hana Call\" 0466-1001");
            this.Ring("04661001");
            // The window title shows that the known caller's own contact opened, not a new one.
            this.fixture.WaitFor("windows", "inspector contact Hana Call");
            this.WaitForButton("CallStatus", "Incoming Call", true);
            this.fixture.Run("press Answer");
            this.WaitForButton("CallStatus", "Connected", true);
            // Hold and record are toggles. Pressing each twice and waiting for the label to switch
            // back checks both directions.
            this.fixture.Run("press HoldCall");
            this.WaitForButton("HoldCall", "Retrieve", true);
            this.fixture.Run("press HoldCall");
            this.WaitForButton("HoldCall", "Hold", true);
            this.fixture.Run("press RecordToVM");
            this.WaitForButton("RecordToVM", "Stop Recording", true);
            this.fixture.Run("press RecordToVM");
            this.WaitForButton("RecordToVM", "Record to Voicemail", true);
            this.fixture.Run("press HangUp");
            // Connected going hidden shows that the add-in saw the call end, and only then is the
            // server's listing checked.
            this.WaitForButton("CallStatus", "Connected", false);
            Assert.DoesNotContain("04661001", this.fixture.Pbx.Execute("calls"));
            // The known contact's window outlives the call, unlike the unknown caller's window in
            // the next test.
            Assert.Contains("inspector contact Hana Call", this.fixture.Run("windows"));
            this.fixture.Run("close");
        }

        [Fact]
        public void UnknownCallerGetsANewContactThatClosesWhenTheCallEndsUnanswered()
        {
            // The id is kept so the call can be ended from the server side rather than from the
            // window.
            string id = this.Ring("04661002");
            // The gap between "contact" and the first bar is the new contact's empty name, so only
            // the number identifies the window.
            this.fixture.WaitFor("windows", "inspector contact  | 04661002 |");
            this.WaitForButton("Answer", "Answer", true);
            this.fixture.Pbx.Execute("hangup " + id);
            // Eventually gets the windows query and the condition that the number is gone, because
            // the window must close by itself once the unanswered call ends.
            this.fixture.Eventually(() => this.fixture.Run("windows"), text => !text.Contains("04661002"));
        }

        [Fact]
        public void TwoUnknownCallersAreEachControlledFromTheirOwnNewContact()
        {
            this.Ring("04661014");
            // Waiting for the first window's Answer button before ringing again fixes the order in
            // which the two contact windows open.
            this.WaitForButton("Answer", "Answer", true);
            this.Ring("04661015");
            // The second caller's window is the active one, so the Answer press below acts on its
            // call.
            this.fixture.WaitFor("windows", "inspector contact  | 04661015 |  (active)");
            this.WaitForButton("Answer", "Answer", true);
            this.fixture.Run("press Answer");
            // The server shows 201 talking to 04661015, which proves Answer reached the second
            // call and not the first.
            this.fixture.WaitForCalls("201 Talking 04661015");
            this.fixture.Run("close");
            // After the answered call's window closes, the first caller's window becomes active
            // and still shows its own call ringing.
            Assert.Contains("inspector contact  | 04661014 |  (active)", this.fixture.Run("windows"));
            this.WaitForButton("CallStatus", "Incoming Call", true);
        }

        [Fact]
        public void RingingCallOpensNoContactWhenTheSettingSaysSo()
        {
            this.fixture.WriteSettings("pw201");
            // The option is added by replacing the closing root tag of the file that WriteSettings
            // just wrote.
            File.WriteAllText(this.fixture.SettingsFile, File.ReadAllText(this.fixture.SettingsFile)
                .Replace("</Settings>", "<ShowContactOnCall>false</ShowContactOnCall></Settings>"));
            this.fixture.Restart();
            try
            {
                // An enabled Call History button shows the login has finished before the call
                // rings.
                this.fixture.WaitFor("toolbar", "CA_exp_CallHistory caption=\"Call History\" visible=true enabled=true");
                this.Ring("04661011");
                // The status caption proves the add-in saw the call, so a missing contact window
                // is not just a missed event.
                this.fixture.WaitFor("toolbar", "CA_exp_CallStatus caption=\"Active Call\"");
                // The short pause gives a contact window time to appear, if one were to open,
                // before the windows list is compared exactly.
                Thread.Sleep(300);
                Assert.Equal("explorer (active)", this.fixture.Run("windows"));
            }
            finally
            {
                // Settings without the option, then a restart, so later tests see contacts pop up
                // again.
                this.fixture.WriteSettings("pw201");
                this.fixture.Restart();
            }
        }

        [Fact]
        public void TransferHandsTheCallOnAndTheComboListsRecentNumbersNewestFirst()
        {
            // One pass per target. A call from 0466100202 is transferred to 202, then a call from
            // 0466100203 is transferred to 203.
            foreach (string target in new[] { "202", "203" })
            {
                this.AnswerNewCall("0466100" + target);
                this.fixture.Run("combo TransferCallComboBox \"  \"");
                this.fixture.Run("combo TransferCallComboBox " + target);
                // The transferred call now rings at the target with the original caller's number.
                this.fixture.WaitForCalls(target + " IncomingRinging 0466100" + target);
                this.WaitForButton("CallStatus", "Connected", false);
                this.fixture.Run("close");
            }
            // A third call opens a fresh contact. 203 was used last, so its combo items must begin
            // 203|202.
            this.AnswerNewCall("04661004");
            Assert.Contains("items=\"203|202", this.fixture.Run("ribbon"));
            // No call or window is left for the next test.
            this.fixture.Run("press HangUp");
            this.fixture.Run("close");
        }

        [Fact]
        public void TransferNumberStaysFiveSecondsInTheWindowItWasMadeIn()
        {
            this.AnswerNewCall("04661012");
            this.fixture.Run("combo TransferCallComboBox 202");
            // The two-second gap separates the first window's number from the second one's.
            Thread.Sleep(2000);
            this.AnswerNewCall("04661013");
            this.fixture.Run("combo TransferCallComboBox 203");
            // The clock starts right after 203 is entered. The loop polls every 50 ms until the
            // ribbon no longer shows 203 as the combo text, and gives up at 8 s.
            Stopwatch watch = Stopwatch.StartNew();
            while (this.fixture.Run("ribbon").Contains("text=\"203\"") && watch.ElapsedMilliseconds < 8000)
            {
                Thread.Sleep(50);
            }
            // The range of 4 to 8 s brackets five seconds and allows for polling and command
            // delays.
            Assert.InRange(watch.ElapsedMilliseconds, 4000, 8000);
            // One close for each of the two contact windows that the calls opened.
            this.fixture.Run("close");
            this.fixture.Run("close");
        }

        [Fact]
        public void RedirectAsksForTheNumberAndTheRingingContactCloses()
        {
            this.Ring("04661005");
            this.WaitForButton("RedirectCall", "Redirect", true);
            // The asserted notice means a dialog is open. The next two commands fill in the number
            // and confirm.
            Assert.Equal("(a dialog waits: see forms)", this.fixture.Run("press RedirectCall"));
            this.fixture.Run("fill 202");
            this.fixture.Run("button OK");
            // The call was never answered here, and it now rings at 202 with the caller's number.
            this.fixture.WaitForCalls("202 IncomingRinging 04661005");
            this.fixture.Eventually(() => this.fixture.Run("windows"), text => !text.Contains("04661005"));
        }

        [Fact]
        public void TransferToVoicemailEndsTheCallHere()
        {
            this.AnswerNewCall("04661006");
            this.fixture.Run("press TransferToVM");
            this.WaitForButton("CallStatus", "Connected", false);
            // The number is gone from the whole listing, so the call did not simply move to
            // another extension.
            Assert.DoesNotContain("04661006", this.fixture.Pbx.Execute("calls"));
            this.fixture.Run("close");
        }

        [Fact]
        public void ParkedCallIsPickedUpAgainFromTheToolbar()
        {
            this.AnswerNewCall("04661007");
            this.fixture.Run("press ParkCall");
            // WaitForCalls is given the parked line that the server's listing should show.
            this.fixture.WaitForCalls("parked: 04661007");
            this.fixture.Run("close");
            // With the contact window closed, the main toolbar's retrieve button brings the parked
            // call back to 201.
            this.fixture.Run("click CA_exp_ParkRetrieve");
            this.fixture.WaitForCalls("201 Talking 04661007");
        }

        [Fact]
        public void MemoWrittenDuringTheCallShowsInTheCallHistory()
        {
            this.fixture.Run("contact \"Memo Kay\" 0466-1008");
            this.AnswerNewCall("04661008");
            Assert.Equal("(a dialog waits: see forms)", this.fixture.Run("press WriteMemo"));
            this.fixture.Run("fill call back tomorrow");
            this.fixture.Run("button OK");
            this.fixture.Run("press HangUp");
            this.fixture.Run("close");
            this.fixture.Run("click CA_exp_CallHistory");
            // The history row joins direction, number, contact name and memo with bars. The name
            // comes from the contact made at the start.
            Assert.Contains("| Incoming | 04661008 | Memo Kay | call back tomorrow", this.fixture.Run("forms"));
            // The form is found among this process's open forms by its title. It is closed through
            // Invoke because WinForms controls must be touched on the thread that made them.
            Form form = Application.OpenForms.Cast<Form>().First(f => f.Text == "Call History");
            form.Invoke(new MethodInvoker(form.Close));
        }

        [Fact]
        public void ContactOpenedByHandDuringACallWithItsNumberGetsTheCallControls()
        {
            this.fixture.Run("contact \"Hand Lee\" 0466-1009");
            // Typing the number in the toolbar combo dials out from 201.
            this.fixture.Run("type CA_exp_CallComboBox 04661009");
            this.fixture.WaitForCalls("201 OutgoingRinging 04661009");
            // The contact is opened only after the call exists, so its controls come from matching
            // its number to a running call, not from a pop-up.
            this.fixture.Run("open " + this.fixture.LastItem());
            // An outgoing call shows Ringing, where an incoming one shows Incoming Call.
            this.WaitForButton("CallStatus", "Ringing", true);
            this.fixture.Run("press HangUp");
            this.WaitForButton("CallStatus", "Ringing", false);
            this.fixture.Run("close");
        }

        [Fact]
        public void NameQueryOfSeveralNumbersIsAnsweredOncePerNumberAndEmptyWhenUnknown()
        {
            // An add-in quit earlier in this process must answer no more.
            this.fixture.Restart();
            // The enabled Answer button shows the add-in is logged in again after the restart.
            this.fixture.WaitFor("toolbar", "CA_exp_Answer caption=\"Answer\" visible=true enabled=true");
            this.fixture.Run("contact \"Nina Query\" 0466-1010");
            // The query asks for 04661010 twice and for one unknown number.
            string log = this.fixture.ServerLog(() => this.fixture.Pbx.Execute("query 04661010 04669999 04661010"), "<- 201 NAMES 04661010 Nina Query");
            // Exactly one NAMES reply answers the whole query.
            Assert.Single(Regex.Matches(log, "<- 201 NAMES"));
            // The known number carries its name and the unknown one is followed only by a space
            // and the line end. The repeated number is not answered twice.
            Assert.Contains("<- 201 NAMES 04661010 Nina Query 04669999 " + Environment.NewLine, log);
        }

        /// <summary>A call from the number rings at 201; answers its id.</summary>
        private string Ring(string number)
        {
            // If the reply holds no "call" followed by digits, the unmatched group's Value is an
            // empty string.
            return Regex.Match(this.fixture.Pbx.Execute("ring " + number + " 201"), "call (\\d+)").Groups[1].Value;
        }

        /// <summary>A call rings from the number, pops up its contact and is answered there.</summary>
        private void AnswerNewCall(string number)
        {
            this.Ring(number);
            this.WaitForButton("Answer", "Answer", true);
            this.fixture.Run("press Answer");
            this.WaitForButton("CallStatus", "Connected", true);
        }

        private void WaitForButton(string tag, string label, bool visible)
        {
            // For example, tag CallStatus, label Connected and false give CallStatus
            // label="Connected" visible=false.
            this.fixture.WaitFor("ribbon", tag + " label=\"" + label + "\" visible=" + (visible ? "true" : "false"));
        }
    }
}
