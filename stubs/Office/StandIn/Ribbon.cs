// Stand-in for the Office 2007 ribbon in Outlook's item windows: it asks the add-in's
// IRibbonExtensibility for each window type's customUI XML once, calls its onLoad with the IRibbonUI,
// and reads the controls' get* callbacks and calls onAction/onChange/getContent by the names the XML
// gives, through reflection, with an IRibbonControl whose Context is the Inspector.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Core = Microsoft.Office.Core;

namespace OfficeStandIn
{
    /// <summary>The ribbon documents of the application and the one IRibbonUI handed to the add-in.</summary>
    internal sealed class RibbonHost : Core.IRibbonUI
    {
        /// <summary>The customUI namespace of Office 2007.</summary>
        internal static readonly XNamespace CustomUI = "http://schemas.microsoft.com/office/2006/01/customui";

        private readonly OutlookApplication application;
        private readonly Dictionary<string, XElement> documents = new Dictionary<string, XElement>();

        internal RibbonHost(OutlookApplication application)
        {
            this.application = application;
        }

        /// <summary>The add-in's ribbon object; null while no add-in offers one.</summary>
        internal Core.IRibbonExtensibility Extensibility { get; set; }

        /// <summary>Makes every open window read its callbacks again.</summary>
        public void Invalidate()
        {
            foreach (StandInInspector inspector in this.application.OpenInspectors)
            {
                inspector.Ribbon.Invalidate();
            }
        }

        /// <summary>The customUI root for a ribbon id; asked for and loaded (onLoad) the first time only, once an add-in offers a ribbon. Null if none.</summary>
        internal XElement GetDocument(string ribbonId)
        {
            XElement document;
            if (this.documents.TryGetValue(ribbonId, out document))
            {
                return document;
            }
            if (this.Extensibility == null)
            {
                return null;
            }
            this.documents[ribbonId] = null;
            try
            {
                string xml = this.Extensibility.GetCustomUI(ribbonId);
                if (string.IsNullOrEmpty(xml))
                {
                    return null;
                }
                document = XElement.Parse(xml);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("GetCustomUI(" + ribbonId + ") failed: " + ex);
                return null;
            }
            if (document.Name != CustomUI + "customUI")
            {
                Console.Error.WriteLine("Custom UI for " + ribbonId + " ignored: the root is not customUI of " + CustomUI.NamespaceName);
                return null;
            }
            this.documents[ribbonId] = document;
            string onLoad = (string)document.Attribute("onLoad");
            if (onLoad != null)
            {
                this.Call(onLoad, this);
            }
            return document;
        }

        /// <summary>Calls a callback of the add-in's ribbon object by name (none for a null name); errors go to stderr and give null.</summary>
        internal object Call(string name, params object[] args)
        {
            object target = this.Extensibility;
            if (name == null || target == null)
            {
                return null;
            }
            foreach (MethodInfo method in target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (method.Name == name && method.GetParameters().Length == args.Length)
                {
                    try
                    {
                        return method.Invoke(target, args);
                    }
                    catch (TargetInvocationException ex)
                    {
                        Console.Error.WriteLine("Ribbon callback " + name + " failed: " + ex.InnerException);
                        return null;
                    }
                }
            }
            Console.Error.WriteLine("Ribbon callback " + name + " with " + args.Length + " arguments not found on " + target.GetType());
            return null;
        }
    }

    /// <summary>The ribbon of one item window, as the user sees it.</summary>
    public sealed class RibbonView
    {
        private readonly RibbonHost host;
        private readonly StandInInspector inspector;
        private readonly string ribbonId;
        private XElement document;
        private List<RibbonNode> nodes = new List<RibbonNode>();
        private bool invalid = true;

        internal RibbonView(RibbonHost host, StandInInspector inspector, string ribbonId)
        {
            this.host = host;
            this.inspector = inspector;
            this.ribbonId = ribbonId;
        }

        /// <summary>Tabs, groups and controls, depth first; controls inside a hidden tab or group are not shown.</summary>
        public IList<RibbonNode> Nodes
        {
            get
            {
                if (this.invalid)
                {
                    this.invalid = false;
                    this.nodes = new List<RibbonNode>();
                    if (this.document != null)
                    {
                        foreach (XElement tab in this.document.Descendants(RibbonHost.CustomUI + "tab"))
                        {
                            this.Read(tab, 0);
                        }
                    }
                }
                return this.nodes.AsReadOnly();
            }
        }

