/*
 * Level-complete window that hands its lifecycle to a mediator. Zenject calls Construct, which
 * gives the serialized view model to the mediator. Initialize then wires the OK and Restart
 * buttons, runs the mediator's init action and picks the lose or win setup from the view model's
 * Lose flag. Show, Close and Dispose each run the BaseWindow step first and then the matching
 * mediator call, and Dispose also unhooks the button listeners.
 */
using Assets.Scripts.Core.Level;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window;
using UI.Window.LevelComplete.Mediator;
using UI.Window.LevelComplete.ViewModel;
using UnityEngine;
using Zenject;

namespace UI.Window.LevelComplete
{
    public class LevelComplete : BaseWindow
    {
        [SerializeField] private LevelCompleteWindowViewModel m_viewModel;

        private ILevelCompleteWindowMediator m_mediator;
        private RuntimeData.LevelCompleteWindowRuntimeData m_runtimeData; 
        private DataBaseHolder m_dataBaseHolder;

        /// <summary>
        /// Method injection: this runs before Initialize, which needs m_mediator to already hold
        /// the model set here.
        /// </summary>
        [Inject]
        public void Construct(LevelCompleteWindowMediator mediator, RuntimeData.LevelCompleteWindowRuntimeData runtimeData, 
            DataBaseHolder dataBaseHolder)
        {
            m_viewModel.ThisWindow = this;
            m_runtimeData = runtimeData;
            m_dataBaseHolder = dataBaseHolder;

            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
            m_mediator.WindowInitAction();
            // Lose is read only after WindowInitAction has run, so anything that call writes to
            // the view model affects which setup is chosen.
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

        /// <summary>
        /// RemoveListener matches delegates by target and method, so these method groups equal the
        /// ones added in InitializeButtons. The same null checks make an unassigned button skipped
        /// in both places.
        /// </summary>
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
