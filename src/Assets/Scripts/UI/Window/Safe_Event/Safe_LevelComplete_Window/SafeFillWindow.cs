/*
 * Runs a window through an injected mediator. Construct links the serialized view model to this
 * window and hands it to the mediator. Initialize, Show and Close then forward to the mediator's
 * set-up, update and close calls.
 */
using Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.Mediator;
using Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.ViewModel;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window
{
    public class SafeFillWindow : BaseWindow
    {
        [SerializeField] private SafeFillViewModel m_viewModel;
        private ISafeFillMediator m_mediator;

        [Inject]
        public void Construct(SafeFillMediator mediator)
        {
            // Must run before Initialize, because m_mediator is only assigned here.
            m_viewModel.ThisWindow = this;

            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            m_mediator.SetUpWindow();
        }

        public override void Show()
        {
            m_mediator.UpdateWindow();
        }

        public override void Close()
        {
            base.Close();
            m_mediator.CloseWindow();
        }
    }
}
