namespace Lorvolin.CA.OutlookIntegrationCommon.Login
{
    /// <summary>
    /// Handles a change of the login: "Log In" or "Log Out".
    /// </summary>
    /// <param name="loginStatus">"Log In" or "Log Out"</param>
    public delegate void LoginStatusChangeEventHandler(string loginStatus);
}
