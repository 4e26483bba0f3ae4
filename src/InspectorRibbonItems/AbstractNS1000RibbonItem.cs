/*
 * Base for ribbon items shown on the NS1000 inspector tab: it keeps the tab's message type and
 * decides an item's visibility by asking OutlookWindowManager whether the feature is displayed for
 * that window type and message type.
 */
using System;
using System.Reflection;

using Lorvolin.CA.OutlookIntegrationCommon.Features.NS1000;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems {
    public abstract class AbstractNS1000RibbonItem: AbstractInspectorRibbonItem{
        #region Public Protected Methods and Property
        /// <summary>
        /// Copied from the tab in the constructor; it keeps its default value when the tab is null.
        /// </summary>
        protected MessageType MessageType { get; set; }
        #endregion

        #region Constructer
        protected AbstractNS1000RibbonItem(InspectorNS1000RibbonTab ribbonTab):base(ribbonTab) {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            if (ribbonTab != null) {
                MessageType = ribbonTab.MessageType;
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #endregion

        #region Overwrite
        /// <summary>
        /// Enabled and DisabledVisible make this return true; any other result and any exception
        /// return false.
        /// </summary>
        protected override bool CheckSupported() {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());
            bool isVisible = false;
            try {
                // The query key is the Inspector window type name, the FeatureName a subclass
                // sets, and this item's message type, each passed as a string.
                DisplayType result = OutlookWindowManager.Instance.CheckDisplay(WindowType.Inspector.ToString(), FeatureName, MessageType.ToString());
                switch (result) {
                    case DisplayType.Enabled:
                    case DisplayType.DisabledVisible:
                        isVisible = true;
                        break;
                    default:
                        isVisible = false;
                        break;    
                }
            } catch (Exception ex) {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message);
            }
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
            return isVisible;
        }
        #endregion

    }
}
