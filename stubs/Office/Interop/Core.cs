// Stand-in for the Office shared interop assembly (Microsoft.Office.Core): command bars and the ribbon.
// Only the members the add-in uses are declared, in the shape of the real interop types.
// The working objects behind these interfaces are in the OfficeStandIn namespace.
using System.Collections;

namespace Microsoft.Office.Core
{
    /// <summary>Where a command bar docks.</summary>
    public enum MsoBarPosition
    {
        /// <summary>At the top of the window.</summary>
        msoBarTop = 1
    }

    /// <summary>Kind of a command bar control.</summary>
    public enum MsoControlType
    {
        /// <summary>A button.</summary>
        msoControlButton = 1,
        /// <summary>A combo box.</summary>
        msoControlComboBox = 4
    }

    /// <summary>How a button shows its picture and caption.</summary>
    public enum MsoButtonStyle
    {
        /// <summary>Office decides.</summary>
        msoButtonAutomatic = 0,
        /// <summary>Picture only.</summary>
        msoButtonIcon = 1,
        /// <summary>Picture and caption.</summary>
        msoButtonIconAndCaption = 3
    }

    /// <summary>Pressed state of a button.</summary>
    public enum MsoButtonState
    {
        /// <summary>Pressed.</summary>
        msoButtonDown = -1,
        /// <summary>Not pressed.</summary>
        msoButtonUp = 0
    }

    /// <summary>How a combo box shows its label.</summary>
    public enum MsoComboStyle
    {
        /// <summary>The caption is shown as a label.</summary>
        msoComboLabel = 1
    }

    /// <summary>Office's three-state boolean.</summary>
    public enum MsoTriState
    {
    }

    /// <summary>The command bars of a window.</summary>
    public interface CommandBars : IEnumerable
    {
        /// <summary>Adds a command bar.</summary>
        CommandBar Add(object Name, object Position, object MenuBar, object Temporary);
        /// <summary>Finds the controls of every bar of the window that match the given criteria; null if none.</summary>
        CommandBarControls FindControls(object Type, object Id, object Tag, object Visible);
    }

    /// <summary>A command bar.</summary>
    public interface CommandBar
    {
        /// <summary>Id of the bar.</summary>
        int Id { get; }
        /// <summary>Name of the bar.</summary>
        string Name { get; }
        /// <summary>Localized name of the bar.</summary>
        string NameLocal { get; set; }
        /// <summary>Whether the bar is shown.</summary>
        bool Visible { get; set; }
        /// <summary>The bar's controls.</summary>
        CommandBarControls Controls { get; }
        /// <summary>Removes the bar from its window.</summary>
        void Delete();
    }

    /// <summary>The controls of a command bar.</summary>
    public interface CommandBarControls : IEnumerable
    {
        /// <summary>Adds a control of the given MsoControlType.</summary>
        CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary);
    }

    /// <summary>A command bar control.</summary>
    public interface CommandBarControl
    {
        /// <summary>Whether the control is shown.</summary>
        bool Visible { get; set; }
        /// <summary>Whether the control can be used.</summary>
        bool Enabled { get; set; }
        /// <summary>Caption.</summary>
        string Caption { get; set; }
        /// <summary>Tooltip.</summary>
        string TooltipText { get; set; }
        /// <summary>Whether a separator precedes the control.</summary>
        bool BeginGroup { get; set; }
        /// <summary>Free text identifying the control.</summary>
        string Tag { get; set; }
        /// <summary>Screen position of the top edge.</summary>
        int Top { get; }
        /// <summary>Screen position of the left edge.</summary>
        int Left { get; }
        /// <summary>Height.</summary>
        int Height { get; }
        /// <summary>Width.</summary>
        int Width { get; set; }
    }

    /// <summary>A command bar button.</summary>
    public interface _CommandBarButton : CommandBarControl
    {
        /// <summary>How picture and caption are shown.</summary>
        MsoButtonStyle Style { get; set; }
        /// <summary>Pressed state.</summary>
        MsoButtonState State { get; set; }
        /// <summary>Picture.</summary>
        stdole.IPictureDisp Picture { get; set; }
        /// <summary>Mask of the picture.</summary>
        stdole.IPictureDisp Mask { get; set; }
    }

    /// <summary>Handler of a button's Click.</summary>
    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    /// <summary>Events of a button.</summary>
    public interface _CommandBarButtonEvents_Event
    {
        /// <summary>Raised when the user clicks the button.</summary>
        event _CommandBarButtonEvents_ClickEventHandler Click;
    }

    /// <summary>Coclass interface of a button.</summary>
    public interface CommandBarButton : _CommandBarButton, _CommandBarButtonEvents_Event
    {
    }

    /// <summary>A command bar combo box.</summary>
    public interface _CommandBarComboBox : CommandBarControl
    {
        /// <summary>Text in the edit field.</summary>
        string Text { get; set; }
        /// <summary>How the caption is shown.</summary>
        MsoComboStyle Style { get; set; }
        /// <summary>1-based index of the chosen list entry; 0 for none.</summary>
        int ListIndex { get; set; }
        /// <summary>Width of the drop-down list.</summary>
        int DropDownWidth { get; set; }
        /// <summary>Empties the list.</summary>
        void Clear();
        /// <summary>Adds an entry to the list at a 1-based index.</summary>
        void AddItem(string Text, object Index);
    }

    /// <summary>Handler of a combo box's Change.</summary>
    public delegate void _CommandBarComboBoxEvents_ChangeEventHandler(CommandBarComboBox Ctrl);

    /// <summary>Events of a combo box.</summary>
    public interface _CommandBarComboBoxEvents_Event
    {
        /// <summary>Raised when the user changes the text.</summary>
        event _CommandBarComboBoxEvents_ChangeEventHandler Change;
    }

    /// <summary>Coclass interface of a combo box.</summary>
    public interface CommandBarComboBox : _CommandBarComboBox, _CommandBarComboBoxEvents_Event
    {
    }

    /// <summary>The ribbon handed to the onLoad callback.</summary>
    public interface IRibbonUI
    {
        /// <summary>Makes Office read every callback again.</summary>
        void Invalidate();
    }

    /// <summary>The control a ribbon callback is called for.</summary>
    public interface IRibbonControl
    {
        /// <summary>The window (Inspector) the control is in.</summary>
        object Context { get; }
        /// <summary>The control's tag from the XML.</summary>
        string Tag { get; }
    }

    /// <summary>Implemented by an add-in that adds ribbon XML.</summary>
    public interface IRibbonExtensibility
    {
        /// <summary>Returns the customUI XML for a ribbon id, or an empty string.</summary>
        string GetCustomUI(string RibbonID);
    }
}
