/*
 * Checks what the add-in builds at start: the main toolbar, the ribbon object and its XML for each
 * window type, settings that persist, and which voicemail items the window manager shows. Several
 * tests build add-in parts directly in the test process instead of using fixture commands.
 * RibbonFor starts a fresh add-in against an OutlookApplication given only a version string.
 */
using System.Linq;
using Lorvolin.CA.OutlookIntegration2007.Ribbon;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Microsoft.VisualStudio.Tools.Applications.Runtime;
using Microsoft.VisualStudio.Tools.Office;
using OfficeStandIn;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2007.Tests
{
    [Collection("AddIn")]
    public class StartupTests
    {
        private readonly AddInFixture fixture;

        public StartupTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void MainWindowGetsTheLorvolinBarWithItsControlsInOrder()
        {
            string[] lines = this.fixture.Run("toolbar").Split('\n');
            Assert.StartsWith("bar \"Lorvolin PBX\" visible=true", lines[0]);
            // Each control line is trimmed and split on spaces, and the second word is the tag, so
            // "button CA_exp_Answer caption=..." gives CA_exp_Answer.
            string[] tags = lines.Skip(1).Select(line => line.Trim().Split(' ')[1]).ToArray();
            Assert.Equal(new[] { "CA_exp_CallComboBox", "CA_exp_Answer", "CA_exp_HangUp", "CA_exp_CallHistory", "CA_exp_ParkRetrieve",
                "CA_exp_CallStatus", "CA_exp_Contact", "CA_exp_PresenceSettingsItem", "CA_exp_PresenceItem" }, tags);
        }

        [Fact]
        public void RibbonIsOfferedOnOutlook2007Only()
        {
            // Version 12 gets a ribbon manager and version 14 gets none.
            Assert.IsType<RibbonItemsManager>(RibbonFor("12.0.6423.1000"));
            Assert.Null(RibbonFor("14.0.4760.1000"));
        }

        [Fact]
        public void ContactAndReadMailWindowsGetTheirTabs()
        {
            this.fixture.Run("contact \"Tab Test\" 0399001");
            this.fixture.Run("open " + this.fixture.LastItem());
            string contact = this.fixture.Run("ribbon");
            this.fixture.Run("close");
            Assert.Contains("tab Lorvolin PBX label=\"Lorvolin PBX\"", contact);
            Assert.Contains("group Call Control label=\"Call Control\" visible=true", contact);
            Assert.Contains("button Answer label=\"Answer\"", contact);

            this.fixture.Run("mail \"Pat <pat@example.com>\" Hello to=alice@example.com");
            this.fixture.Run("open " + this.fixture.LastItem());
            string mail = this.fixture.Run("ribbon");
            this.fixture.Run("close");
            // A plain mail's Unified Messaging group exists but is hidden.
            Assert.Contains("group Unified Messaging label=\"Unified Messaging\" visible=false", mail);
        }

        [Fact]
        public void CustomUiIsEmptyForAnUnknownRibbon()
        {
            RibbonItemsManager ribbon = new RibbonItemsManager();
            // An unknown ribbon id gets empty XML, while a read mail gets XML with the load
            // callback.
            Assert.Equal(string.Empty, ribbon.GetCustomUI("Microsoft.Outlook.Appointment"));
            Assert.Contains("onLoad=\"RibbonLoad\"", ribbon.GetCustomUI("Microsoft.Outlook.Mail.Read"));
        }

        [Fact]
        public void SettingsWrittenAreReadBackAfterARestart()
        {
            SettingsManager written = new SettingsManager();
            // A key never written reads as NotSet. After Save, a new manager reads the value back.
            Assert.Equal(SettingsManager.NotSet, written.GetData("WebMCUrl"));
            written.SetData("WebMCUrl", "http://127.0.0.1/mc");
            written.Save();
            Assert.Equal("http://127.0.0.1/mc", new SettingsManager().GetWebMCUrl);
        }

        [Fact]
        public void WindowManagerShowsEachVoicemailItemForItsMessageTypes()
        {
            string[] types = { "Invalid", "Fax", "FaxWithSound", "Sound", "DoubleSound" };
            string[] features = { "NS1000.ViewFax", "NS1000.PlayBackWithPCWithoutMenu", "NS1000.PlayBackWithPhoneWithoutMenu",
                "NS1000.PlayBackWithPCWithMenu", "NS1000.PlayBackWithPhoneWithMenu", "NS1000.Settings", "Common.Contact" };
            // Each string has one character per entry of types, in order. X means the feature is
            // DisabledVisible for that type.
            string[] expected =
            {
                "-XX--",    // ViewFax: Fax, FaxWithSound
                "--XX-",    // playback without menu: FaxWithSound, Sound
                "--XX-",
                "----X",    // playback with menu: DoubleSound
                "----X",
                "-XXXX",    // Settings: every type but Invalid
                "-----",    // not an NS1000 item
            };
            for (int f = 0; f < features.Length; f++)
            {
                // For ViewFax, only Fax and FaxWithSound give X, which makes "-XX--".
                string shown = new string(types.Select(type =>
                    OutlookWindowManager.Instance.CheckDisplay("Inspector", features[f], type) == DisplayType.DisabledVisible ? 'X' : '-').ToArray());
                Assert.Equal(expected[f], shown);
            }
        }

        private static object RibbonFor(string version)
        {
            // Only Version is set, with no host passed in.
            OutlookApplication outlook = new OutlookApplication(null) { Version = version };
            ThisAddIn addIn = new ThisAddIn();
            ((IEntryPoint)addIn).Initialize(new AddInLoader(addIn, outlook));
            return ((IOfficeEntryPoint)addIn).CreateRibbonExtensibilityObject();
        }
    }
}
