/*
 * Language-selection window that gives the view model a reference to itself, passes that model to
 * the injected mediator, and binds each language button to a mediator call with a fixed language
 * string. Show defers to the mediator, which records the open language and sets the ticks. Close
 * removes the listeners again.
 */
using Assets.Scripts.UI.Window.Options.Mediator;
using Assets.Scripts.UI.Window.Options.Models;
using UnityEngine.UI;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.Options
{
    public class OptionsLanguage : BaseWindow
    {
        [SerializeField] private OptionsLangueViewModel m_viewModel;

        private IOptionsLangueMediator m_mediator;

        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
        }

        [Inject]
        public void Construct(IOptionsLangueMediator optionsLangueMediator)
        {
            m_mediator = optionsLangueMediator;
            // Set before SetModel so the mediator's confirm and cancel handlers have a window to
            // pass when closing.
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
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
            // Button index and string must line up with the mediator's tick index for that
            // language, e.g. index 7 sends Dutch (Netherlands) and lights tick 7.
            m_viewModel.ButtonsLangue[0].onClick.AddListener(() => { m_mediator.OnClickChangLanguage("German"); });
            m_viewModel.ButtonsLangue[1].onClick.AddListener(() => { m_mediator.OnClickChangLanguage("Italian"); });
            m_viewModel.ButtonsLangue[2].onClick.AddListener(() => { m_mediator.OnClickChangLanguage("French"); });
            m_viewModel.ButtonsLangue[3].onClick.AddListener(() => { m_mediator.OnClickChangLanguage("Spanish"); });
            m_viewModel.ButtonsLangue[4].onClick.AddListener(() => { m_mediator.OnClickChangLanguage("English"); });
            m_viewModel.ButtonsLangue[5].onClick.AddListener(() => { m_mediator.OnClickChangLanguage("Russian"); });
            m_viewModel.ButtonsLangue[6].onClick.AddListener(() => { m_mediator.OnClickChangLanguage("Portuguese"); });
            m_viewModel.ButtonsLangue[7].onClick.AddListener(() => { m_mediator.OnClickChangLanguage("Dutch (Netherlands)"); });
            m_viewModel.ButtonsLangue[8].onClick.AddListener(() => { m_mediator.OnClickChangLanguage("Ukrainian"); });
            m_viewModel.ButtonsLangue[9].onClick.AddListener(() => { m_mediator.OnClickChangLanguage("Simplified"); });
            m_viewModel.ConfirmButton.onClick.AddListener(m_mediator.OnApplyButtonClick);
            m_viewModel.CancleButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        }

        private void DisposeButtons()
        {
            foreach (Button button in m_viewModel.ButtonsLangue)
            {
                // The language listeners are lambdas, and RemoveListener with a new lambda would
                // not match them. RemoveAllListeners clears them instead, along with any other
                // listeners on those buttons.
                button.onClick.RemoveAllListeners();
            }
            m_viewModel.ConfirmButton.onClick.RemoveListener(m_mediator.OnApplyButtonClick);
            m_viewModel.CancleButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
        }
    }
}
