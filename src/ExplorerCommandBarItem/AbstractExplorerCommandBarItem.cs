/*
 * Base class for an Outlook explorer command bar item that finds its controls by Tag across the
 * explorer's command bars and pushes each state change to every match. Initialize applies language
 * and availability once, then subscribes to the language and feature-availability events;
 * Deinitialize unsubscribes. UpdateAvailability moves itself onto the UI thread, derives
 * visibility and enablement from FeatureManager ANDed with the CheckSupported and CheckEnabled
 * overrides, calls the UpdateUI or DisableUI hook, then runs RefreshUI. Every property setter runs
 * a fresh control search, so controls added under the same Tag later still receive later writes.
 * Subclasses set Tag and FeatureName and override the hooks.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBars;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Common;
using Lorvolin.CA.OutlookIntegrationCommon.Language;
using Lorvolin.LoggerIF;
using stdole;
using MsoTriState = Microsoft.Office.Core.MsoTriState;

namespace Lorvolin.CA.OutlookIntegration2007.ExplorerCommandBarItem
{
    /// <summary>
    /// Explorer command bar item
    /// </summary>
    public abstract class AbstractExplorerCommandBarItem
    {
        /// <summary>
        /// Backing fields hold the last value written; the getters return these and never read
        /// state back from the Office controls.
        /// </summary>
        private bool enabled;
        private bool visible;
        private string caption;

        /// <summary>
        /// Only the command bar is stored here; Tag must be set before Initialize, otherwise
        /// GetAllControls returns null and every setter and UpdateAvailability do nothing.
        /// </summary>
        protected AbstractExplorerCommandBarItem(AbstractExplorerCommandBar commandBar)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            CommandBar = commandBar;

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Get all controls
        /// </summary>
        /// <returns>all controls</returns>
        public CommandBarControls GetAllControls()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            //find controls
            if (CommandBar != null &&
                !string.IsNullOrEmpty(this.Tag))
            {
                DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                // Searches all command bars of the wrapped explorer for controls carrying this
                // Tag. IsControlExist treats any non-null result as "controls exist".
                return (CommandBar.WrappedExplorer.Explorer.CommandBars.FindControls(Type.Missing, (int)MsoControlType.msoControlButton, this.Tag
                                                                                     , Type.Missing));
            }
            else
            {
                DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                // With no command bar or an empty Tag there is nothing to search; every caller
                // treats null as "no controls" and skips its work.
                return null;
            }
        }

        /// <summary>
        /// Initializes the instance
        /// </summary>
        public virtual void Initialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Initial state is applied directly before subscribing, so the item is correct even if
            // neither event ever fires.
            UpdateLanguage();
            UpdateAvailability();
            
            // C# events keep duplicate subscriptions, so calling Initialize twice without
            // Deinitialize would run each handler twice per event.
            ConnectEvents();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Deinitializes the instance and releases all resources
        /// </summary>
        public virtual void Deinitialize()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            // Only unsubscribes; the controls keep whatever caption, visibility and enablement
            // were last written.
            DisconnectEvents();
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Connect events
        /// </summary>
        protected virtual void ConnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            
            // Until DisconnectEvents runs, these subscriptions keep this instance reachable from
            // the managers' events.
            OILanguageManager.LanguageChanged += UpdateLanguage;
            FeatureManager.AvailabilityUpdated += UpdateAvailability;
                                                 
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Disconnect events
        /// </summary>
        protected virtual void DisconnectEvents()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            
            // Removes handlers in reverse order of ConnectEvents; removing a handler that was
            // never added is a no-op for C# events.
            FeatureManager.AvailabilityUpdated -= UpdateAvailability;
            OILanguageManager.LanguageChanged -= UpdateLanguage;
            
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Check if ready to use
        /// </summary>
        /// <returns>true if ready</returns>
        protected virtual bool CheckEnabled()
        {
            // Default allows enabling; overrides add item-specific conditions that are ANDed with
            // FeatureManager.CheckEnabled.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return true;
        }

        /// <summary>
        /// Check if supported
        /// </summary>
        /// <returns>true if supported</returns>
        protected virtual bool CheckSupported()
        {
            // Default allows showing; overrides add item-specific conditions that are ANDed with
            // FeatureManager.CheckSupported.
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return true;
        }

        /// <summary>
        /// Update availability
        /// </summary>
        protected virtual void UpdateAvailability()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            
            try
            {
                // The availability event may be raised off the UI thread. BeginInvoke queues this
                // same method on the UI thread and returns at once. On the queued run
                // InvokeRequired is false, so the work below runs there.
                if (CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.UIThreadAccessor.InvokeRequired)
                {
                    CommandBar.WrappedExplorer.Manager.ThisAddIn.Controller.UIThreadAccessor.BeginInvoke(new MethodInvoker(() => UpdateAvailability()));

                    DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                    return;
                }

                // Nothing to update when no control with this Tag exists, for example before the
                // buttons are created.
                if (IsControlExist())
                {
                    // Example: the feature is supported but the override returns false, so Visible
                    // is false. Enabled is left unchanged, neither hook runs, and RefreshUI still
                    // runs below.
                    Visible = FeatureManager.CheckSupported(FeatureName) && CheckSupported();
                    if (Visible)
                    {
                        // Enablement is only evaluated for visible items, so DisableUI runs only
                        // for a shown but disabled item.
                        Enabled = FeatureManager.CheckEnabled(FeatureName) && CheckEnabled();
                        if(Enabled)
                        {
                            UpdateUI();
                        }
                        else
                        {
                            DisableUI();
                        }   
                    }
                    // Re-evaluates the checks once more and rewrites Visible, catching a result
                    // that changed while the hooks ran.
                    RefreshUI();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including COM errors from the controls or a null CommandBar, is
                // logged and swallowed, so the event raiser never sees an exception.
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Update UI
        /// </summary>
        protected virtual void UpdateUI()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Disable UI
        /// </summary>
        protected virtual void DisableUI()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Update language
        /// </summary>
        protected virtual void UpdateLanguage()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Refresh UI
        /// </summary>
        protected void RefreshUI()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // isChanged compares against the backing field. Right after UpdateAvailability set it,
            // this is true only if a check returns a different answer the second time.
            var isEnabled = FeatureManager.CheckEnabled(this.FeatureName) && CheckEnabled();
            var isChanged = Enabled != isEnabled;

            var isVisible = FeatureManager.CheckSupported(this.FeatureName) && CheckSupported();
            // Visible is written on every call, even when hidden. Enabled is written only when the
            // item is visible and the value changed. Example: the field is true and the check now
            // gives false with the item visible, so Enabled becomes false and Visible is written a
            // second time.
            Visible = isVisible;

            if (isVisible)
            {
                if (isChanged)
                {
                    Enabled = isEnabled;
                    Visible = isVisible;
                }
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Check if control exist
        /// </summary>
        /// <returns>true if exist</returns>
        protected bool IsControlExist()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            // Each call runs a full FindControls search, so this costs one search per call.
            if (GetAllControls() != null)
            {
                DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
                return true;
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return false;
        }

        /// <summary>
        /// Tag of controls
        /// </summary>
        public string Tag { get; set; }

        /// <summary>
        /// Gets or sets enabled
        /// </summary>
        protected bool Enabled
        {
            get { return enabled; }
            set
            {
                // The field is updated before the search, so the getter reflects the requested
                // value even when no control is found.
                enabled = value;
                CommandBarControls controls = GetAllControls();
                if (controls != null)
                {
                    // The setters all follow this pattern: write to every control matching the Tag
                    // and skip null entries.
                    foreach (CommandBarControl control in controls)
                    {
                        if (control != null)
                        {
                            // Each control found receives the value, so duplicated buttons stay in
                            // step.
                            control.Enabled = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets visible
        /// </summary>
        protected bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                CommandBarControls controls = GetAllControls();
                if (controls != null)
                {
                    foreach (CommandBarControl control in controls)
                    {
                        if (control != null)
                        {
                            control.Visible = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subclasses typically set this from UpdateLanguage. The value is also kept in a field, so
        /// the getter works without controls.
        /// </summary>
        protected string Caption
        {
            get { return caption; }
            set
            {
                caption = value;
                CommandBarControls controls = GetAllControls();
                if (controls != null)
                {
                    foreach (CommandBarControl control in controls)
                    {
                        if (control != null)
                        {
                            control.Caption = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Write-only with no backing field, so a value written while no control exists is lost and
        /// must be written again later.
        /// </summary>
        protected string TooltipText
        {
            set
            {
                CommandBarControls controls = GetAllControls();
                if (controls != null)
                {
                    foreach (CommandBarControl control in controls)
                    {
                        if (control != null)
                        {
                            control.TooltipText = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds or removes the group separator line before each matching control.
        /// </summary>
        protected bool BeginGroup
        {
            set
            {
                CommandBarControls controls = GetAllControls();
                if (controls != null)
                {
                    foreach (CommandBarControl control in controls)
                    {
                        if (control != null)
                        {
                            control.BeginGroup = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets feature name
        /// </summary>
        protected string FeatureName { get; set; }

        /// <summary>
        /// Gets or sets separator
        /// </summary>
        protected bool AddSeparator { get; set; }

        /// <summary>
        /// UpdateAvailability and GetAllControls reach the Outlook explorer and the add-in
        /// controller through this.
        /// </summary>
        protected AbstractExplorerCommandBar CommandBar { get; set; }

        #region for combo box

        protected MsoComboStyle ComboBoxStyle
        {
            set
            {
                CommandBarControls controls = GetAllControls();
                if (controls != null)
                {
                    // The foreach casts each found control to CommandBarComboBox, so a control of
                    // another kind makes this setter throw InvalidCastException. The combo box
                    // members below share this rule.
                    foreach (CommandBarComboBox control in controls)
                    {
                        if (control != null)
                        {
                            control.Style = value;
                        }
                    }
                }
            }
        }
        #endregion

        #region for button
        protected MsoButtonStyle Style
        {
            set
            {
                CommandBarControls controls = GetAllControls();
                if (controls != null)
                {
                    // The button members in this region cast each control to CommandBarButton, so
                    // they throw if a found control is not a button.
                    foreach (CommandBarButton control in controls)
                    {
                        if (control != null)
                        {
                            control.Style = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the pressed or unpressed state of every matching button.
        /// </summary>
        protected MsoButtonState State
        {
            set
            {
                CommandBarControls controls = GetAllControls();
                if (controls != null)
                {
                    foreach(CommandBarButton control in controls)
                    {
                        if (control != null)
                        {
                            control.State = value;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Picture and Mask are applied separately to each button; the mask marks which parts of
        /// the picture are transparent.
        /// </summary>
        protected IPictureDisp Picture
        {
            set
            {
                CommandBarControls controls = GetAllControls();
                if (controls != null)
                {
                    foreach (CommandBarButton control in controls)
                    {
                        if (control != null)
                        {
                            control.Picture = value;
                        }
                    }
                }
            }
        }

        protected IPictureDisp Mask
        {
            set
            {
                CommandBarControls controls = GetAllControls();
                if (controls != null)
                {
                    foreach (CommandBarButton control in controls)
                    {
                        if (control != null)
                        {
                            control.Mask = value;
                        }
                    }
                }
            }
        }
        #endregion

        #region for combo box

        protected int Width
        {
            set
            {
                CommandBarControls controls = GetAllControls();
                if (controls != null)
                {
                    foreach (CommandBarComboBox control in controls)
                    {
                        if (control != null)
                        {
                            control.Width = value;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Selects the same list position in every matching combo box; each combo box needs the
        /// same item list for this to mean the same entry.
        /// </summary>
        protected int ListIndex
        {
            set
            {
                CommandBarControls controls = GetAllControls();
                if (controls != null)
                {
                    foreach (CommandBarComboBox control in controls)
                    {
                        if (control != null)
                        {
                            control.ListIndex = value;
                        }
                    }
                }
            }
        }

        protected int DropDownWidth
        {
            set
            {
                CommandBarControls controls = GetAllControls();
                if (controls != null)
                {
                    foreach (CommandBarComboBox control in controls)
                    {
                        if (control != null)
                        {
                            control.DropDownWidth = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the edit text of each matching combo box without touching its item list.
        /// </summary>
        protected string Text
        {
            set
            {
                CommandBarControls controls = GetAllControls();
                if (controls != null)
                {
                    foreach (CommandBarComboBox control in controls)
                    {
                        if (control != null)
                        {
                            control.Text = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Empties the item list of each matching combo box; it is usually followed by AddItem
        /// calls to refill it.
        /// </summary>
        protected void Clear()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            CommandBarControls controls = GetAllControls();
            if (controls != null)
            {
                foreach (CommandBarComboBox control in controls)
                {
                    if (control != null)
                    {
                        control.Clear();
                    }
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Adds the same entry to every matching combo box; index is passed unchanged to
        /// CommandBarComboBox.AddItem for each one.
        /// </summary>
        protected void AddItem(string text, object index)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());

            CommandBarControls controls = GetAllControls();
            if (controls != null)
            {
                foreach (CommandBarComboBox control in controls)
                {
                    if (control != null)
                    {
                        control.AddItem(text, index);
                    }
                }
            }

            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }
        #endregion
    }
}
