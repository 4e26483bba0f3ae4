/*
 * Checks how the add-in follows Outlook contacts and uses them in name answers for the server and
 * in Contact menus. Contacts, mails and distribution lists are made through fixture commands, and
 * the server asks for names through Query. AssertCalled catches the calls the add-in places in the
 * server log and then hangs them up. The fixture and its Outlook store are shared by the AddIn
 * collection, so several tests delete the items they made.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Lorvolin.CA.OutlookIntegration2007.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.RibbonContact;
using OutlookHost;
using Xunit;

namespace Lorvolin.CA.OutlookIntegration2007.Tests
{
    [Collection("AddIn")]
    public class ContactTests
    {
        private readonly AddInFixture fixture;

        public ContactTests(AddInFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void FiveThousandContactsLoadAtStartWithTheLimitNotice()
        {
            string store = Path.Combine(this.fixture.ConfigFolder, "store5000.txt");
            // Each line is a tab-separated contact record. Person i gets 05 followed by i padded
            // to eight digits, so person 4999 gets 0500004999.
            File.WriteAllLines(store, Enumerable.Range(0, 5000).Select(i => "contact\tPerson " + i + "\t05" + i.ToString("D8")));
            this.fixture.Restart(store);
            try
            {
                // The limit notice must appear, while the notice about reading contacts must not.
                string forms = this.fixture.WaitFor("forms", "Only the first 5000 Outlook contacts are used");
                Assert.DoesNotContain("Reading the Outlook contacts", forms);
                // OK dismisses the notice before the server query.
                this.fixture.Run("button OK");
                // The 5000th person is still answered, so the limit keeps all 5000.
                Assert.Contains("NAME 0500004999 Person 4999", this.Query("0500004999"));
            }
            finally
            {
                // Restarting without a store goes back to the usual one. The wait confirms the
                // add-in is ready for the next test.
                this.fixture.Restart();
                this.fixture.WaitFor("toolbar", "CA_exp_Answer caption=\"Answer\" visible=true enabled=true");
            }
        }

        [Fact]
        public void AddedChangedAndDeletedContactsAreFollowedMatchingDigitsOnly()
        {
            // The number is stored with a plus, brackets, spaces and a dash, while the query uses
            // only its digits, 81355550001.
            this.fixture.Run("contact \"Follow Me\" \"+81 (3) 5555-0001\"");
            Assert.Contains("NAME 81355550001 Follow Me", this.Query("81355550001"));
            this.fixture.Run("contact \"Follow Me\" 0355550002");
            Assert.Contains("NAME 0355550002 Follow Me", this.Query("0355550002"));
            // After the same name is given a new number, the old number must no longer be
            // answered.
            Assert.DoesNotContain("NAME 81355550001 Follow Me", this.Query("81355550001"));
            this.fixture.Run("delete " + this.fixture.ItemNumber("Follow Me"));
            Assert.DoesNotContain("NAME 0355550002 Follow Me", this.Query("0355550002"));
        }

        [Fact]
        public void ContactWindowMenuListsItsNumbersAndAddressesAndCallsOrMailsTheChosenOne()
        {
            this.fixture.Run("contact \"Menu Person\" 0322220001 menu.person@example.com");
            this.fixture.Run("open " + this.fixture.ItemNumber("Menu Person"));
            // The menu lists each number and mail address of the contact, and each item's id is
            // the text itself.
            string menu = this.fixture.Run("menu Contact");
            Assert.Contains("0322220001 label=\"0322220001\"", menu);
            Assert.Contains("menu.person@example.com label=\"menu.person@example.com\"", menu);
            // Picking the number places a call from 201, which AssertCalled waits for and hangs
            // up.
            this.AssertCalled(() => this.fixture.Run("pick Contact 0322220001"), "0322220001");
            this.fixture.Run("pick Contact menu.person@example.com");
            // Picking the address opens a new mail to it with an empty subject and no attachments.
            Assert.Contains("inspector new mail \"\" | to: menu.person@example.com | 0 attachments (active)", this.fixture.Run("windows"));
            // The first close shuts the new mail and the second shuts the contact window.
            this.fixture.Run("close");
            this.fixture.Run("close");
            this.fixture.Run("delete " + this.fixture.ItemNumber("Menu Person"));
        }

        [Fact]
        public void VoicemailMenuListsTheCallersContactsOrElseTheNumber()
        {
            this.fixture.Run("contact \"Caller Person\" 0333330001");
            // Two mails carry the mailer and caller-ID fields given. Only the first caller ID
            // belongs to a contact.
            this.fixture.Run("mail \"Voice Mail <vm@pbx.example.com>\" \"Contact voice 1\" X-Mailer=NS1000 Caller-ID=0333330001");
            this.fixture.Run("mail \"Voice Mail <vm@pbx.example.com>\" \"Contact voice 2\" X-Mailer=NS1000 Caller-ID=0333339999");
            // Both menus hold just the caller's number: one found through its contact, the other
            // taken as given.
            Assert.Equal("0333330001 label=\"0333330001\"", this.RibbonMenu("Contact voice 1"));
            Assert.Equal("0333339999 label=\"0333339999\"", this.RibbonMenu("Contact voice 2"));
            foreach (string item in new[] { "Caller Person", "Contact voice 1", "Contact voice 2" })
            {
                this.fixture.Run("delete " + this.fixture.ItemNumber(item));
            }
        }

        [Fact]
        public void MailMenuListsSenderAndRecipientsWithListMembersAndMailsOrCallsTheChosenOne()
        {
            this.fixture.Run("contact \"Known Sender\" 0344440001 known.sender@example.com");
            this.fixture.Run("contact \"Known Member\" 0344440002 known.member@example.com");
            this.fixture.Run("distlist \"Contact Team\" \"Known Member\" outsider@example.com");
            this.fixture.Run("mail \"Known Sender <known.sender@example.com>\" \"Contact hello\" to=\"Contact Team\" cc=stranger@example.com");
            this.fixture.Run("select " + this.fixture.ItemNumber("Contact hello"));
            this.fixture.Run("click CA_exp_Contact");
            // Each person is a name followed by their number and address, and an empty entry
            // separates people. An address with no contact stands in place of a name, so it
            // appears twice.
            string[] expected =
            {
                "Known Sender", "0344440001", "known.sender@example.com", string.Empty, "Known Member", "0344440002", "known.member@example.com",
                string.Empty, "outsider@example.com", "outsider@example.com", string.Empty, "stranger@example.com", "stranger@example.com"
            };
            // Carriage returns are dropped before splitting, so the dump must match the list line
            // by line with the "menu item: " prefix.
            Assert.Equal(expected.Select(text => "menu item: " + text), this.fixture.Run("menus").Replace("\r", string.Empty).Split('\n'));
            this.fixture.Run("choose known.member@example.com");
            Assert.Contains("inspector new mail \"\" | to: known.member@example.com | 0 attachments (active)", this.fixture.Run("windows"));
            this.fixture.Run("close");
            // The menu is opened again before the second choice.
            this.fixture.Run("click CA_exp_Contact");
            this.AssertCalled(() => this.fixture.Run("choose 0344440001"), "0344440001");
            foreach (string item in new[] { "Known Sender", "Known Member", "Contact Team", "Contact hello" })
            {
                this.fixture.Run("delete " + this.fixture.ItemNumber(item));
            }
        }

        [Fact]
        public void ItemOfAnotherTypeGivesAnEmptyMenu()
        {
            RibbonContactMenuManager manager = new RibbonContactMenuManager(new ThisAddIn());
            // Built directly in the test process with a plain object that is neither a contact nor
            // a mail, so the menu comes back with only the customUI namespace and no items.
            string xml = (string)manager.PopulateContactMenu(new object()).ShowContactContextMenu(0, 0, false);
            Assert.Equal("<menu xmlns=\"http://schemas.microsoft.com/office/2006/01/customui\"></menu>", xml);
        }

        /// <summary>Opens the mail, reads its Contact menu and closes the mail again.</summary>
        private string RibbonMenu(string subject)
        {
            this.fixture.Run("open " + this.fixture.ItemNumber(subject));
            string menu = this.fixture.Run("menu Contact");
            this.fixture.Run("close");
            return menu;
        }

        /// <summary>The server asks the add-in for the number's contact name; returns every answer logged.</summary>
        private string Query(string number)
        {
            // The awaited text holds no name, so an empty answer for a deleted number also ends
            // the wait. Callers then look for the name in the log.
            return this.fixture.ServerLog(() => this.fixture.Pbx.Execute("query " + number), "NAME " + number);
        }

        /// <summary>The user chooses a number: the server receives the call, which is then hung up.</summary>
        private void AssertCalled(Action choose, string number)
        {
            this.fixture.ServerLog(choose, "<- 201 MAKECALL " + number);
            // Only calls on 201 are hung up, each found by the id at the start of its listing
            // line.
            foreach (Match call in Regex.Matches(this.fixture.Pbx.Execute("calls"), "(?m)^(\\d+) 201 "))
            {
                this.fixture.Pbx.Execute("hangup " + call.Groups[1].Value);
            }
        }
    }
}
