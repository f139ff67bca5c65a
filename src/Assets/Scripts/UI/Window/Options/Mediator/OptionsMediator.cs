/*
 * Drives the options window. ExecutShow wires login events and brings the music, sound, Facebook
 * and profile controls in line with saved state, and the click handlers change settings through
 * the shared EventHolder and singletons. Every handler reads the view model cast in SetModel, so
 * SetModel must run before ExecutShow or any click. The audio toggles round-trip through the
 * profile: a click sends a volume event, then the refresh reads the stored volume to pick which
 * button to show.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.Options.Models;
using PlayFab;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Console = Assets.Scripts.System.Application.Console;


namespace Assets.Scripts.UI.Window.Options.Mediator
{
    public class OptionsMediator : IOptionsMediator
    {
        private Assets.Scripts.UI.Window.Options.Models.IOptionsDataModel m_optionsDataModel;
        private Assets.Scripts.UI.Window.Options.Models.IOptionsViewModel m_viewModel;

        public OptionsMediator(Assets.Scripts.UI.Window.Options.Models.IOptionsDataModel optionsDataModel)
        {
            m_optionsDataModel = optionsDataModel;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as Assets.Scripts.UI.Window.Options.Models.IOptionsViewModel;
        }

        public void ExecutShow()
        {
            // Facebook login success reruns CheckFacebook and Apple login success reruns
            // CheckApple; both error handlers hang on AppleManager, so an Apple login error is
            // logged twice and reruns both checks.
            Singleton<ApplicationContainer>.Instance.FbManager.OnLoginSuccessEvent += new Assets.Scripts.System.Tools.Login.ILoginManager.OnLoginSuccess(this.CheckFacebook);
            Singleton<ApplicationContainer>.Instance.AppleManager.OnLoginErrorEvent += delegate(string error)
            {
                Console.LOG(error);
                CheckFacebook();
            };
            Singleton<ApplicationContainer>.Instance.AppleManager.OnLoginSuccessEvent += new Assets.Scripts.System.Tools.Login.ILoginManager.OnLoginSuccess(this.CheckApple);
            Singleton<ApplicationContainer>.Instance.AppleManager.OnLoginErrorEvent += delegate(string error)
            {
                Console.LOG(error);
                CheckApple();
            };

            this.SetAppVersion();
            this.SwitchMusicButton();
            this.SwitchSoundButton();
            this.CheckFacebook();
            // The profile button unlocks only when the enter-name tutorial state is exactly 1; a
            // missing key reads as 0, so the button stays black and non-interactable until that
            // state is set.
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTERNAME, 0) == 1)
            {
                this.m_viewModel.ProfileButton.PaintInDefault();
                this.m_viewModel.Button.interactable = true;
                return;
            }
            this.m_viewModel.ProfileButton.PaintInBlack();
            this.m_viewModel.Button.interactable = false;
        }

        private void SwitchMusicButton()
        {
            // Any volume above 0 shows the enabled button; 0 or below shows the disabled one, so
            // exactly one of the pair is active.
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.MusicVolume > 0)
            {
                this.m_viewModel.MusicEnabledButton.gameObject.SetActive(true);
                this.m_viewModel.MusicDisabledButton.gameObject.SetActive(false);
            }
            else
            {
                this.m_viewModel.MusicEnabledButton.gameObject.SetActive(false);
                this.m_viewModel.MusicDisabledButton.gameObject.SetActive(true);
            }

            // Called on every refresh, including the one from ExecutShow, not only after a click.
            this.m_viewModel.Sounds.OnButtonMouseClick();
        }

        private void SwitchSoundButton()
        {
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.SoundVolume > 0)
            {
                this.m_viewModel.SoundEnabledButton.gameObject.SetActive(true);
                this.m_viewModel.SoundDisabledButton.gameObject.SetActive(false);
            }
            else
            {
                this.m_viewModel.SoundEnabledButton.gameObject.SetActive(false);
                this.m_viewModel.SoundDisabledButton.gameObject.SetActive(true);
            }

            this.m_viewModel.Sounds.OnButtonMouseClick();
        }

        public void OnCloseButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
            // The profile is saved after the close request, so volume toggles made in this window
            // are written with it.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSaveProfile();
        }

        public void OnMusicEnabledButtonClick()
        {
            // Clicking the enabled button mutes with 0; the refresh that follows reads
            // CurrentProfile.MusicVolume, so the pair only flips if the volume event has already
            // stored the new value.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMusicVolume(0f);
            this.SwitchMusicButton();
        }

        public void OnMusicDisabledButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMusicVolume(1f);
            this.SwitchMusicButton();
        }

        public void OnSoundEnabledButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetSoundVolume(0f);
            this.SwitchSoundButton();
        }

        public void OnSoundDisabledButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetSoundVolume(1f);
            this.SwitchSoundButton();
        }

        public void OnChangeProfileButtonClick()
        {
            // Opens the profile window before closing this one, and passes false as the second
            // close argument where the other close calls pass true.
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowOptionsProfileWindow();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, false, true);
        }

        public void OnChangeLanguageButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowOptionsLanguageWindow();
        }

        public void OnRateUsButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(this.m_viewModel.ThisWindow, true, true);
            // Only closes and marks RATEUS_SETTED as 1; no store page is opened here.
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.RATEUS_SETTED, 1);
        }

        public void OnFacebookButtonClick()
        {
            // Only shows a tip anchored at the FbLogin position; no login is started.
            Singleton<ApplicationContainer>.Instance.UIController.ShowTips("Coming soon!", "This feature coming soon!", m_viewModel.FbLogin.transform.position);
        }

        public void OnAppleButtonClick()
        {
            // When logged out, Login runs and the CheckApple subscription from ExecutShow reacts
            // to its result; when logged in, logout is followed by a direct CheckApple call.
            if (!Singleton<ApplicationContainer>.Instance.AppleManager.IsLoggedIn)
                Singleton<ApplicationContainer>.Instance.AppleManager.Login();
            else
            {
                Singleton<ApplicationContainer>.Instance.AppleManager.Logout();
                CheckApple();
            }
        }

        public void OnPrivacyPolicyButtonClick()
        {
            // Application.OpenURL hands the configured address to the platform, usually opening an
            // external browser.
            Application.OpenURL(Singleton<ApplicationContainer>.Instance.GlobalConst.PRIVACY_POLICY_URL);
        }

        private void SetName(string name)
        {
        }

        private void CheckFacebook()
        {
            this.m_viewModel.FbCanvasGroup.gameObject.SetActive(false);
        }

        private void CheckApple()
        {
        }

        private void CheckGoogle()
        {
            this.m_viewModel.GoogleCanvasGroup.gameObject.SetActive(false);
        }

        private void SwitchSocialButton(Button btn, CanvasGroup canvasGroup, bool isEnabled)
        {
            // Disabling turns off both enabled and interactable and halves the group's alpha to
            // 0.5; enabling restores alpha 1.
            btn.enabled = isEnabled;
            btn.interactable = isEnabled;
            canvasGroup.alpha = isEnabled ? 1 : 0.5f;
        }

        private void SetAppVersion()
        {
            // Resources.Load returns null if no buildInfoBundleVersion asset exists, and the next
            // line then throws. Example: version 1.4.0 with BuildNumber 212 shows Build version:
            // 1.4.0 (212).
            var resVersionInfo = Resources.Load<BuildInfoBundleVersionData>("buildInfoBundleVersion");
            var appVersion = Application.version + " (" + resVersionInfo.BuildNumber + ")";
            m_viewModel.VersionText.text = "Build version: " + appVersion;
        }

        public void OnExitButtonClick()
        {
            // Application.Quit has no effect in the Unity editor.
            Application.Quit();
        }
    }
}
