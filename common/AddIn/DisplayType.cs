namespace Lorvolin.CA.OutlookIntegrationCommon.AddIn
{
    /// <summary>
    /// How a window shows a feature's control.
    /// </summary>
    public enum DisplayType
    {
        /// <summary>The control is hidden.</summary>
        Hidden = 0,
        /// <summary>The control is enabled.</summary>
        Enabled,
        /// <summary>The control is shown; the unified messaging items show only on this value.</summary>
        DisabledVisible
    }
}
