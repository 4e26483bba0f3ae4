/*
 * Supplies Office ribbon XML for two Outlook inspector ribbon IDs and dispatches the ribbon's
 * callbacks to a per-inspector tab object. Office first asks for markup through GetCustomUI and
 * hands over the ribbon through RibbonLoad. After that, AddInspector and RemoveInspector keep two
 * dictionaries, keyed by the wrapped inspector, in step: one holds call-control tabs and one holds
 * NS1000 tabs. Each callback finds the inspector behind its control's Context through the
 * inspector manager, looks up the matching tab, and forwards the call to it, returning a neutral
 * value when no tab is found. A few callbacks instead act directly on the control's Tag to call,
 * email, play a voice message or label it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using Microsoft.Office.Core;
using stdole;
using Lorvolin.CA.OutlookIntegration2007.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegration2007.Inspector;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonTab;
using Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegrationCommon.Contact;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.CA.OutlookIntegration2007.Ribbon;
using Lorvolin.CA.OutlookIntegration2007.Properties;
using Microsoft.Office.Tools.Outlook;
using Microsoft.Office.Interop.Outlook;
using Lorvolin.LoggerIF;


namespace Lorvolin.CA.OutlookIntegration2007.Ribbon
{
    /// <summary>
    /// Office invokes the ribbon callbacks named in the XML on this object through COM, so the
    /// class must be COM-visible.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class RibbonItemsManager : IRibbonExtensibility, IRibbonItemsManager
    {
        /// <summary>
        /// Ribbon handed over by Office in RibbonLoad; it stays null until then, and AddInspector
        /// refuses to create tabs while it is null.
        /// </summary>
        private Microsoft.Office.Core.IRibbonUI ribbon;
        /// <summary>
        /// Resolves a control's Context into a WrappedInspector and reaches the add-in's call,
        /// email and voice-message managers; set through SetInspectorManager and used without a
        /// null check by the lookup helpers.
        /// </summary>
        private InspectorManager inspectorManager;
        /// <summary>
        /// Maps an Office ribbon ID to the manifest resource name of its XML; filled once in the
        /// constructor and read by GetCustomUI.
        /// </summary>
        private Dictionary<String, String> ribbonIdResourceCollection = new Dictionary<String, String>();
        /// <summary>
        /// Call-control tab for each open inspector; a key is added by AddInspector and removed by
        /// RemoveInspector.
        /// </summary>
        private Dictionary<WrappedInspector, InspectorCallControlRibbonTab> wrappedInspectorCollection = new Dictionary<WrappedInspector, InspectorCallControlRibbonTab>();
        /// <summary>
        /// NS1000 tab for each open inspector, kept in step with the call-control dictionary by the
        /// same add and remove calls.
        /// </summary>
        private Dictionary<WrappedInspector, InspectorNS1000RibbonTab> wrappedInspectorNS1000RibbonCollection = new Dictionary<WrappedInspector, InspectorNS1000RibbonTab>();

        /// <summary>
        /// Builds the ribbon-ID-to-resource map before Office can call GetCustomUI.
        /// </summary>
        public RibbonItemsManager()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            this.InitializeRibbonIdResourceCollection();
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Must be called before any callback that looks up a tab, because those lookups call into
        /// the inspector manager.
        /// </summary>
        public void SetInspectorManager(InspectorManager inspectorManager)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            this.inspectorManager = inspectorManager;
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Creates and initializes both tabs for a new inspector and returns true if at least one
        /// was created. Returns false with no effect when the inspector is null, when RibbonLoad
        /// has not yet supplied a ribbon, or when both tabs already exist.
        /// </summary>
        public bool AddInspector(WrappedInspector wrappedInspector)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            bool ret = false;
            // Both tab types take the ribbon in their constructor, so no tab can be built before
            // RibbonLoad.
            if (wrappedInspector != null && this.ribbon != null)
            {
                // Each dictionary is checked on its own, so a second call for the same inspector
                // creates only a tab that is missing.
                if (this.wrappedInspectorCollection.ContainsKey(wrappedInspector) == false)
                {
                    InspectorCallControlRibbonTab callControlRibbon = new InspectorCallControlRibbonTab(wrappedInspector, this.ribbon);
                    callControlRibbon.Initialize();
                    this.wrappedInspectorCollection.Add(wrappedInspector, callControlRibbon);
                    ret = true;
                }
                if (this.wrappedInspectorNS1000RibbonCollection.ContainsKey(wrappedInspector) == false)
                {
                    InspectorNS1000RibbonTab ns1000Ribbon = new InspectorNS1000RibbonTab(wrappedInspector, this.ribbon);
                    ns1000Ribbon.Initialize();   
                    this.wrappedInspectorNS1000RibbonCollection.Add(wrappedInspector, ns1000Ribbon);
                    ret = true;
                }
                // Makes Office query the callbacks again, so the controls of the new inspector
                // pick up their state from its tabs; this also runs when nothing new was added.
                this.ribbon.Invalidate();
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return ret;
        }

        /// <summary>
        /// Deinitializes and drops both tabs of a closing inspector; returns true if either
        /// existed. A null or unknown inspector returns false. The ribbon is not invalidated here.
        /// </summary>
        public bool RemoveInspector(WrappedInspector wrappedInspector)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            bool ret = false;
            if (wrappedInspector != null)
            {
                if (this.wrappedInspectorCollection.ContainsKey(wrappedInspector))
                {
                    // Deinitialize runs while the tab is still in the dictionary, before Remove
                    // drops the last reference held here.
                    this.wrappedInspectorCollection[wrappedInspector].Deinitialize();
                    this.wrappedInspectorCollection.Remove(wrappedInspector);
                    ret = true;
                }
                if (this.wrappedInspectorNS1000RibbonCollection.ContainsKey(wrappedInspector))
                {
                    this.wrappedInspectorNS1000RibbonCollection[wrappedInspector].Deinitialize();
                    this.wrappedInspectorNS1000RibbonCollection.Remove(wrappedInspector);
                    ret = true;
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return ret;
        }

        /// <summary>
        /// Only logs entry and exit; all setup happens in the constructor and SetInspectorManager.
        /// </summary>
        public void Initialize()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Only logs entry and exit; tabs are released one by one through RemoveInspector.
        /// </summary>
        public void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// IRibbonExtensibility entry point: Office passes the ribbon ID of the window being opened
        /// and receives the XML text for it. For example, "Microsoft.Outlook.Contact" returns the
        /// call-control button XML. A null, empty or unmapped ID returns an empty string, so no
        /// custom markup is supplied for that window type.
        /// </summary>
        public string GetCustomUI(string RibbonID)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            if (string.IsNullOrEmpty(RibbonID) == false && this.ribbonIdResourceCollection.ContainsKey(RibbonID))
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return GetResourceText(this.ribbonIdResourceCollection[RibbonID]);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return string.Empty;
        }

        /// <summary>
        /// Loads a manifest resource of this assembly as text. The name is compared
        /// case-insensitively against every resource name and the first match is read to its end.
        /// Returns null when no resource matches.
        /// </summary>
        private static string GetResourceText(string resourceName)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            Assembly asm = Assembly.GetExecutingAssembly();
            string[] resourceNames = asm.GetManifestResourceNames();
            for (int i = 0; i < resourceNames.Length; ++i)
            {
                if (string.Compare(resourceName, resourceNames[i], StringComparison.OrdinalIgnoreCase) == 0)
                {
                    // The using block disposes the reader, and with it the resource stream, once
                    // the text has been read.
                    using (StreamReader resourceReader = new StreamReader(asm.GetManifestResourceStream(resourceNames[i])))
                    {
                        if (resourceReader != null)
                        {
                            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                            return resourceReader.ReadToEnd();
                        }
                    }
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return null;
        }

        /// <summary>
        /// Asks Office to refresh all custom controls; does nothing before RibbonLoad has stored
        /// the ribbon.
        /// </summary>
        private void Invalidate()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            if (this.ribbon != null)
            {
                this.ribbon.Invalidate();
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Only the two IDs added here ever get markup from GetCustomUI; adding a ribbon needs a
        /// new entry here and an embedded XML resource with the matching name.
        /// </summary>
        private void InitializeRibbonIdResourceCollection()
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            // Initialize the mapping between the ID of a ribbon and the resource of its xml.
            this.ribbonIdResourceCollection.Add("Microsoft.Outlook.Contact", "Lorvolin.CA.OutlookIntegration2007.Ribbon.InspectorCallControlButton.xml");
            this.ribbonIdResourceCollection.Add("Microsoft.Outlook.Mail.Read", "Lorvolin.CA.OutlookIntegration2007.Ribbon.InspectorNS1000Button.xml");
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Called by Office once the custom UI is loaded. It passes the ribbon to every existing
        /// tab and then stores it, which unblocks AddInspector.
        /// </summary>
        public void RibbonLoad(Microsoft.Office.Core.IRibbonUI ribbonUI)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            foreach (KeyValuePair<WrappedInspector, InspectorCallControlRibbonTab> item in this.wrappedInspectorCollection)
            {
                item.Value.SetRibbonInstance(ribbonUI);
            }

            foreach (KeyValuePair<WrappedInspector, InspectorNS1000RibbonTab> item in this.wrappedInspectorNS1000RibbonCollection)
            {
                item.Value.SetRibbonInstance(ribbonUI);
            }

            // Stored after the loops, so tabs already present receive the instance before new ones
            // are built against it.
            this.ribbon = ribbonUI;
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Label callback for the custom tab: the tag "Lorvolin PBX" returns the localized PBX
        /// text, and any other tag or a null control returns an empty string.
        /// </summary>
        public string InspectorTabGetLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            // Exit is logged before the switch, so the return paths below log nothing further.
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());

            if (control != null)
            {
                string tag = control.Tag;
                switch (tag)
                {
                    case "Lorvolin PBX":
                        return OILanguageController.GetInstance.Common.LorvolinPBX;
                    default:
                        return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Image callback for groups, chosen by the control's Tag: "Call Control" gives the call
        /// icon, "Unified Messaging" gives the phone playback icon, and any other tag or a null
        /// control gives null.
        /// </summary>
        public IPictureDisp InspectorGroupGetImage(Microsoft.Office.Core.IRibbonControl control)
        {
            if (control != null)
            {
                switch (control.Tag)
                {
                    case "Call Control":
                        return IPictureDispConverter.GetIPictureDispFromPicture(Properties.Resources.call_png);
                    case "Unified Messaging":
                        return IPictureDispConverter.GetIPictureDispFromPicture(Properties.Resources.playbackphone_png32);
                    default:
                        return null;
                }
            }
            return null;
        }

        /// <summary>
        /// Group label callback using the same Tag values as InspectorGroupGetImage, returning the
        /// localized call-control or unified-messaging text and an empty string otherwise.
        /// </summary>
        public string InspectorGroupGetLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());

            if (control != null)
            {
                switch (control.Tag)
                {
                    case "Call Control":
                        return OILanguageController.GetInstance.Call.CallControl;
                    case "Unified Messaging":
                        return OILanguageController.GetInstance.NS1000.UnifiedMessaging;
                    default:
                        return string.Empty;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Finds the call-control tab of the inspector that raised the callback: the control's
        /// Context is cast to an Outlook Inspector, mapped to its WrappedInspector by the inspector
        /// manager, and looked up in the dictionary. Returns null for a null control, a context
        /// that is not an inspector, or an inspector with no tab.
        /// </summary>
        private InspectorCallControlRibbonTab GetSelectedCallControlRibbonInspector(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            if (control != null)
            {
                WrappedInspector insp = this.inspectorManager.GetWrappedInspector(control.Context as Microsoft.Office.Interop.Outlook.Inspector);
                if (insp != null && this.wrappedInspectorCollection.ContainsKey(insp))
                {
                    DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                    return this.wrappedInspectorCollection[insp];
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return null;
        }

        /// <summary>
        /// Forwards to the inspector's call-control tab; with no tab it returns null, so no image
        /// is shown.
        /// </summary>
        public IPictureDisp GetImage(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            InspectorCallControlRibbonTab callControlRibbon = GetSelectedCallControlRibbonInspector(control);
            if (callControlRibbon != null)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return callControlRibbon.GetImage(control);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return null;
        }

        /// <summary>
        /// Returns the tab's current combo box text, or an empty string with no tab, and
        /// invalidates the ribbon after each successful lookup.
        /// </summary>
        public string GetComboBoxText(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            string ret = string.Empty;
            InspectorCallControlRibbonTab callControlRibbon = this.GetSelectedCallControlRibbonInspector(control);
            if (callControlRibbon != null)
            {
                ret = callControlRibbon.GetComboBoxText(control);
                this.Invalidate();
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return ret;
        }

        /// <summary>
        /// Returns the label of the item at the given index as reported by the tab; an empty string
        /// when there is no tab. The index is passed through unchecked.
        /// </summary>
        public String GetComboBoxItemLabel(Microsoft.Office.Core.IRibbonControl control, int index)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            string ret = string.Empty;
            InspectorCallControlRibbonTab callControlRibbon = this.GetSelectedCallControlRibbonInspector(control);
            if (callControlRibbon != null)
            {
                ret = callControlRibbon.GetComboBoxItemLabel(control, index);
                this.Invalidate();
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return ret;
        }

        /// <summary>
        /// Item count reported by the tab; 0 with no tab, which leaves the combo box list empty.
        /// </summary>
        public Int32 GetComboBoxItemCount(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            int ret = 0;
            InspectorCallControlRibbonTab callControlRibbon = this.GetSelectedCallControlRibbonInspector(control);
            if (callControlRibbon != null)
            {
                ret = callControlRibbon.GetComboBoxItemCount(control);
                this.Invalidate();
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return ret;
        }

        /// <summary>
        /// Passes the text typed or chosen in the combo box to the tab, then invalidates so the
        /// dependent controls are re-queried.
        /// </summary>
        public void OnComboBoxChange(Microsoft.Office.Core.IRibbonControl control, string text)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            InspectorCallControlRibbonTab callControlRibbon = this.GetSelectedCallControlRibbonInspector(control);
            if (callControlRibbon != null)
            {
                callControlRibbon.OnChange(control, text);
                this.Invalidate();
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Runs the tab's action for the pressed control and invalidates afterwards so changed
        /// labels and states are fetched again; without a tab nothing happens.
        /// </summary>
        public void OnAction(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            InspectorCallControlRibbonTab callControlRibbon = this.GetSelectedCallControlRibbonInspector(control);
            if (callControlRibbon != null)
            {
                callControlRibbon.OnAction(control);
                this.Invalidate();
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Label from the call-control tab, or an empty string when the inspector has none.
        /// </summary>
        public string GetLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            InspectorCallControlRibbonTab callControlRibbon = this.GetSelectedCallControlRibbonInspector(control);
            if (callControlRibbon != null)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return callControlRibbon.GetLabel(control);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return string.Empty;            
        }

        /// <summary>
        /// Visibility from the call-control tab; with no tab the control is hidden.
        /// </summary>
        public bool GetVisible(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            InspectorCallControlRibbonTab callControlRibbon = this.GetSelectedCallControlRibbonInspector(control);
            if (callControlRibbon != null)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return callControlRibbon.GetVisible(control);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return false;            
        }

        /// <summary>
        /// Enabled state from the call-control tab; with no tab the control is disabled.
        /// </summary>
        public bool GetEnabled(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            InspectorCallControlRibbonTab callControlRibbon = this.GetSelectedCallControlRibbonInspector(control);
            if (callControlRibbon != null)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return callControlRibbon.GetEnabled(control);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return false;            
        }

        /// <summary>
        /// Dynamic menu content from the call-control tab, or an empty string when the inspector
        /// has no tab.
        /// </summary>
        public string GetContent(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            InspectorCallControlRibbonTab callControlRibbon = this.GetSelectedCallControlRibbonInspector(control);
            if (callControlRibbon != null)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return callControlRibbon.GetContent(control);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return string.Empty;
        }

        /// <summary>
        /// Fixed call icon for call menu items, whatever the control.
        /// </summary>
        public IPictureDisp ContactButtonGetCallMenuItemImage(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return IPictureDispConverter.GetIPictureDispFromPicture(Properties.Resources.call_png);
        }

        /// <summary>
        /// Fixed email icon for email menu items, whatever the control.
        /// </summary>
        public IPictureDisp ContactButtonGetEmailMenuItemImage(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return IPictureDispConverter.GetIPictureDispFromPicture(Properties.Resources.email_png);
        }

        /// <summary>
        /// The control's Tag is handed straight to MakeCall as the call target; nothing happens
        /// without an inspector manager or with a null control.
        /// </summary>
        public void CallRibbonMenuItemClicked(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            if (this.inspectorManager != null && control != null)
            {
                this.inspectorManager.ThisAddIn.Controller.CallManager.MakeCall(control.Tag);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Wraps the address held in the control's Tag in a one-entry EmailInfo list and passes it
        /// to the email manager to compose a message.
        /// </summary>
        public void EmailRibbonMenuItemClicked(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            if (this.inspectorManager != null && control != null)
            {
                List<EmailInfo> emailList = new List<EmailInfo>();
                EmailInfo emailInfo = new EmailInfo();
                emailInfo.Email = control.Tag;
                emailList.Add(emailInfo);
                this.inspectorManager.ThisAddIn.EmailManager.Compose(emailList);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Same lookup as GetSelectedCallControlRibbonInspector, but against the NS1000 dictionary;
        /// returns null when the inspector has no NS1000 tab.
        /// </summary>
        private InspectorNS1000RibbonTab GetSelectedNS1000RibbonInspector(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            if (control != null)
            {
                WrappedInspector insp = this.inspectorManager.GetWrappedInspector(control.Context as Microsoft.Office.Interop.Outlook.Inspector);
                if (insp != null && this.wrappedInspectorNS1000RibbonCollection.ContainsKey(insp))
                {
                    DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                    return this.wrappedInspectorNS1000RibbonCollection[insp];
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return null;
        }

        /// <summary>
        /// Label from the inspector's NS1000 tab, or an empty string when there is none.
        /// </summary>
        public string NS1000ButtonGetLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            InspectorNS1000RibbonTab NS1000Ribbon = GetSelectedNS1000RibbonInspector(control);
            if (NS1000Ribbon != null)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return NS1000Ribbon.GetLabel(control);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return String.Empty;
        }

        /// <summary>
        /// Image from the NS1000 tab, or null when there is none.
        /// </summary>
        public IPictureDisp NS1000ButtonGetImage(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            InspectorNS1000RibbonTab NS1000Ribbon = GetSelectedNS1000RibbonInspector(control);
            if (NS1000Ribbon != null)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return NS1000Ribbon.GetImage(control);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return null;
        }

        /// <summary>
        /// Visibility from the NS1000 tab; hidden when there is no tab.
        /// </summary>
        public bool NS1000ButtonGetVisible(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            InspectorNS1000RibbonTab NS1000Ribbon = GetSelectedNS1000RibbonInspector(control);
            if (NS1000Ribbon != null)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return NS1000Ribbon.GetVisible(control);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return false;
        }

        /// <summary>
        /// Enabled state from the NS1000 tab; disabled when there is no tab.
        /// </summary>
        public bool NS1000ButtonGetEnabled(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            InspectorNS1000RibbonTab NS1000Ribbon = GetSelectedNS1000RibbonInspector(control);
            if (NS1000Ribbon != null)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return NS1000Ribbon.GetEnabled(control);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return false;
        }

        /// <summary>
        /// Menu content from the NS1000 tab, or an empty string when there is none.
        /// </summary>
        public string NS1000ButtonGetContent(Microsoft.Office.Core.IRibbonControl control)
        {
           DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
           InspectorNS1000RibbonTab NS1000Ribbon = GetSelectedNS1000RibbonInspector(control);
            if (NS1000Ribbon != null)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return NS1000Ribbon.GetContent(control);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return string.Empty;
        }

        /// <summary>
        /// Unlike the call-control OnAction, this does not invalidate the ribbon after the tab
        /// handles the action.
        /// </summary>
        public void NS1000ButtonOnAction(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            InspectorNS1000RibbonTab NS1000Ribbon = GetSelectedNS1000RibbonInspector(control);
            if (NS1000Ribbon != null)
            {
                NS1000Ribbon.OnAction(control);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Group visibility comes from the tab's IsNS1000Visible, which is given no control, so the
        /// answer covers the whole group of that inspector.
        /// </summary>
        public bool GetNS1000RibbonGroupVisible(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            InspectorNS1000RibbonTab NS1000Ribbon = GetSelectedNS1000RibbonInspector(control);
            if (NS1000Ribbon != null)
            {
                DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
                return NS1000Ribbon.IsNS1000Visible();
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return false;
        }

        /// <summary>
        /// The Tag holds what is opened with its default application. A failed start shows a modal
        /// localized error box. A null control does nothing because the condition stops before the
        /// start call.
        /// </summary>
        public void PlayBackWithPCRibbonMenuItemClicked(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            if (control != null
                && ProcessHelper.Instance.StartDefaultApplication(control.Tag) == false)
            {
                MessageBoxManager.Instance. ShowModalMessageBox(OILanguageController.GetInstance.ErrorMessage.Category, OILanguageController.GetInstance.ErrorMessage.ErrorFailedToPlaySound);
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Sends the Tag to the voice-message manager for playback by phone. An empty Tag does
        /// nothing. Exceptions are logged to the debug log and swallowed, so the ribbon callback
        /// never throws from here.
        /// </summary>
        public void PlayBackWithPhoneRibbonMenuItemClicked(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            if (control != null
                && string.IsNullOrEmpty(control.Tag) == false)
            {
                try
                {
                    this.inspectorManager.ThisAddIn.Controller.UmaManager.CallUma(control.Tag);
                }
                catch (System.Exception ex)
                {
                    DebugLog.Instance.Error(MethodInfo.GetCurrentMethod(), ex.Message, ex);
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
        }

        /// <summary>
        /// Label for a voice-message item: the file name is cut from the Tag path and its message
        /// type is asked of the voice-message manager. For example, a Tag of dir\voice.wav queries
        /// voice.wav. A null control or empty Tag gives an empty label.
        /// </summary>
        public string GetPlaybackWithPhoneAndPCRibbonLabel(Microsoft.Office.Core.IRibbonControl control)
        {
            DebugLog.Instance.Enter(MethodInfo.GetCurrentMethod());
            string result = string.Empty;
            if (control != null
                && string.IsNullOrEmpty(control.Tag) == false)
            {
                // Get voice message type from UmaManager with file name (control.tag)
                string fileName = Path.GetFileName(control.Tag);
                try
                {
                    // If the lookup throws, the error goes to the error log and the full Tag
                    // becomes the label, so the item still shows some text.
                    result = this.inspectorManager.ThisAddIn.Controller.UmaManager.GetVoiceMessageType(fileName);
                }
                catch (System.Exception ex)
                {
                    ErrorLog.Instance.Error(MethodInfo.GetCurrentMethod(), ex.Message, ex);
                    result = control.Tag;
                }
            }
            DebugLog.Instance.Exit(MethodInfo.GetCurrentMethod());
            return result;
        }
    }
}
