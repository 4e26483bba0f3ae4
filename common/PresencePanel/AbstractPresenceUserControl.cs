using System.Windows.Forms;

namespace Lorvolin.CA.OutlookIntegrationCommon.PresencePanel
{
    /// <summary>
    /// The base of the presence panel's user controls.
    /// </summary>
    public abstract class AbstractPresenceUserControl : UserControl
    {
        /// <summary>
        /// Fills the control when the panel is shown the first time.
        /// </summary>
        public virtual void Initialize()
        {
        }
    }
}
