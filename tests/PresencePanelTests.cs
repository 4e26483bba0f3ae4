/*
 * Shows, moves, resizes and hides the presence panel. Its window is driven on the UI thread
 * through OnPanel, and the results are checked on the toolbar button and in the settings file.
 * Toggle clicks the button and requires its toolbar line to equal Shown or Hidden exactly, so each
 * test must know the panel's state before every click. The panel's list is reached by its position
 * among the form's controls, and calls it places are seen in the server's listing.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2007.Tests
{
    /// <summary>
    /// The presence panel that the toolbar's presence button shows and hides.
    /// </summary>
    [Collection("AddIn")]
    public class PresencePanelTests : IDisposable
    {
        /// <summary>
        /// A pressed button differs from Hidden by its caption and the trailing down flag.
        /// </summary>
        private const string Shown = "button CA_exp_PresenceItem caption=\"Hide Presence Panel\" visible=true enabled=true down";
        private const string Hidden = "button CA_exp_PresenceItem caption=\"Show Presence Panel\" visible=true enabled=true";

        private readonly AddInFixture fixture;

        public PresencePanelTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Starts Outlook again: once shown, the panel saves all settings at exit, which would undo
        /// settings that a later test writes before its restart.
        /// </summary>
        public void Dispose()
        {
            this.fixture.Restart();
            this.fixture.WaitFor("toolbar", Hidden);
        }

        [Fact]
        public void FirstShowIsCentredAndListsTheExtensionsWithTheirChanges()
        {
            // Fresh settings and a restart leave no saved place, so this is the panel's first
            // show.
            this.fixture.WriteSettings("pw201");
            this.fixture.Restart();
            this.fixture.WaitFor("toolbar", Hidden);
            this.Toggle(Shown);
            Assert.Equal(new Rectangle(100, 150, 600, 300), this.OnPanel(panel => panel.Bounds));
            string forms = this.fixture.Run("forms");
            // Each row gives the extension, the name and the status.
            Assert.Contains("row: 202 | Bob | Available", forms);
            Assert.Contains("row: 203 | Carol | Available", forms);
            // A status with a note adds the note as a further column.
            this.fixture.Pbx.Execute("presence 202 Away back at ten");
            this.fixture.WaitFor("forms", "row: 202 | Bob | Away | back at ten");
            // 202 is set back to Available so later tests see the starting rows.
            this.fixture.Pbx.Execute("presence 202 Available");
            this.Toggle(Hidden);
        }

        [Fact]
        public void HidingSavesThePlaceThatShowingAndARestartRestore()
        {
            Rectangle place = new Rectangle(30, 40, 500, 250);
            this.Toggle(Shown);
            // The assignment's value is only there because OnPanel needs a result.
            this.OnPanel(panel => panel.Bounds = place);
            this.Toggle(Hidden);
            // Hiding writes the place to the settings file.
            Assert.Contains("<PresenceXPos>30</PresenceXPos>", File.ReadAllText(this.fixture.SettingsFile));
            this.Toggle(Shown);
            Assert.Equal(place, this.OnPanel(panel => panel.Bounds));
            this.Toggle(Hidden);

            // After a restart the place can only come from the settings file.
            this.fixture.Restart();
            this.fixture.WaitFor("toolbar", Hidden);
            this.Toggle(Shown);
            Assert.Equal(place, this.OnPanel(panel => panel.Bounds));
            this.Toggle(Hidden);
        }

        [Fact]
        public void ClosingThePanelWindowLiftsTheButtonAndSavesThePlace()
        {
            this.Toggle(Shown);
            this.OnPanel(panel => panel.Location = new Point(60, 70));
            // The form itself is closed, not the button. The Visible result only satisfies
            // OnPanel.
            this.OnPanel(panel => { panel.Close(); return panel.Visible; });
            // The button must come up as if it had been clicked.
            Assert.Equal(Hidden, this.PresenceButton());
            Assert.DoesNotContain("form \"Presence\"", this.fixture.Run("forms"));
            Assert.Contains("<PresenceYPos>70</PresenceYPos>", File.ReadAllText(this.fixture.SettingsFile));
        }

        [Fact]
        public void ResizingThePanelHigherThanWideMakesItVertical()
        {
            this.Toggle(Shown);
            // 300 by 500 is higher than wide. The orientation is saved at once and the list's
            // first column collapses to zero width.
            this.OnPanel(panel => panel.Size = new Size(300, 500));
            Assert.Contains("<Orientation>Vertical</Orientation>", File.ReadAllText(this.fixture.SettingsFile));
            Assert.Equal(0, this.OnPanel(panel => this.List(panel).Columns[0].Width));
            // 600 by 300 turns it back to horizontal.
            this.OnPanel(panel => panel.Size = new Size(600, 300));
            Assert.Contains("<Orientation>Horizontal</Orientation>", File.ReadAllText(this.fixture.SettingsFile));
            this.Toggle(Hidden);
        }

        [Fact]
        public void DoubleClickingAColleagueCallsTheExtension()
        {
            this.Toggle(Shown);
            this.OnPanel(panel =>
            {
                ListView list = this.List(panel);
                list.Items["202"].Selected = true;
                // The item is selected by its key 202, then the non-public OnDoubleClick is called
                // through reflection to raise the list's double-click.
                return typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty });
            });
            this.WaitForCalls(true);
            // The toolbar's Hang Up ends the call that the double-click placed.
            this.fixture.Run("click CA_exp_HangUp");
            this.WaitForCalls(false);
            this.Toggle(Hidden);
        }

        [Fact]
        public void LoggedOutTheButtonIsDisabledAndTheOpenPanelHidden()
        {
            this.Toggle(Shown);
            // Stopping the server logs the add-in out.
            this.fixture.Pbx.Stop();
            try
            {
                this.fixture.WaitFor("toolbar", "CA_exp_PresenceItem caption=\"Show Presence Panel\" visible=true enabled=false");
                Assert.DoesNotContain("form \"Presence\"", this.fixture.Run("forms"));
            }
            finally
            {
                this.fixture.Pbx.Start();
                this.fixture.Restart();
                this.fixture.WriteSettings("pw201");
            }
        }

        /// <summary>Clicks the presence button and checks the button's new look.</summary>
        private void Toggle(string expected)
        {
            this.fixture.Run("click CA_exp_PresenceItem");
            Assert.Equal(expected, this.PresenceButton());
        }

        /// <summary>The presence button's line of the toolbar.</summary>
        private string PresenceButton()
        {
            // Single throws unless exactly one toolbar line names the button. Trim drops the
            // indent and any carriage return.
            return this.fixture.Run("toolbar").Split('\n').Single(line => line.Contains("CA_exp_PresenceItem")).Trim();
        }

        /// <summary>Runs the function on the panel's window, on the UI thread.</summary>
        private T OnPanel<T>(Func<Form, T> function)
        {
            // Last picks the newest form titled Presence if more than one is open.
            Form panel = Application.OpenForms.Cast<Form>().Last(form => form.Text == "Presence");
            // Invoke runs the function on the thread that owns the form and returns its result as
            // an object, which is cast back to T.
            return (T)panel.Invoke(function, panel);
        }

        private ListView List(Form panel)
        {
            // The list is the first child of the form's first child.
            return (ListView)panel.Controls[0].Controls[0];
        }

        private void WaitForCalls(bool calling)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Polls every 50 ms for up to 5 s until the listing shows 201 ringing out to 202, or
            // no longer shows it, as asked.
            while (Regex.IsMatch(this.fixture.Pbx.Execute("calls"), "(?m)^\\d+ 201 OutgoingRinging 202") != calling && watch.ElapsedMilliseconds < 5000)
            {
                Thread.Sleep(50);
            }
            // The state is checked once more, so a timeout fails the test.
            Assert.Equal(calling, Regex.IsMatch(this.fixture.Pbx.Execute("calls"), "(?m)^\\d+ 201 OutgoingRinging 202"));
        }
    }
}
