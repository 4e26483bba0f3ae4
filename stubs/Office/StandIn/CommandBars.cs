// Stand-in for Office 2007's command bars: the bars of one window, their buttons and combo boxes,
// FindControls over every bar of the window, and the Click / Change events a user raises.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Core = Microsoft.Office.Core;

namespace OfficeStandIn
{
    /// <summary>The command bars of one window.</summary>
    public sealed class StandInCommandBars : Core.CommandBars
    {
        private static int lastId = 100;
        private readonly List<StandInCommandBar> bars = new List<StandInCommandBar>();

        /// <summary>The bars, in the order they were added.</summary>
        public IList<StandInCommandBar> Bars
        {
            get { return this.bars.AsReadOnly(); }
        }

        /// <summary>Adds a hidden bar with a new id.</summary>
        public Core.CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
        {
            StandInCommandBar bar = new StandInCommandBar(this, ++lastId, Given(Name) ? (string)Name : "Custom " + lastId);
            this.bars.Add(bar);
            return bar;
        }

        /// <summary>
        /// The controls of every bar of the window matching each given criterion (type, id, tag,
        /// visible when Visible is true); null if none match.
        /// </summary>
        public Core.CommandBarControls FindControls(object Type, object Id, object Tag, object Visible)
        {
            List<StandInControl> found = new List<StandInControl>();
            foreach (StandInCommandBar bar in this.bars)
            {
                foreach (StandInControl control in bar.ControlList)
                {
                    if ((!Given(Type) || (int)control.Type == Convert.ToInt32(Type))
                        && (!Given(Id) || control.Id == Convert.ToInt32(Id))
                        && (!Given(Tag) || control.Tag == (string)Tag)
                        && (!Given(Visible) || !Convert.ToBoolean(Visible) || control.Visible))
                    {
                        found.Add(control);
                    }
                }
            }
            return found.Count == 0 ? null : new StandInControls(null, found);
        }

        /// <summary>Enumerates the bars.</summary>
        public IEnumerator GetEnumerator()
        {
            return this.bars.ToArray().GetEnumerator();
        }

        /// <summary>The user clicks the button with that tag; throws if none is there to click.</summary>
        public void Click(string tag)
        {
            this.FindUsable<StandInButton>(tag).Execute();
        }

        /// <summary>The user types a text into the combo box with that tag; throws if none is there to use.</summary>
        public void TypeText(string tag, string text)
        {
            this.FindUsable<StandInComboBox>(tag).TypeText(text);
        }

        /// <summary>Each bar ("bar "NAME" visible=...") followed by its controls, indented, as text lines.</summary>
        public string[] Describe()
        {
            List<string> lines = new List<string>();
            foreach (StandInCommandBar bar in this.bars)
            {
                lines.Add("bar \"" + bar.Name + "\" visible=" + bar.Visible.ToString().ToLowerInvariant());
                foreach (StandInControl control in bar.ControlList)
                {
                    lines.Add("  " + control.Describe());
                }
            }
            return lines.ToArray();
        }

        internal void Remove(StandInCommandBar bar)
        {
            this.bars.Remove(bar);
        }

        private T FindUsable<T>(string tag) where T : StandInControl
        {
            T found = null;
            foreach (StandInCommandBar bar in this.bars)
            {
                foreach (StandInControl control in bar.ControlList)
                {
                    T candidate = control as T;
                    if (candidate != null && candidate.Tag == tag)
                    {
                        if (candidate.Usable)
                        {
                            return candidate;
                        }
                        found = found ?? candidate;
                    }
                }
            }
            if (found == null)
            {
                throw new InvalidOperationException("no " + typeof(T).Name.Substring(7).ToLowerInvariant() + " " + tag);
            }
            throw new InvalidOperationException(tag + " is " + (found.Visible && found.Bar.Visible ? "disabled" : "hidden"));
        }

        internal static bool Given(object value)
        {
            return value != null && !(value is Missing);
        }
    }

    /// <summary>A command bar.</summary>
    public sealed class StandInCommandBar : Core.CommandBar
    {
        private readonly StandInCommandBars owner;
        private readonly StandInControls controls;

