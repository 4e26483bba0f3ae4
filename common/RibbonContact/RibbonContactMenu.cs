using System.Collections.Generic;
using System.Reflection;
using System.Text;
using Lorvolin.CA.OutlookIntegrationCommon.Contact;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.LoggerIF;
using Controls = Lorvolin.CA.OutlookIntegrationCommon.RibbonXControls.RibbonXControls;

namespace Lorvolin.CA.OutlookIntegrationCommon.RibbonContact
{
    /// <summary>
    /// The inspector's contact menu: the ribbon XML of a dynamic menu listing each person under a
    /// titled separator, with buttons that call the person's numbers and mail the person's addresses.
    /// </summary>
    public class RibbonContactMenu : AbstractContactMenu
    {
        /// <summary>
        /// Returns the menu XML of a mail's sender and recipients (or of the caller of a
        /// voicemail-system mail); the point is not used.
        /// </summary>
        public override object ShowEmailContextMenu(int left, int top)
        {
            return GetMenuXml(this.GetEmailPeople());
        }

        /// <summary>
        /// Returns the menu XML of the contacts, or of a distribution list's members; the point
        /// and the flag are not used.
        /// </summary>
        public override object ShowContactContextMenu(int left, int top, bool flag)
        {
            return GetMenuXml(this.recipients);
        }

        /// <summary>
        /// The menu XML: a titled separator per person with something to offer, then each number
        /// as a call button and each address as an e-mail button, the tag holding the number or address.
        /// </summary>
        private static string GetMenuXml(List<IContactContextMenu> people)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            StringBuilder xml = new StringBuilder(Controls.GetRibbonXmlMenuInitialize);
            foreach (IContactContextMenu person in people)
            {
                List<string> numbers = GetPhoneNumbers(person);
                List<string> addresses = GetEmailAddresses(person);
                if (numbers.Count + addresses.Count == 0)
                {
                    continue;
                }
                xml.Append(Controls.CreateRibbonXmlMenuSeparator(Controls.GetButtonId, GetDisplayName(person)));
                foreach (string number in numbers)
                {
                    xml.Append(Controls.CreateRibbonXmlButton(Controls.GetButtonId, number, "ContactButtonGetCallMenuItemImage", "CallRibbonMenuItemClicked", number));
                }
                foreach (string address in addresses)
                {
                    xml.Append(Controls.CreateRibbonXmlButton(Controls.GetButtonId, address, "ContactButtonGetEmailMenuItemImage", "EmailRibbonMenuItemClicked", address));
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return xml.Append(Controls.GetRibbonXmlMenuEnd).ToString();
        }
    }
}
