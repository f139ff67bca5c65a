/*
 * Main options window that connects the serialized view model's buttons to an injected options
 * mediator and forwards show events to it. Zenject calls Construct, which stores the mediator and
 * passes it the view model. This must happen before Initialize, because InitializeButtons builds
 * its delegates from the mediator. Listeners are attached in Initialize and removed in OnDestroy,
 * so they stay in place across close and reopen.
 */
using Assets.Scripts.UI.Window.Options.Mediator;
using Assets.Scripts.UI.Window.Options.Models;
using Zenject;
using DG.Tweening;
using UnityEngine;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Cysharp.Threading.Tasks;

namespace Assets.Scripts.UI.Window.Options
{
    public class Options : BaseWindow
    {
        [SerializeField] private OptionsViewModel m_viewModel;

        private IOptionsMediator m_optionsMediator;

        [Inject]
        private void Construct(IOptionsMediator optionsMediator)
        {
            m_optionsMediator = optionsMediator;
            // The mediator receives the model here, before any button can fire, because its
            // handlers rely on it.
            m_optionsMediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
        }

        public override void Show()
        {
            base.Show();
            // Base show runs first, then the mediator refreshes what the window displays.
            m_optionsMediator.ExecutShow();
        }

        /// <summary>
        /// Adds nothing to the base close; button listeners stay attached.
        /// </summary>
        public override void Close()
        {
            base.Close();
        }

        /// <summary>
        /// Removal happens on destroy rather than on close, so a window that is closed and reopened
        /// keeps working buttons.
        /// </summary>
        private void OnDestroy() => DisposeButtons();

        private void InitializeButtons()
        {
            // Each method-group argument creates a delegate bound to the mediator. DisposeButtons
            // can remove them because a new delegate for the same instance and method compares
            // equal.
            m_viewModel.MusicEnabledButton.onClick.AddListener(m_optionsMediator.OnMusicEnabledButtonClick);
            m_viewModel.SoundEnabledButton.onClick.AddListener(m_optionsMediator.OnSoundEnabledButtonClick);
            m_viewModel.MusicDisabledButton.onClick.AddListener(m_optionsMediator.OnMusicDisabledButtonClick);
            m_viewModel.SoundDisabledButton.onClick.AddListener(m_optionsMediator.OnSoundDisabledButtonClick);
            m_viewModel.FbLogin.onClick.AddListener(m_optionsMediator.OnFacebookButtonClick);
            m_viewModel.AppleLogInButton.onClick.AddListener(m_optionsMediator.OnAppleButtonClick);
            m_viewModel.ChangeLanguageButton.onClick.AddListener(m_optionsMediator.OnChangeLanguageButtonClick);
            m_viewModel.ChangeProfileButton.onClick.AddListener(m_optionsMediator.OnChangeProfileButtonClick);
            m_viewModel.CloseWindowButton.onClick.AddListener(m_optionsMediator.OnCloseButtonClick);
            m_viewModel.PrivacyPolicyButton.onClick.AddListener(m_optionsMediator.OnPrivacyPolicyButtonClick);
            m_viewModel.ExitButton.onClick.AddListener(m_optionsMediator.OnExitButtonClick);
        }

        private void DisposeButtons()
        {
            m_viewModel.MusicEnabledButton.onClick.RemoveListener(m_optionsMediator.OnMusicEnabledButtonClick);
            m_viewModel.SoundEnabledButton.onClick.RemoveListener(m_optionsMediator.OnSoundEnabledButtonClick);
            m_viewModel.MusicDisabledButton.onClick.RemoveListener(m_optionsMediator.OnMusicDisabledButtonClick);
            m_viewModel.SoundDisabledButton.onClick.RemoveListener(m_optionsMediator.OnSoundDisabledButtonClick);
            m_viewModel.FbLogin.onClick.RemoveListener(m_optionsMediator.OnFacebookButtonClick);
            m_viewModel.AppleLogInButton.onClick.RemoveListener(m_optionsMediator.OnAppleButtonClick);
            m_viewModel.ChangeLanguageButton.onClick.RemoveListener(m_optionsMediator.OnChangeLanguageButtonClick);
            m_viewModel.ChangeProfileButton.onClick.RemoveListener(m_optionsMediator.OnChangeProfileButtonClick);
            m_viewModel.CloseWindowButton.onClick.RemoveListener(m_optionsMediator.OnCloseButtonClick);
            m_viewModel.PrivacyPolicyButton.onClick.RemoveListener(m_optionsMediator.OnPrivacyPolicyButtonClick);
            m_viewModel.ExitButton.onClick.RemoveListener(m_optionsMediator.OnExitButtonClick);
        }
    }
}
