using System.Reflection;
using Lorvolin.CA.OutlookIntegrationCommon.AddIn;
using Lorvolin.CA.OutlookIntegrationCommon.Connection;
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
        /// Creates the manager and listens to the connection.
        /// </summary>
        public AccountManager(Controller.Controller controller)
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            this.controller = controller;
            DataConnectorManager.Instance.LineReceived += this.OnLineReceived;
            DataConnectorManager.Instance.ConnectionClosed += this.OnConnectionClosed;
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Raised with exactly "Log In" or "Log Out" when the login changes, on the connection's thread.
        /// </summary>
        public event LoginStatusChangeEventHandler LoginStatusChanged;

        /// <summary>
        /// Sends LOGIN with the Extension and Password of the settings.
        /// </summary>
        public void Login()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DataConnectorManager.Instance.Send("LOGIN", this.controller.SettingsManager.GetData("Extension"), this.controller.SettingsManager.GetData("Password"));
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// Sends LOGOUT and stops listening to the connection.
        /// </summary>
        public void Logout()
        {
            DebugLog.Instance.Enter(MethodBase.GetCurrentMethod());
            DataConnectorManager.Instance.Send("LOGOUT");
            DataConnectorManager.Instance.LineReceived -= this.OnLineReceived;
            DataConnectorManager.Instance.ConnectionClosed -= this.OnConnectionClosed;
            this.SetStatus(false);
            DebugLog.Instance.Exit(MethodBase.GetCurrentMethod());
        }

        /// <summary>
        /// LOGIN OK logs in; LOGIN NG logs out.
        /// </summary>
        private void OnLineReceived(string[] fields)
        {
            if (fields[0] == "LOGIN" && fields.Length > 1)
            {
                DebugLog.Instance.Info(MethodBase.GetCurrentMethod(), "login ", fields[1]);
                this.SetStatus(fields[1] == "OK");
            }
        }

        /// <summary>
        /// The server went away: logged out.
        /// </summary>
        private void OnConnectionClosed()
        {
            this.SetStatus(false);
        }

        /// <summary>
        /// Records the login in the feature manager and raises LoginStatusChanged.
        /// </summary>
        private void SetStatus(bool loggedIn)
        {
            FeatureManager.SetLoggedIn(loggedIn);
            LoginStatusChangeEventHandler handler = this.LoginStatusChanged;
            if (handler != null)
            {
                handler(loggedIn ? "Log In" : "Log Out");
            }
        }
    }
}
