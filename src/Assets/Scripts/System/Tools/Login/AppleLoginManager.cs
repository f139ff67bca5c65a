/*
 * Signs the player in with Apple through the AppleAuth library and keeps the session across
 * launches. Initialize creates the auth manager, registers a revocation handler and, if game state
 * holds the logged-in flag, checks the saved user id with Apple. Results arrive through callbacks
 * that Update pumps each frame. Success stores credentials, sets the flag and raises the success
 * and credentials events; login errors, revocation or a revoked or unknown user run Logout, which
 * clears the flag and the in-memory credentials.
 */
namespace Assets.Scripts.System.Tools.Login
{
    using Model;
    using UnityEngine;
    using AppleAuth;
    using AppleAuth.Enums;
    using AppleAuth.Extensions;
    using AppleAuth.Interfaces;
    using AppleAuth.Native;
    using Application;

    public class AppleLoginManager : MonoBehaviour, ILoginManager
    {
        private bool m_isLoggedIn;
        private LoginUserCredentials m_credentials = new LoginUserCredentials();
        /// <summary>
        /// Null until Initialize runs on a supported platform; Login needs it set, and Update skips
        /// pumping while it is null.
        /// </summary>
        private IAppleAuthManager m_appleAuthManager;

        public LoginUserCredentials Credentials => m_credentials;
        public bool IsLoggedIn => m_isLoggedIn;

        public event ILoginManager.OnGetCredentials OnGetCredentialsEvent;
        public event ILoginManager.OnLoginSuccess OnLoginSuccessEvent;
        public event ILoginManager.OnLoginError OnLoginErrorEvent;

        public void Login()
        {
            if (!AppleAuthManager.IsCurrentPlatformSupported)
            {
                Debug.Log("[AppleLoginManager] Platform is not supported");
                return;
            }
            
            var loginArgs = new AppleAuthLoginArgs(LoginOptions.IncludeEmail | LoginOptions.IncludeFullName);
            this.m_appleAuthManager.LoginWithAppleId(loginArgs, this.LoginSuccessCallback, loginErrorCallback: this.LoginErrorCallback);
        }

        public void Logout()
        {
            if (!AppleAuthManager.IsCurrentPlatformSupported)
            {
                Debug.Log("[AppleLoginManager] Platform is not supported");
                return;
            }

            // Only the logged-in flag is removed; the saved credential strings stay in game state,
            // but without the flag Initialize no longer loads them.
            ApplicationContainer.Instance.DataBaseHolder.GameState.RemoveState(ApplicationContainer.Instance.GlobalConst.LOGIN_APPLE_WAS_LOGGED_IN);

            this.m_credentials = new LoginUserCredentials();
            this.m_isLoggedIn = false;
        }

        public void Initialize()
        {
            // Kept alive across scene loads so Update keeps delivering Apple callbacks after a
            // scene change.
            DontDestroyOnLoad(this);

            if (!AppleAuthManager.IsCurrentPlatformSupported)
            {
                Debug.Log("[AppleLoginManager] Platform is not supported");
                return;
            }
            // If a Deserializer is provided, then the Manager will parse an authentication response. it is recommended to implement it when using the Sign in with Apple for the first time.
            var deserializer = new PayloadDeserializer();

            // Creates an Apple Authentication manager with the deserializer.
            this.m_appleAuthManager = new AppleAuthManager(deserializer);

            this.m_appleAuthManager.SetCredentialsRevokedCallback(result =>
            {
                Debug.Log("[AppleLoginManager] Received revoked callback " + result);
                Logout();
            });
            
            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.LOGIN_APPLE_WAS_LOGGED_IN))
            {
                GetStoredCredentials();
            }
        }

        private void GetStoredCredentials()
        {
            if (!AppleAuthManager.IsCurrentPlatformSupported)
            {
                Debug.Log("[AppleLoginManager] Platform is not supported");
                return;
            }

            // Saved values are loaded first, because the state query below needs the user id and
            // an authorized result keeps these values as they are.
            m_credentials.Load();
            
            this.m_appleAuthManager.GetCredentialState(
                m_credentials.UserId,
                state =>
                {
                    // Credential states other than the three handled here leave the login state
                    // unchanged.
                    switch (state)
                    {
                        // If it's authorized, login with that user id.
                        case CredentialState.Authorized:
                            // A null credential skips the rebuild in LoginSuccessCallback, so the
                            // loaded credentials are saved again and reported as the logged-in
                            // user.
                            LoginSuccessCallback(null);
                            return;

                        // If it was revoked, or not found, logout.
                        case CredentialState.Revoked:
                        case CredentialState.NotFound:
                            Logout();
                            return;
                    }
                },
                error =>
                {
                    // A failed state query only logs a warning, leaving the flag and loaded
                    // credentials in place without marking the player logged in.
                    var authorizationErrorCode = error.GetAuthorizationErrorCode();
                    Debug.LogWarning($"[AppleLoginManager] Error while trying to get credential state {authorizationErrorCode} {error}");
                });
        }
        
        private void LoginSuccessCallback(ICredential credential)
        {
            // On login, add that this provider was linked.
            if (credential is IAppleIDCredential appleIdCredential)
            {
                // Credentials are replaced only for a fresh Apple ID credential. The name joins
                // given and family names with a space, so a given name with no family name ends in
                // a trailing space, and a missing full name leaves a single space.
                m_credentials = new LoginUserCredentials
                {
                    UserId = appleIdCredential.User,
                    UserName = appleIdCredential.FullName?.GivenName + " " + (appleIdCredential.FullName?.FamilyName ?? string.Empty),
                    AuthToken = appleIdCredential.IdentityToken.ToString()
                };
            }

            m_credentials.Save();

            m_isLoggedIn = true;
            
            // The flag and current manager are stored before the events fire, so handlers already
            // see IsLoggedIn as true and this manager as the current one.
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.LOGIN_APPLE_WAS_LOGGED_IN, 1);
            ApplicationContainer.Instance.CurrentLoginManager = this;
            
            this.OnLoginSuccessEvent?.Invoke();
            this.OnGetCredentialsEvent?.Invoke(m_credentials);
        }

        private void LoginErrorCallback(IAppleError error)
        {
            // If a login error occurred, remove the previously saved Provider ID from storage.
            Logout();

            // The failure message carries the AppleAuth error code and the error text; the session
            // was cleared just above, so IsLoggedIn is false when handlers run.
            var authorizationErrorCode = error.GetAuthorizationErrorCode();
            this.OnLoginErrorEvent?.Invoke($"[AppleLoginManager] Login Failed {authorizationErrorCode} {error}");
        }

        void Update()
        {
            // Updates the AppleAuthManager instance to execute pending callbacks inside Unity's execution loop
            if (this.m_appleAuthManager != null)
            {
                this.m_appleAuthManager.Update();
            }
        }
    }
}
