/*
 * Unity window for buying boosters; all of its logic goes to an injected mediator. Zenject calls
 * Construct, which links the serialized view model back to this window and gives it to the
 * mediator. Initialize, Show and Close run the base window behaviour first, then call the matching
 * mediator step, so the mediator sets up and displays the controller after the base window has.
 */
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.PurchaseBoostWindow.Mediator;
using Assets.Scripts.UI.Window.PurchaseBoostWindow.Model;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.PurchaseBoostWindow
{
    public class PurchaseBoostWindow : BaseWindow
    {
        #region Variables

        [SerializeField] private PurchaseBoostViewModel m_viewModel;
        
        private IPurchaseBoostMediator m_mediator;

        #endregion

        #region Constructor

        [Inject]
        public void Construct(IPurchaseBoostMediator mediator)
        {
            // The back-reference is set before the mediator gets the model, so ThisWindow is
            // already filled in when the mediator uses it.
            m_viewModel.ThisWindow = this;
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        #endregion

        #region Public Methods

        public override void Initialize()
        {
            base.Initialize();
            m_mediator.SetUpWindow();
        }

        public override void Show()
        {
            base.Show();
            m_mediator.DisplayWindow();
        }

        public override void Close()
        {
            base.Close();
            m_mediator.CloseWindow();
        }

        #endregion
    }
}
