namespace Lorvolin.LoggerIF
{
    /// <summary>
    /// The error sink.
    /// </summary>
    public class ErrorLog : Logger
    {
        private static readonly ErrorLog instance = new ErrorLog();

        private ErrorLog()
        {
        }

        /// <summary>
        /// The only instance.
        /// </summary>
        public static ErrorLog Instance
        {
            get { return instance; }
        }
    }
}
