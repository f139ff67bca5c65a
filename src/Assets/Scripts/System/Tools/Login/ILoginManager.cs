/*
 * Login contract: callers initialize, log in or out, read the login state and credentials, and
 * subscribe to three events carrying credentials, success, or an error message string. Each
 * event's delegate type is nested inside the interface.
 */
using Assets.Scripts.System.Tools.Login.Model;

namespace Assets.Scripts.System.Tools.Login
{
    public interface ILoginManager
    {
        bool IsLoggedIn { get; }
        LoginUserCredentials Credentials { get; }
        void Initialize();
        void Login();
        void Logout();

        public delegate void OnGetCredentials(LoginUserCredentials credentials);
        event OnGetCredentials OnGetCredentialsEvent;
        public delegate void OnLoginSuccess();
        event OnLoginSuccess OnLoginSuccessEvent;
        public delegate void OnLoginError(string errorMessage);
        event OnLoginError OnLoginErrorEvent;
    }
}
