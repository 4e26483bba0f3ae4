using System;

namespace Lorvolin.CA.OutlookIntegrationCommon.Contact
{
    /// <summary>
    /// The explorer's contact menu: a popup listing the people with their numbers to call and
    /// their addresses to mail.
    /// </summary>
    public class ContactMenu : AbstractContactMenu
    {
        /// <summary>
        /// Shows the menu of a mail's people at the screen point.
        /// </summary>
        public override object ShowEmailContextMenu(int left, int top)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Shows the menu of the selected contacts at the screen point.
        /// </summary>
        public override object ShowContactContextMenu(int left, int top, bool flag)
        {
            throw new NotImplementedException();
        }
    }
}
