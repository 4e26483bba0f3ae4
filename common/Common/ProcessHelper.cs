using System;
using System.Diagnostics;
using System.Reflection;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Common
{
    /// <summary>
    /// Opens files and addresses with the programs the system has for them.
    /// </summary>
    public sealed class ProcessHelper
    {
        private static readonly ProcessHelper instance = new ProcessHelper();

        private ProcessHelper()
        {
        }

        /// <summary>
        /// The only instance.
        /// </summary>
        public static ProcessHelper Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Opens the file with its default program; false when that fails.
        /// </summary>
        public bool StartDefaultApplication(string path)
        {
            return Start(path);
        }

        /// <summary>
        /// Opens the address in the default browser; false for an empty address or when that fails.
        /// </summary>
        public bool StartDefaultBrowser(string url)
        {
            return !string.IsNullOrEmpty(url) && Start(url);
        }

        /// <summary>
        /// Shell-executes the file or address; on Unix, hands it to xdg-open.
        /// </summary>
        private static bool Start(string target)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            bool started = false;
            try
            {
                ProcessStartInfo startInfo;
                if (Environment.OSVersion.Platform == PlatformID.Unix)
                {
                    startInfo = new ProcessStartInfo("xdg-open", "\"" + target + "\"");
                    startInfo.UseShellExecute = false;
                }
                else
                {
                    startInfo = new ProcessStartInfo(target);
                    startInfo.UseShellExecute = true;
                }
                using (Process.Start(startInfo))
                {
                }
                started = true;
            }
            catch (Exception ex)
            {
                ErrorLog.Instance.Error(MethodBase.GetCurrentMethod(), ex.Message, ex);
            }
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
            return started;
        }
    }
}
