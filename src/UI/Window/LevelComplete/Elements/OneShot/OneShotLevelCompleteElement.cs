/*
 * A MonoBehaviour front for the one-shot level-complete character: Zenject's Construct builds the
 * mediator from the serialized view model, and every public method forwards to it. Construct must
 * run before any other call, and Initialize must run before Display, since the mediator reads the
 * flag that Initialize passes.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using UI.Window.LevelComplete.Elements.OneShot.Mediator;
using UI.Window.LevelComplete.Elements.OneShot.ViewModel;
using UnityEngine;
using Zenject;

namespace UI.Window.LevelComplete.Elements.OneShot
{
    public class OneShotLevelCompleteElement : MonoBehaviour
    {
        [SerializeField] private OneShotLevelCompleteViewModel m_viewModel;
        private IOneShotLevelCompleteMediator m_mediator;
        
        /// <summary>
        /// Called by Zenject injection; until then m_mediator is null.
        /// </summary>
        [Inject]
        public void Construct(DataBaseHolder dataBaseHolder, GlobalConst globalConst)
        {
            m_mediator = new OneShotLevelCompleteMediator(m_viewModel, dataBaseHolder, globalConst);
        }
        
        public void Initialize(bool isOneHitLevel)
        {
            m_mediator.SetUp(isOneHitLevel);
        }
        
        public void Display(bool isWin)
        {
            m_mediator.UpdateElement(isWin);
        }

        public void ForceHideAnimation()
        {
            m_mediator.ForceHideAnimation();
        }

        public void Close()
        {
            m_mediator.CloseElement();
        }
    }
}
