using System.Reflection;

using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;
using Lorvolin.LoggerIF;
using Lorvolin.CA.OutlookIntegration2007.Inspector;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegration2007.Properties;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegrationCommon.RibbonContact;

namespace Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems
{
    /// <summary>
    /// Represents a 'Contact' button.
    /// </summary>
    public class InspectorContactRibbonItem : AbstractInspectorRibbonItem
    {
        /// <summary>
        /// The main menu of ribbon contact.
        /// </summary>
        RibbonContactMenu ribbonContactMenu = new RibbonContactMenu();

        /// <summary>
        /// Creates a new instance of the InspectorContactRibbonItem class.
        /// </summary>
        /// <param name="ribbonTab">The ribbon tab.</param>
        public InspectorContactRibbonItem(AbstractInspectorRibbonTab ribbonTab)
            : base(ribbonTab)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            FeatureName = "Common.Contact";
            Caption = OILanguageController.GetInstance.Call.Contact;
            Image = Resources.contact_png32;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Gets the XML contents to display within this button's menu.
        /// </summary>
        /// <returns>The XML contents to display within this button's menu.</returns>
        public override string GetContent()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // The menu is rebuilt on every call so that it reflects the item currently open in the
            // inspector. Without a WrappedInspector the empty contact menu is given.
            if (WrappedInspector != null)
            {
                ribbonContactMenu = WrappedInspector.Manager.ThisAddIn.RibbonContactMenuManager.PopulateContactMenu(WrappedInspector.Inspector.CurrentItem) as RibbonContactMenu;
            }

            // Mail items get the e-mail context menu. Every other item type gets the contact menu
            // with its flag set to false.
            if (WrappedInspector != null && WrappedInspector.Inspector.CurrentItem is MailItem)
            {
                DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                // The coordinates are zero because the result is used as XML menu content for the
                // ribbon, not shown at a screen position.
                return (string)ribbonContactMenu.ShowEmailContextMenu(0, 0);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return (string)ribbonContactMenu.ShowContactContextMenu(0, 0, false);
        }

        #region Language implementation
        /// <summary>
        /// Updates the language.
        /// </summary>
        protected override void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            Caption = OILanguageController.GetInstance.Call.Contact;
            base.UpdateLanguage();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion
    }
}