        internal StandInCommandBar(StandInCommandBars owner, int id, string name)
        {
            this.owner = owner;
            this.Id = id;
            this.Name = name;
            this.NameLocal = name;
            this.controls = new StandInControls(this, new List<StandInControl>());
        }

        /// <summary>Id of the bar.</summary>
        public int Id { get; private set; }

        /// <summary>Name of the bar.</summary>
        public string Name { get; private set; }

        /// <summary>Localized name.</summary>
        public string NameLocal { get; set; }

        /// <summary>Whether the bar is shown; a new bar is hidden.</summary>
        public bool Visible { get; set; }

        /// <summary>The bar's controls.</summary>
        public Core.CommandBarControls Controls
        {
            get { return this.controls; }
        }

        /// <summary>The bar's controls, typed.</summary>
        public IList<StandInControl> ControlList
        {
            get { return this.controls.List; }
        }

        /// <summary>Removes the bar from its window.</summary>
        public void Delete()
        {
            this.owner.Remove(this);
        }
    }

    /// <summary>The controls of a bar, or a set of controls FindControls found.</summary>
    public sealed class StandInControls : Core.CommandBarControls
    {
        private readonly StandInCommandBar bar;
        private readonly List<StandInControl> list;

        internal StandInControls(StandInCommandBar bar, List<StandInControl> list)
        {
            this.bar = bar;
            this.list = list;
        }

        /// <summary>Number of controls.</summary>
        public int Count
        {
            get { return this.list.Count; }
        }

        internal IList<StandInControl> List
        {
            get { return this.list.AsReadOnly(); }
        }

        /// <summary>Adds a button or combo box, at the end or before a 1-based position.</summary>
        public Core.CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
        {
            if (this.bar == null)
            {
                throw new InvalidOperationException("Controls can only be added to a command bar.");
            }
            StandInControl control;
            switch ((Core.MsoControlType)Convert.ToInt32(Type))
            {
                case Core.MsoControlType.msoControlButton:
                    control = new StandInButton(this.bar);
                    break;
                case Core.MsoControlType.msoControlComboBox:
                    control = new StandInComboBox(this.bar);
                    break;
                default:
                    throw new ArgumentException("Control type not supported: " + Type);
            }
            if (StandInCommandBars.Given(Before))
            {
                this.list.Insert(Convert.ToInt32(Before) - 1, control);
            }
            else
            {
                this.list.Add(control);
            }
            return control;
        }

        /// <summary>Enumerates the controls.</summary>
        public IEnumerator GetEnumerator()
        {
            return this.list.ToArray().GetEnumerator();
        }
    }

    /// <summary>What buttons and combo boxes share.</summary>
    public abstract class StandInControl : Core.CommandBarControl
    {
        /// <summary>Creates a visible, enabled control on a bar.</summary>
        protected StandInControl(StandInCommandBar bar, Core.MsoControlType type)
        {
            this.Bar = bar;
            this.Type = type;
            this.Id = 1;
            this.Visible = true;
            this.Enabled = true;
            this.Caption = this.TooltipText = this.Tag = string.Empty;
            this.Width = 23;
        }

        /// <summary>The bar holding the control.</summary>
        public StandInCommandBar Bar { get; private set; }

        /// <summary>Kind of control.</summary>
        public Core.MsoControlType Type { get; private set; }

        /// <summary>Id; 1 for a custom control.</summary>
        public int Id { get; private set; }

        /// <summary>Whether the control is shown.</summary>
        public bool Visible { get; set; }

        /// <summary>Whether the control can be used.</summary>
        public bool Enabled { get; set; }

        /// <summary>Caption.</summary>
        public string Caption { get; set; }

        /// <summary>Tooltip.</summary>
        public string TooltipText { get; set; }

        /// <summary>Whether a separator precedes the control.</summary>
        public bool BeginGroup { get; set; }

        /// <summary>Free text identifying the control.</summary>
        public string Tag { get; set; }

        /// <summary>Screen position of the top edge (the toolbar row).</summary>
        public int Top
        {
            get { return 80; }
        }

        /// <summary>Screen position of the left edge: the widths of the shown controls before it.</summary>
        public int Left
        {
            get
            {
                int left = 0;
                foreach (StandInControl control in this.Bar.ControlList)
                {
                    if (control == this)
                    {
                        break;
                    }
                    left += control.Visible ? control.Width : 0;
                }
                return left;
            }
        }

