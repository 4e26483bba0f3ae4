/*
 * Base class for one inspector ribbon control: it caches the caption, image and visible/enabled
 * flags and hands them out through the Get* methods. Initialize subscribes to feature-availability
 * and language-change events and then computes the initial state. UpdateAvailability moves itself
 * to the UI thread, recomputes the flags from FeatureManager and the overridable CheckSupported
 * and CheckEnabled, and calls Invalidate so the ribbon refreshes. Derived classes fill
 * FeatureName, Caption and Image, and override the check, UI-hook and combo-box methods they need.
 */
using System;

using Lorvolin.LoggerIF;

using Lorvolin.CA.OutlookIntegrationCommon;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Common;

using Lorvolin.CA.OutlookIntegration2007.AddIn;
using stdole;
using Lorvolin.CA.OutlookIntegration2007.Inspector;
using Lorvolin.CA.OutlookIntegrationDataContracts;

namespace Lorvolin.CA.OutlookIntegration2007.InspectorRibbonItems
{
    public abstract class AbstractInspectorRibbonItem
    {
        #region - private fields -

        #endregion

        #region - private properties -

        /// <summary>
        /// Read on every UpdateAvailability as the FeatureManager key, so derived constructors set
        /// it.
        /// </summary>
        protected String FeatureName { get; set; }

        // button caption
        protected String Caption { get; set; }

        // button image
        protected System.Drawing.Image Image { get; set; }

        /// <summary>
        /// Cached result of the last UpdateAvailability; false until that first runs, and returned
        /// unchanged by GetVisible.
        /// </summary>
        protected bool RibbonButtonVisible { get; set; }

        /// <summary>
        /// Recomputed only when the button is visible; while hidden it keeps whatever value it had
        /// before.
        /// </summary>
        protected bool RibbonButtonEnabled { get; set; }

        #endregion

        #region - public fields -

        /// <summary>
        ///対応するRibbonTab
        /// </summary>
        protected InspectorRibbonTab.AbstractInspectorRibbonTab RibbonTab { get; set; }

        /// <summary>
        /// 対応するInspectorのラッパ
        /// </summary>
        protected WrappedInspector WrappedInspector { get; set; }
        #endregion

        #region - public properties -

        #endregion

        protected AbstractInspectorRibbonItem(InspectorRibbonTab.AbstractInspectorRibbonTab ribbonTab)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // WrappedInspector is taken from the tab, so an item always refers to the same
            // inspector as its tab.
            if (ribbonTab != null)
            {
                RibbonTab = ribbonTab;
                WrappedInspector = ribbonTab.WrappedInspector;
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        #region - public methods -

        /// <summary>
        /// 初期化
        /// </summary>
        public virtual void Initialize()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // Events are hooked before the first state computation, so availability or language
            // changes raised afterwards reach this item.
            ConnectEvents();

            UpdateAvailability();

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

        }

        /// <summary>
        /// 終了時
        /// </summary>
        public virtual void Deinitialize()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // Only unsubscribes; the cached flags and caption are left as they are.
            DisconnectEvents();

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

        }

        #region - event methods -

        #region - IRibbonExtensibility methods -

        #endregion

        #region - public ComAddIn event methods -

        /// <summary>
        /// ボタン表示名称の取得
        /// </summary>
        public virtual String GetLabel()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

