using System;
using System.Reflection;

using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Lorvolin.CA.OutlookIntegration2007.Helper;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems
{
    /// <summary>
    /// Provider options ribbon item class for Inspector (contact).
    /// This class inherits InspectorContactRibbonItem class.
    /// </summary>
    public class InspectorContactRibbonNS1000Item : InspectorContactRibbonItem
    {
        /// <summary>
        /// Initializes a new instance of the InspectorContactRibbonNS1000Item class.
        /// </summary>
        /// <param name="ribbonTab">Inspector tab class.</param>
        public InspectorContactRibbonNS1000Item(AbstractInspectorRibbonTab ribbonTab) :
                                                  base(ribbonTab)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Returns if this ribbon item is enabled or not.
        /// </summary>
        /// <returns>Validity of this item.</returns>
        protected override bool CheckEnabled()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Any failure while reading the item or its header leaves the item disabled instead of
            // letting the exception reach the ribbon.
            try
            {
                // Check e-mail or not.
                MailItem mailItem =
                    WrappedInspector.Inspector.CurrentItem as MailItem;

                // Items that are not mail, such as contacts or appointments, never carry the
                // header, so the item stays disabled for them.
                if (mailItem != null)
                {
                    // Read internet message header
                    if (!String.IsNullOrEmpty(ExtendedMapiHelper.Instance.ReadMessageHeader(mailItem, "Caller-ID")))
                    {
                        DebugLog.Instance.Exit(
                            MethodBase.GetCurrentMethod());
                        // Enabled only when the Caller-ID header is present and non-empty; a
                        // missing or empty header falls through to false.
                        return true;
                    }
                }
            }
            catch
            {
                // ignore.
            }

            // Reached on non-mail items, on a missing header and after any caught exception.
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return false;
        }
    }
}
