/*
 * Shows build information through an injected mediator. Construct links the serialized view model
 * to this window and passes it to the mediator. Initialize wires the close button and has the
 * mediator fill in the text. Construct must run before Initialize, which uses the mediator.
 */
namespace Assets.Scripts.UI.Window.BuildInfoWindow
{
    using Assets.Scripts.UI.Window.BuildInfoWindow.Mediators;
    using Assets.Scripts.UI.Window.BuildInfoWindow.Models;
    using Zenject;

    public class BuildInfoWindow : BaseWindow
    {
        // Fields
        private IBuildInfoWindowMediator m_mediator;
        [UnityEngine.SerializeField]
        private BuildInfoWindowViewModel m_viewModel;

        // Methods
        [Inject]
        public void Construct(IBuildInfoWindowMediator buildInfoWindowMediator)
        {
            this.m_mediator = buildInfoWindowMediator;
            this.m_viewModel.ThisWindow = this;
            this.m_mediator.SetModel(this.m_viewModel);
        }

        private void InitButtons()
        {
            this.m_viewModel.CloseButton.onClick.AddListener(new UnityEngine.Events.UnityAction(this.m_mediator.OnCloseButtonClick));
        }

        public void Initialize()
        {
            this.InitButtons();
            this.m_mediator.ExecutShow();
        }

        public override void Show()
        {
            base.Show();
        }
    }
}