            // Returns the cached Caption, so a new label shows only after Caption is changed and
            // the ribbon invalidated, as derived UpdateLanguage overrides do.
            return Caption;
        }

        /// <summary>
        /// ボタン画像の取得
        /// </summary>
        public virtual IPictureDisp GetImage()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

            // The stored Image is converted to the COM picture type on every call.
            return IPictureDispConverter.GetIPictureDispFromPicture(Image);

        }

        /// <summary>
        /// 呼制御ボタン表示可否の取得
        /// </summary>
        public virtual bool GetVisible()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

            return RibbonButtonVisible;

        }

        /// <summary>
        /// ボタン有効可否の取得
        /// </summary>
        public virtual bool GetEnable()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

            return RibbonButtonEnabled;

        }

        /// <summary>
        /// ボタン押下
        /// </summary>
        public virtual void OnAction()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// The combo-box members return empty or zero defaults and OnChange does nothing, which
        /// suits items that are plain buttons; combo-box items override them.
        /// </summary>
        public virtual String GetContent()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

            return string.Empty;
        }

        public virtual void OnChange(string text)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod()); 
        }

        public virtual int GetComboBoxItemCount()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

            return 0;
        }

        public virtual string GetComboBoxItemLabel(int index)
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

            return string.Empty;
        }

        public virtual string GetComboBoxText()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

            return string.Empty;
        }

        #endregion

        #endregion

        #endregion

        #region - protected methods -

        protected virtual void UpdateAvailability()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            try
            {
                // When called off the UI thread, the same method is queued through BeginInvoke and
                // this call returns at once, so the flags and the ribbon are only updated on the
                // thread where the accessor needs no invoke.
                if (WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired)
                {
                    WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke(
                        new System.Windows.Forms.MethodInvoker(() => UpdateAvailability()));

                    DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
                    return;
                }

                // Both the feature-level check and the item's own CheckSupported must pass; the
                // overrides in AbstractCallControlRibbonItem return false when no call is tracked.
                RibbonButtonVisible = FeatureManager.CheckSupported(FeatureName) && CheckSupported();
                if (RibbonButtonVisible)
                {
                    // Enablement is checked the same two-step way, but only for visible buttons;
                    // UpdateUI or DisableUI then runs as a hook for derived classes.
                    RibbonButtonEnabled = FeatureManager.CheckEnabled(FeatureName) && CheckEnabled();
                    if (RibbonButtonEnabled)
                    {
                        UpdateUI();
                    }
                    else
                    {
                        DisableUI();
                    }
                }

                // Runs whether the button ended up visible or not, so hiding a button also reaches
                // the ribbon.
                Invalidate();
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        protected virtual bool CheckEnabled()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

            // The default accepts, leaving the decision to FeatureManager alone.
            return true;
        }

        protected virtual bool CheckSupported()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

            return true;
        }

        protected virtual void UpdateUI()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

        }

        protected virtual void DisableUI()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());

        }

        /// <summary>
        /// 言語切り替え。
        /// buttonにあるラベルなど言語依存の部分を更新
        /// </summary>
        protected virtual void UpdateLanguage()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // Derived overrides update Caption first and then call this, so the invalidation picks
            // up the new text.
            Invalidate();

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }
        #region - event methods -

        #region - private methods -

        /// <summary>
        /// イベント登録
        /// </summary>
        protected virtual void ConnectEvents()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            // UpdateAvailability is the handler for feature-availability changes, so every such
            // event recomputes the flags and invalidates the ribbon.
            FeatureManager.AvailabilityUpdated += new AvailabilityEventHandler(UpdateAvailability);

            // Subscribes the virtual UpdateLanguage, so derived overrides receive language
            // changes.
            Lorvolin.CA.OutlookIntegrationCommon.Language.OILanguageManager.LanguageChanged += UpdateLanguage;

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// イベント解除
        /// </summary>
        protected virtual void DisconnectEvents()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            Lorvolin.CA.OutlookIntegrationCommon.Language.OILanguageManager.LanguageChanged -= UpdateLanguage;

            // Removed with a fresh delegate, which equals the added one because its target and
            // method match.
            FeatureManager.AvailabilityUpdated -= new AvailabilityEventHandler(UpdateAvailability);

            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        protected void Invalidate()
        {
            DebugLog.Instance.Enter(System.Reflection.MethodBase.GetCurrentMethod());

            try
            {
                // Off the UI thread the refresh is queued through BeginInvoke and the call returns
                // at once; the ribbon is only touched on the UI side.
                if (WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired)
                {
                    WrappedInspector.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke(
                        new System.Windows.Forms.MethodInvoker(() => Invalidate()));

                    return;
                }

                // A missing tab or ribbon object means there is nothing to refresh, and no error
                // is raised.
                if(RibbonTab != null)
                { 
                    if(RibbonTab.Ribbon != null)
                    {
                        RibbonTab.Ribbon.Invalidate();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(System.Reflection.MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
     
            DebugLog.Instance.Exit(System.Reflection.MethodBase.GetCurrentMethod());
        }

        #endregion

        #endregion

        #endregion
    }
}
