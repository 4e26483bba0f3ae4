namespace Lorvolin.LoggerIF
{
    /// <summary>
    /// The trace and debug sink.
    /// </summary>
    public class DebugLog : Logger
    {
        private static readonly DebugLog instance = new DebugLog();

        private DebugLog()
        {
        }

        /// <summary>
        /// The only instance.
        /// </summary>
        public static DebugLog Instance
        {
            get { return instance; }
        }
    }
}
