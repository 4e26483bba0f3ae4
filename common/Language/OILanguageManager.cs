namespace Lorvolin.CA.OutlookIntegrationCommon.Language
{
    /// <summary>
    /// Announces a change of the user interface language.
    /// </summary>
    public static class OILanguageManager
    {
        /// <summary>
        /// Handles a language change.
        /// </summary>
        public delegate void LanguageChangeEventHandler();

        /// <summary>
        /// Raised after the language changed; handlers read their captions again.
        /// </summary>
#pragma warning disable 0067 // English is the only language, so nothing raises it yet.
        public static event LanguageChangeEventHandler LanguageChanged;
#pragma warning restore 0067
    }
}
