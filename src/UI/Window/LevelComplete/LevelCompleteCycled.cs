/*
 * Cycled variant of the level-complete window with the same flow. Construct passes the
 * CycledLevelCompleteWindowViewModel to a LevelCompleteWindowCycledMediator. Initialize hooks the
 * buttons, runs the init action and chooses the lose or win setup from Lose. Show, Close and
 * Dispose call the base window first, then the mediator.
 */
using Assets.Scripts.Core.Level;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window;
using UI.Window.LevelComplete.Mediator;
using UI.Window.LevelComplete.ViewModel;
using UnityEngine;
using Zenject;

namespace UI.Window.LevelComplete
{
    public class LevelCompleteCycled : BaseWindow
    {
        [SerializeField] CycledLevelCompleteWindowViewModel m_viewModel;

        private RuntimeData.LevelCompleteWindowRuntimeData m_runtimeData;
        private ILevelCompleteWindowMediator m_mediator;

        /// <summary>
        /// Must run before Initialize, because SetModel gives the mediator the view model whose
        /// buttons and Lose flag Initialize reads.
        /// </summary>
        [Inject]
        public void Construct(LevelCompleteWindowCycledMediator mediator, RuntimeData.LevelCompleteWindowRuntimeData runtimeData)
        {
            m_viewModel.ThisWindow = this;
            m_runtimeData = runtimeData;

            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
            m_mediator.WindowInitAction();
            if (m_viewModel.Lose)
            {
                m_mediator.SetUpLooseCondition();
            }
            else
            {
                m_mediator.SetUpWinCondition();
            }
        }

        public override void Show()
        {
            base.Show();
            m_mediator.DisplayWindow();
        }

        public override void Close()
        {
            base.Close();
            m_mediator.WindowCloseAction();
        }

        public override void Dispose()
        {
            base.Dispose();
            DisposeButtons();
            m_mediator.WindowDisposeAction();
        }
        /// <summary>
        /// A missing OK or Restart button is skipped, and DisposeButtons repeats the same checks,
        /// so each listener added here is the one removed there.
        /// </summary>
        private void InitializeButtons()
        {
            if (m_viewModel.ButtonOk != null)
            {
                m_viewModel.ButtonOk.onClick.AddListener(m_mediator.OnOkButtonClick);
            }
            if (m_viewModel.ButtonRestart != null)
            {
                m_viewModel.ButtonRestart.onClick.AddListener(m_mediator.OnRestartClick);
            }
        }

        private void DisposeButtons()
        {
            if (m_viewModel.ButtonOk != null)
            {
                m_viewModel.ButtonOk.onClick.RemoveListener(m_mediator.OnOkButtonClick);
            }
            if (m_viewModel.ButtonRestart != null)
            {
                m_viewModel.ButtonRestart.onClick.RemoveListener(m_mediator.OnRestartClick);
            }
        }
    }
}
