using System;
using Lorvolin.CA.OutlookIntegrationCommon.Contact;

namespace Lorvolin.CA.OutlookIntegrationCommon.RibbonContact
{
    /// <summary>
    /// The inspector's contact menu: the ribbon XML of a dynamic menu listing the people with
    /// their numbers to call and their addresses to mail.
    /// </summary>
    public class RibbonContactMenu : AbstractContactMenu
    {
        /// <summary>
        /// Returns the menu XML of a mail's people.
        /// </summary>
        public override object ShowEmailContextMenu(int left, int top)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns the menu XML of the contacts.
        /// </summary>
        public override object ShowContactContextMenu(int left, int top, bool flag)
        {
            throw new NotImplementedException();
        }
    }
}
