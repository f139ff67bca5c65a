/*
 * Connects a free-crystal window to its mediator. Zenject calls Construct, which stores the
 * mediator, gives the serialized view model a reference back to this window and hands that model
 * to the mediator. Initialize then routes both button clicks to mediator handlers, and Show asks
 * the mediator to fill in the window. Close notifies the mediator, and Dispose detaches the same
 * listeners.
 */
namespace Assets.Scripts.System.Tools.FreeCrystalWindow
{
    using Mediator;
    using UI.RuntimeData;
    using UI.ViewModel;
    using Assets.Scripts.UI.Window;
    using UnityEngine;
    using Zenject;
    
    public class FreeCrystalWindow : BaseWindow
    {
        [SerializeField] private FreeCrystalViewModel _viewModel;
        
        private IFreeCrystalMediator _mediator;

        /// <summary>
        /// Must run before Initialize, since the button listeners bind to methods of the injected
        /// mediator.
        /// </summary>
        [Inject]
        public void Construct(IFreeCrystalMediator mediator)
        {
            _mediator = mediator;

            _viewModel.ThisWindow = this;
            _mediator.SetModel(_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            
            InitializeButtons();
        }

        public override void Show()
        {
            base.Show();
            
            _mediator.ConfigureWindow();
        }

        public override void Dispose() 
        {
            base.Dispose();

            DisposeButtons();
        }
        
        private void InitializeButtons()
        {
            _viewModel.CloseButton.onClick.AddListener(_mediator.OnCloseButtonClick);
            _viewModel.ClaimButton.onClick.AddListener(_mediator.OnClaimButtonClick);
        }

        private void DisposeButtons()
        {
            _viewModel.CloseButton.onClick.RemoveListener(_mediator.OnCloseButtonClick);
            _viewModel.ClaimButton.onClick.RemoveListener(_mediator.OnClaimButtonClick);
        }
        
        public override void Close()
        {
            base.Close();
            
            _mediator.WindowClose();
        }
    }
}