        /// <summary>Height.</summary>
        public int Height
        {
            get { return 22; }
        }

        /// <summary>Width.</summary>
        public int Width { get; set; }

        /// <summary>Whether a user could use it now: shown on a shown bar and enabled.</summary>
        public bool Usable
        {
            get { return this.Visible && this.Enabled && this.Bar.Visible; }
        }

        /// <summary>One line: kind, tag, caption, visible, enabled and what the kind adds.</summary>
        public virtual string Describe()
        {
            return (this.Type == Core.MsoControlType.msoControlButton ? "button " : "combo ") + this.Tag
                + " caption=\"" + this.Caption + "\" visible=" + this.Visible.ToString().ToLowerInvariant()
                + " enabled=" + this.Enabled.ToString().ToLowerInvariant();
        }
    }

    /// <summary>A button; Execute clicks it.</summary>
    public sealed class StandInButton : StandInControl, Core.CommandBarButton
    {
        internal StandInButton(StandInCommandBar bar)
            : base(bar, Core.MsoControlType.msoControlButton)
        {
        }

        /// <summary>Raised when the button is clicked.</summary>
        public event Core._CommandBarButtonEvents_ClickEventHandler Click;

        /// <summary>How picture and caption are shown.</summary>
        public Core.MsoButtonStyle Style { get; set; }

        /// <summary>Pressed state.</summary>
        public Core.MsoButtonState State { get; set; }

        /// <summary>Picture.</summary>
        public stdole.IPictureDisp Picture { get; set; }

        /// <summary>Mask of the picture.</summary>
        public stdole.IPictureDisp Mask { get; set; }

        /// <summary>Clicks the button (Click event).</summary>
        public void Execute()
        {
            ComEvents.Fire(this.Click, this, false);
        }

        /// <summary>Adds " down" for a pressed button.</summary>
        public override string Describe()
        {
            return base.Describe() + (this.State == Core.MsoButtonState.msoButtonDown ? " down" : string.Empty);
        }
    }

    /// <summary>A combo box; TypeText changes it as the user does.</summary>
    public sealed class StandInComboBox : StandInControl, Core.CommandBarComboBox
    {
        private readonly List<string> entries = new List<string>();

        internal StandInComboBox(StandInCommandBar bar)
            : base(bar, Core.MsoControlType.msoControlComboBox)
        {
            this.Text = string.Empty;
        }

        /// <summary>Raised when the user changes the text.</summary>
        public event Core._CommandBarComboBoxEvents_ChangeEventHandler Change;

        /// <summary>Text in the edit field.</summary>
        public string Text { get; set; }

        /// <summary>How the caption is shown.</summary>
        public Core.MsoComboStyle Style { get; set; }

        /// <summary>1-based index of the entry matching the text; setting it shows that entry (0: empty).</summary>
        public int ListIndex
        {
            get { return this.entries.IndexOf(this.Text) + 1; }
            set { this.Text = value == 0 ? string.Empty : this.entries[value - 1]; }
        }

        /// <summary>Width of the drop-down list.</summary>
        public int DropDownWidth { get; set; }

        /// <summary>The list entries.</summary>
        public IList<string> Entries
        {
            get { return this.entries.AsReadOnly(); }
        }

        /// <summary>Empties the list.</summary>
        public void Clear()
        {
            this.entries.Clear();
        }

        /// <summary>Adds an entry at the end or at a 1-based index.</summary>
        public void AddItem(string Text, object Index)
        {
            if (StandInCommandBars.Given(Index))
            {
                this.entries.Insert(Convert.ToInt32(Index) - 1, Text);
            }
            else
            {
                this.entries.Add(Text);
            }
        }

        /// <summary>The user types (or picks) a text: sets it and raises Change.</summary>
        public void TypeText(string text)
        {
            this.Text = text;
            ComEvents.Fire(this.Change, this);
        }

        /// <summary>Adds the text and the list.</summary>
        public override string Describe()
        {
            return base.Describe() + " text=\"" + this.Text + "\" list=\"" + string.Join("|", this.entries) + "\"";
        }
    }
}
