/*
 * Hosts a preview window whose behaviour lives in an injected mediator. Zenject calls Contruct,
 * which links the serialized view model back to this window and hands it to the mediator.
 * Initialize adds the close-button listener and Dispose removes it, and Show asks the mediator to
 * fill the content after the base show. Contruct must run before the other methods, since each of
 * them dereferences m_mediator.
 */
namespace Assets.Scripts.UI.Window.BotBattlePreviewWindow
{
    using Assets.Scripts.UI.Window.BotBattlePreviewWindow.Mediator;
    using Assets.Scripts.UI.Window.BotBattlePreviewWindow.ViewModel;
    using Zenject;

    internal class BotBattlePreviewWindow : BaseWindow
    {
        // Fields
        private IBotBattlePreviewMediator m_mediator;
        [UnityEngine.SerializeField]
        private BotBattlePreviewViewModel m_viewModel;

        // Methods
        [Inject]
        public void Contruct(IBotBattlePreviewMediator mediator)
        {
            this.m_mediator = mediator;
            // Set before SetModel so the mediator already sees the owning window when it receives
            // the view model.
            this.m_viewModel.ThisWindow = this;
            this.m_mediator.SetModel(this.m_viewModel);
        }

        public override void Dispose()
        {
            base.Dispose();
            this.DisposeButtons();
        }

        private void DisposeButtons()
        {
            this.m_viewModel.CloseButton.onClick.RemoveListener(new UnityEngine.Events.UnityAction(this.m_mediator.OnCloseButtonClick));
        }

        public override void Initialize()
        {
            base.Initialize();
            this.InitializeButtons();
        }

        private void InitializeButtons()
        {
            this.m_viewModel.CloseButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.m_mediator.OnCloseButtonClick));
        }

        public override void Show()
        {
            base.Show();
            this.m_mediator.DisplayWindowContent();
        }
    }
}
