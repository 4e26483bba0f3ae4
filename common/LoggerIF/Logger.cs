using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Lorvolin.LoggerIF
{
    /// <summary>
    /// Writes log lines "time level method message" to the one log file of the add-in, which lies
    /// beside Settings.xml. Every sink shares the file. Writing is serialised by a lock and never
    /// throws: if the file cannot be opened or written, the line is dropped.
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// Name of the log file in the settings folder.
        /// </summary>
        private const string LogFileName = "OutlookIntegration.log";

        private static readonly object sync = new object();
        private static StreamWriter writer;
        private static bool openFailed;

        /// <summary>
        /// Only the sinks DebugLog and ErrorLog create loggers.
        /// </summary>
        protected Logger()
        {
        }

        /// <summary>
        /// Traces the entry into a method.
        /// </summary>
        public void Enter(MethodBase m)
        {
            Write("ENTER", m, string.Empty);
        }

        /// <summary>
        /// Traces the exit from a method.
        /// </summary>
        public void Exit(MethodBase m)
        {
            Write("EXIT", m, string.Empty);
        }

        /// <summary>
        /// Writes an information line made of the ToString() of each argument.
        /// </summary>
        public void Info(MethodBase m, params object[] msg)
        {
            StringBuilder text = new StringBuilder();
            if (msg != null)
            {
                foreach (object part in msg)
                {
                    text.Append(part);
                }
            }
            Write("INFO", m, text.ToString());
        }

        /// <summary>
        /// Writes a warning line.
        /// </summary>
        public void Warning(MethodBase m, string msg)
        {
            Write("WARN", m, msg);
        }

        /// <summary>
        /// Writes a warning line with the exception.
        /// </summary>
        public void Warning(MethodBase m, string msg, Exception ex)
        {
            Write("WARN", m, msg + " " + ex);
        }

        /// <summary>
        /// Writes an error line.
        /// </summary>
        public void Error(MethodBase m, string msg)
        {
            Write("ERROR", m, msg);
        }

        /// <summary>
        /// Writes an error line with the exception.
        /// </summary>
        public void Error(MethodBase m, string msg, Exception ex)
        {
            Write("ERROR", m, msg + " " + ex);
        }

        /// <summary>
        /// Writes a fatal error line with the exception.
        /// </summary>
        public void Fatal(MethodBase m, string msg, Exception ex)
        {
            Write("FATAL", m, msg + " " + ex);
        }

        /// <summary>
        /// Appends one line to the log file, opening it on first use.
        /// </summary>
        private static void Write(string level, MethodBase m, string message)
        {
            try
            {
                string method = (m == null) ? string.Empty :
                    ((m.DeclaringType != null) ? m.DeclaringType.Name + "." : string.Empty) + m.Name;
                string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + " " + method + " " +
                    (message ?? string.Empty).Replace(Environment.NewLine, " | ");
                lock (sync)
                {
                    if (writer == null && !openFailed)
                    {
                        Open();
                    }
                    if (writer != null)
                    {
                        writer.WriteLine(line);
                    }
                }
            }
            catch (Exception)
            {
                // A log line must never break the caller.
            }
        }

        /// <summary>
        /// Opens the log file for appending, shared so that others may read it; called under the lock.
        /// </summary>
        private static void Open()
        {
            try
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Lorvolin", "OutlookIntegration");
                Directory.CreateDirectory(folder);
                FileStream stream = new FileStream(Path.Combine(folder, LogFileName), FileMode.Append, FileAccess.Write, FileShare.ReadWrite | FileShare.Delete);
                writer = new StreamWriter(stream, new UTF8Encoding(false));
                writer.AutoFlush = true;
            }
            catch (Exception)
            {
                openFailed = true;
            }
        }
    }
}
