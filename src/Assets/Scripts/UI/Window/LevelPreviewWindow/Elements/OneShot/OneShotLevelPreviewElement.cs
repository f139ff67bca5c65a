/*
 * Unity component that owns the one-shot preview element and builds its mediator from the
 * serialized view model and injected services. Construct must run through Zenject injection before
 * Initialize or Display, since both use the mediator. Initialize passes a level to the mediator so
 * it can compute the one-shot status. Display then applies the matching view, so Initialize should
 * come first for each level shown.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.DataBase.Models.LevelDecorDifficulty;
using Assets.Scripts.UI.Window.LevelPreviewWindow.Elements.OneShot.Mediator;
using Assets.Scripts.UI.Window.LevelPreviewWindow.Elements.OneShot.ViewModel;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow.Elements.OneShot
{
    public class OneShotLevelPreviewElement : MonoBehaviour
    {
        [SerializeField] private OneShotLevelPreviewViewModel m_viewModel;

        private IOneShotLevelPreviewMediator m_mediator;
        
        [Inject]
        public void Construct(DataBaseHolder dataBaseHolder, GlobalConst globalConst)
        {
            // The mediator is created here rather than injected, and it receives this component's
            // serialized view model as its interface.
            m_mediator = new OneShotLevelPreviewMediator(m_viewModel, dataBaseHolder, globalConst);
        }   
        
        public void Initialize(LevelModel levelModel)
        {
            m_mediator.SetUp(levelModel);
        }

        public void Display()
        {
            m_mediator.UpdateElementView();
        }
    }
}
