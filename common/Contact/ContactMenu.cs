using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Lorvolin.CA.OutlookIntegrationCommon.Interface;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Contact
{
    /// <summary>
    /// The explorer's contact menu: a popup listing each person by name, followed by the person's
    /// numbers to call and addresses to mail. Use it on the UI thread.
    /// </summary>
    public class ContactMenu : AbstractContactMenu
    {
        /// <summary>
        /// The popup shown last; only one is open at a time.
        /// </summary>
        private static ContextMenuStrip shownMenu;

        /// <summary>
        /// Shows the sender and the recipients of a mail (or the caller of a voicemail-system
        /// mail) at the screen point; returns the popup.
        /// </summary>
        public override object ShowEmailContextMenu(int left, int top)
        {
            return this.Show(this.GetEmailPeople(), left, top);
        }

        /// <summary>
        /// Shows the contacts, or the members of a distribution list, at the screen point; returns
        /// the popup. The flag makes no difference.
        /// </summary>
        public override object ShowContactContextMenu(int left, int top, bool flag)
        {
            return this.Show(this.recipients, left, top);
        }

        /// <summary>
        /// Builds the popup of the people, replacing the one shown before, and shows it.
        /// </summary>
        private ContextMenuStrip Show(List<IContactContextMenu> people, int left, int top)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            if (shownMenu != null)
            {
                shownMenu.Dispose();
            }
            shownMenu = new ContextMenuStrip();
            shownMenu.Name = "ContactMenu";
            foreach (IContactContextMenu person in people)
            {
                List<string> numbers = GetPhoneNumbers(person);
                List<string> addresses = GetEmailAddresses(person);
                if (numbers.Count + addresses.Count == 0)
                {
                    continue;
                }
                if (shownMenu.Items.Count > 0)
                {
                    shownMenu.Items.Add(new ToolStripSeparator());
                }
                shownMenu.Items.Add(new ToolStripLabel(GetDisplayName(person)));
                foreach (string number in numbers)
                {
                    shownMenu.Items.Add(number, null, (sender, e) => this.Call(number));
                }
                foreach (string address in addresses)
                {
                    shownMenu.Items.Add(address, null, (sender, e) => this.Mail(address));
                }
            }
            shownMenu.Show(left, top);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return shownMenu;
        }

        /// <summary>
        /// Calls the number.
        /// </summary>
        private void Call(string number)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                this.controller.CallManager.MakeCall(number);
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Opens a new mail to the address.
        /// </summary>
        private void Mail(string address)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            try
            {
                EmailInfo emailInfo = new EmailInfo();
                emailInfo.Email = address;
                this.controller.AddIn.EmailManager.Compose(new List<EmailInfo> { emailInfo });
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
    }
}