        /// <summary>One line per node: indent, kind, tag (or id), label, visible, enabled and a combo box's text and items.</summary>
        public string[] Describe()
        {
            List<string> lines = new List<string>();
            if (this.document == null)
            {
                lines.Add("(no add-in ribbon for " + this.ribbonId + ")");
            }
            foreach (RibbonNode node in this.Nodes)
            {
                lines.Add(new string(' ', 2 * node.Depth) + node.ToString());
            }
            return lines.ToArray();
        }

        /// <summary>The user clicks the button with that tag (onAction).</summary>
        public void Press(string tag)
        {
            RibbonNode node = this.FindUsable(tag);
            this.host.Call(node.Attribute("onAction"), node.Control);
        }

        /// <summary>The user types a text into the combo box with that tag (onChange).</summary>
        public void ChangeText(string tag, string text)
        {
            RibbonNode node = this.FindUsable(tag);
            this.host.Call(node.Attribute("onChange"), node.Control, text);
            node.Text = text;
        }

        /// <summary>The user opens the dynamic menu with that tag: its entries from getContent.</summary>
        public IList<RibbonNode> OpenMenu(string tag)
        {
            RibbonNode node = this.FindUsable(tag);
            List<RibbonNode> entries = new List<RibbonNode>();
            XElement menu;
            try
            {
                menu = XElement.Parse((string)this.host.Call(node.Attribute("getContent"), node.Control) ?? string.Empty);
            }
            catch (XmlException ex)
            {
                Console.Error.WriteLine("getContent of " + tag + " gave no menu: " + ex.Message);
                return entries;
            }
            foreach (XElement element in menu.Descendants())
            {
                if (element.Name.LocalName == "button" || element.Name.LocalName == "toggleButton")
                {
                    RibbonNode entry = this.Evaluate(element, 1);
                    if (entry.Visible)
                    {
                        entries.Add(entry);
                    }
                }
            }
            return entries;
        }

        /// <summary>The user opens the menu and picks the entry with that tag (or id, or label): its onAction.</summary>
        public void Pick(string menuTag, string entryTag)
        {
            foreach (RibbonNode entry in this.OpenMenu(menuTag))
            {
                if (entry.Tag == entryTag || entry.Id == entryTag || entry.Label == entryTag)
                {
                    if (!entry.Enabled)
                    {
                        throw new InvalidOperationException(entryTag + " is disabled");
                    }
                    this.host.Call(entry.Attribute("onAction"), entry.Control);
                    return;
                }
            }
            throw new InvalidOperationException("no entry " + entryTag + " in " + menuTag);
        }

        /// <summary>Loads the window type's customUI (the first window of a type triggers GetCustomUI and onLoad).</summary>
        internal void Load()
        {
            this.document = this.host.GetDocument(this.ribbonId);
            this.invalid = true;
        }

        internal void Invalidate()
        {
            this.invalid = true;
        }

        private void Read(XElement element, int depth)
        {
            RibbonNode node = this.Evaluate(element, depth);
            this.nodes.Add(node);
            if (node.Visible && node.Kind != "comboBox" && node.Kind != "dropDown")
            {
                foreach (XElement child in element.Elements())
                {
                    this.Read(child, depth + 1);
                }
            }
        }

        private RibbonNode Evaluate(XElement element, int depth)
        {
            RibbonNode node = new RibbonNode(element, depth);
            node.Control = new StandInRibbonControl(node.Id, node.Tag, this.inspector);
            node.Label = (string)this.Get(node, "label", "getLabel") ?? string.Empty;
            node.Visible = this.GetBool(node, "visible", "getVisible");
            node.Enabled = this.GetBool(node, "enabled", "getEnabled");
            if (node.Attribute("getImage") != null)
            {
                this.host.Call(node.Attribute("getImage"), node.Control);
            }
            if (node.Kind == "comboBox" || node.Kind == "editBox")
            {
                node.Text = (string)this.Get(node, "text", "getText") ?? string.Empty;
                node.Items = new List<string>();
                foreach (XElement item in element.Elements(RibbonHost.CustomUI + "item"))
                {
                    node.Items.Add((string)item.Attribute("label") ?? string.Empty);
                }
                if (node.Attribute("getItemCount") != null)
                {
                    int count = Convert.ToInt32(this.host.Call(node.Attribute("getItemCount"), node.Control) ?? 0);
                    for (int i = 0; i < count; i++)
                    {
                        node.Items.Add((string)this.host.Call(node.Attribute("getItemLabel"), node.Control, i) ?? string.Empty);
                    }
                }
            }
            return node;
        }

