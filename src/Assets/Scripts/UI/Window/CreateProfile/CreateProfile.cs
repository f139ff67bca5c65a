/*
 * Window for entering a profile name that forwards all input to its mediator. Construct, run by
 * Zenject injection, links the view model to this window and hands it to the mediator. Initialize
 * hooks the text field and the OK button, Show lets the mediator reset and focus the field, and
 * Close unhooks the same listeners.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.CreateProfile.Mediator;
using Assets.Scripts.UI.Window.CreateProfile.Models;
using TMPro;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.CreateProfile
{
    public class CreateProfile : BaseWindow
    {
        [SerializeField] private OptionsCreateProfileViewModel m_viewModel = null;

        private IOtionsCreateProfileMediator m_mediator;

        [Inject]
        public void Construct(IOtionsCreateProfileMediator otionsCreateProfileMediator)
        {
            m_mediator = otionsCreateProfileMediator;
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();

            InitializeButtons();
        }

        public override void Show()
        {
            base.Show();

            m_mediator.ExecutShow();
        }

        public override void Close()
        {
            base.Close();

            DisposeButtons();
        }

        private void InitializeButtons()
        {
            // Both handlers get every text change: OnChangeText enables or disables OK, and
            // ValidateChanges strips characters that are not allowed.
            m_viewModel.InputField.onValueChanged.AddListener(m_mediator.OnChangeText);
            m_viewModel.InputField.onValueChanged.AddListener(m_mediator.ValidateChanges);
            m_viewModel.ButtonOk.onClick.AddListener(m_mediator.OnButtonOkClick);
        }

        private void DisposeButtons()
        {
            // The same method groups as in InitializeButtons, so each RemoveListener matches the
            // listener added there.
            m_viewModel.InputField.onValueChanged.RemoveListener(m_mediator.OnChangeText);
            m_viewModel.InputField.onValueChanged.RemoveListener(m_mediator.ValidateChanges);
            m_viewModel.ButtonOk.onClick.RemoveListener(m_mediator.OnButtonOkClick);
        }
    }
}
