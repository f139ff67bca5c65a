/*
 * Links a window's serialized view model to its injected mediator and forwards try-again clicks to
 * that mediator. Zenject calls Construct first, which points the view model back at this window
 * and hands it to the mediator. Initialize later adds the click listener, so it depends on
 * Construct having already set the mediator.
 */
using Assets.Scripts.UI.Window.FacebookAttentionWindow.Mediators;
using Assets.Scripts.UI.Window.FacebookAttentionWindow.Models;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.FacebookAttentionWindow
{
    public class FacebookAttentionWindow : BaseWindow
    {
        [SerializeField]
        private FacebookAttentionWindowViewModel m_viewModel;

        private IFacebookAttentionWindowMediator m_mediatort;

        #region Injection

        [Inject]
        public void Construct(IFacebookAttentionWindowMediator facebookAttentionWindowMediator)
        {
            m_mediatort = facebookAttentionWindowMediator;
            // The back-reference is set before SetModel so the model already carries its window
            // when the mediator receives it.
            m_viewModel.ThisWindow = this;
            m_mediatort.SetModel(m_viewModel);
        }
        
        #endregion

        #region BaseWindow

        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
        }
        
        #endregion

        #region InitializeButtons
        
        private void InitializeButtons()
        {
            m_viewModel.TryAgainButton.onClick.AddListener(m_mediatort.OnTryAgainButtonClick);
        }
        
        #endregion
    }
}
