/*
 * Implements ILoginManager for Facebook with IsLoggedIn fixed at false. Initialize keeps the
 * object across scene loads, and Login builds a list of the public profile and email permissions.
 * OnHideUnity pauses the game while it is hidden by setting the time scale to zero, then restores
 * it when the game is shown again.
 */
namespace Assets.Scripts.System.Tools.Login
{
    using global::System.Collections.Generic;
    using Model;
    using UnityEngine;
    using Application;
    public class FBLoginManager : MonoBehaviour, ILoginManager
    {
        private LoginUserCredentials m_credentials = new LoginUserCredentials();
        public LoginUserCredentials Credentials { get => m_credentials; }
        public bool IsLoggedIn => false;

        public event ILoginManager.OnGetCredentials OnGetCredentialsEvent;
        public event ILoginManager.OnLoginSuccess OnLoginSuccessEvent;
        public event ILoginManager.OnLoginError OnLoginErrorEvent;

        public event OnGetAvatar OnGetAvatarEvent;
        public Sprite Avatar { get; private set; }

        public void Login()
        {
            List<string> perms = new List<string>
            {
                "public_profile",
                "email"
            };
        }

        public void Logout()
        {
        }

        public void Initialize()
        {
            DontDestroyOnLoad(this);
        }

        private void InitCallback()
        {
        }

        private void OnHideUnity(bool isGameShown)
        {
            // When shown again, the game's own time scale is restored only while in a game;
            // anywhere else normal speed 1 applies.
            if (!isGameShown)
            {
                // Pause the game - we will need to hide
                Time.timeScale = 0;
            }
            else
            {
                // Resume the game - we're getting focus again
                Time.timeScale = ApplicationContainer.InGame() ? ApplicationContainer.Instance.TimeScale : 1.0f;
            }
        }

        public delegate void OnGetAvatar(Sprite avatar);
    }
}
