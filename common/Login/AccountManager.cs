using System.Reflection;
using Lorvolin.LoggerIF;

namespace Lorvolin.CA.OutlookIntegrationCommon.Login
{
    /// <summary>
    /// The login of this extension to the PBX.
    /// </summary>
    public class AccountManager
    {
        private readonly Controller.Controller controller;

        /// <summary>
        /// Creates the manager.
        /// </summary>
        public AccountManager(Controller.Controller controller)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.controller = controller;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Raised with exactly "Log In" or "Log Out" when the login changes.
        /// </summary>
        public event LoginStatusChangeEventHandler LoginStatusChanged;
    }
}
