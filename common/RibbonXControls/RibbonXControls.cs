using System.Security;
using System.Threading;

namespace Lorvolin.CA.OutlookIntegrationCommon.RibbonXControls
{
    /// <summary>
    /// Builds the XML of ribbon dynamic menus.
    /// </summary>
    public static class RibbonXControls
    {
        private static int lastButtonId;

        /// <summary>
        /// The opening tag of a dynamic menu's content.
        /// </summary>
        public static string GetRibbonXmlMenuInitialize
        {
            get { return "<menu xmlns=\"http://schemas.microsoft.com/office/2006/01/customui\">"; }
        }

        /// <summary>
        /// The closing tag of a dynamic menu's content.
        /// </summary>
        public static string GetRibbonXmlMenuEnd
        {
            get { return "</menu>"; }
        }

        /// <summary>
        /// A new id on every read, so that no two menu buttons share one.
        /// </summary>
        public static string GetButtonId
        {
            get { return "CA_menuButton" + Interlocked.Increment(ref lastButtonId); }
        }

        /// <summary>
        /// A menu separator showing a title; every attribute value is escaped.
        /// </summary>
        public static string CreateRibbonXmlMenuSeparator(string id, string title)
        {
            return "<menuSeparator id=\"" + SecurityElement.Escape(id) + "\" title=\"" + SecurityElement.Escape(title) + "\"/>";
        }

        /// <summary>
        /// A menu button with a fixed label and an image callback; every attribute value is escaped.
        /// </summary>
        public static string CreateRibbonXmlButton(string id, string label, string getImageCallback, string onActionCallback, string tag)
        {
            return "<button id=\"" + SecurityElement.Escape(id) +
                "\" label=\"" + SecurityElement.Escape(label) +
                "\" getImage=\"" + SecurityElement.Escape(getImageCallback) +
                "\" onAction=\"" + SecurityElement.Escape(onActionCallback) +
                "\" tag=\"" + SecurityElement.Escape(tag) + "\"/>";
        }

        /// <summary>
        /// A menu button whose label comes from a callback; every attribute value is escaped.
        /// </summary>
        public static string CreateRibbonXmlButtonWithCallbackLabel(string id, string getLabelCallback, string visible, string enabled, string onActionCallback, string tag)
        {
            return "<button id=\"" + SecurityElement.Escape(id) +
                "\" getLabel=\"" + SecurityElement.Escape(getLabelCallback) +
                "\" visible=\"" + SecurityElement.Escape(visible) +
                "\" enabled=\"" + SecurityElement.Escape(enabled) +
                "\" onAction=\"" + SecurityElement.Escape(onActionCallback) +
                "\" tag=\"" + SecurityElement.Escape(tag) + "\"/>";
        }
    }
}
