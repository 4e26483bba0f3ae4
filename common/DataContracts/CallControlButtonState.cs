namespace Lorvolin.CA.OutlookIntegrationDataContracts
{
    /// <summary>
    /// Whether a call control button is shown and whether it is usable.
    /// </summary>
    public class CallControlButtonState
    {
        /// <summary>
        /// Creates a button state.
        /// </summary>
        public CallControlButtonState(bool visible, bool enabled)
        {
            this.Visible = visible;
            this.Enabled = enabled;
        }

        /// <summary>
        /// The button is shown.
        /// </summary>
        public bool Visible { get; private set; }

        /// <summary>
        /// The button is usable.
        /// </summary>
        public bool Enabled { get; private set; }
    }
}