        private object Get(RibbonNode node, string attribute, string callback)
        {
            string name = node.Attribute(callback);
            return name != null ? this.host.Call(name, node.Control) : node.Attribute(attribute);
        }

        private bool GetBool(RibbonNode node, string attribute, string callback)
        {
            object value = this.Get(node, attribute, callback);
            return value == null || (value is bool ? (bool)value : value.ToString() == "true" || value.ToString() == "1");
        }

        private RibbonNode FindUsable(string tag)
        {
            foreach (RibbonNode node in this.Nodes)
            {
                if (node.Tag == tag || (node.Tag.Length == 0 && node.Id == tag))
                {
                    if (!node.Visible)
                    {
                        throw new InvalidOperationException(tag + " is hidden");
                    }
                    if (!node.Enabled)
                    {
                        throw new InvalidOperationException(tag + " is disabled");
                    }
                    return node;
                }
            }
            throw new InvalidOperationException("no ribbon control " + tag);
        }
    }

    /// <summary>A tab, group, control or menu entry as the ribbon shows it.</summary>
    public sealed class RibbonNode
    {
        private readonly XElement element;

        internal RibbonNode(XElement element, int depth)
        {
            this.element = element;
            this.Depth = depth;
            this.Kind = element.Name.LocalName;
            this.Id = (string)element.Attribute("id") ?? (string)element.Attribute("idMso") ?? string.Empty;
            this.Tag = (string)element.Attribute("tag") ?? string.Empty;
        }

        /// <summary>Element name: tab, group, button, dynamicMenu, comboBox...</summary>
        public string Kind { get; private set; }

        /// <summary>Id (or idMso) from the XML.</summary>
        public string Id { get; private set; }

        /// <summary>Tag from the XML.</summary>
        public string Tag { get; private set; }

        /// <summary>Nesting depth (tab 0).</summary>
        public int Depth { get; private set; }

        /// <summary>Label shown.</summary>
        public string Label { get; internal set; }

        /// <summary>Whether shown.</summary>
        public bool Visible { get; internal set; }

        /// <summary>Whether usable.</summary>
        public bool Enabled { get; internal set; }

        /// <summary>Text of a combo box; null for other kinds.</summary>
        public string Text { get; internal set; }

        /// <summary>List entries of a combo box; null for other kinds.</summary>
        public IList<string> Items { get; internal set; }

        internal StandInRibbonControl Control { get; set; }

        /// <summary>"KIND TAG label="..." visible=.. enabled=.." plus text="..." items="a|b" for a combo box.</summary>
        public override string ToString()
        {
            return this.Kind + " " + (this.Tag.Length > 0 ? this.Tag : this.Id) + " label=\"" + this.Label + "\" visible="
                + this.Visible.ToString().ToLowerInvariant() + " enabled=" + this.Enabled.ToString().ToLowerInvariant()
                + (this.Items != null ? " text=\"" + this.Text + "\" items=\"" + string.Join("|", this.Items) + "\"" : string.Empty);
        }

        internal string Attribute(string name)
        {
            return (string)this.element.Attribute(name);
        }
    }

    /// <summary>The control a ribbon callback is called for.</summary>
    public sealed class StandInRibbonControl : Core.IRibbonControl
    {
        internal StandInRibbonControl(string id, string tag, object context)
        {
            this.Id = id;
            this.Tag = tag;
            this.Context = context;
        }

        /// <summary>Id from the XML.</summary>
        public string Id { get; private set; }

        /// <summary>Tag from the XML.</summary>
        public string Tag { get; private set; }

        /// <summary>The Inspector the control is in.</summary>
        public object Context { get; private set; }
    }
}
