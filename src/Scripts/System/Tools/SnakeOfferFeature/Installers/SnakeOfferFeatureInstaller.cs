/*
 * Zenject installer that registers the offer service, popup runtime data and popup mediator with
 * the container.
 */
using Scripts.System.Tools.SnakeOfferFeature.Implementations;
using Scripts.System.Tools.SnakeOfferFeature.UI.Popup;
using Scripts.System.Tools.SnakeOfferFeature.UI.Popup.Mediator;
using Scripts.System.Tools.SnakeOfferFeature.UI.Popup.RuntimeData;
using Zenject;

namespace Scripts.System.Tools.SnakeOfferFeature.Installers
{
    public sealed class SnakeOfferFeatureInstaller : Installer<SnakeOfferFeatureInstaller>
    {
        public override void InstallBindings()
        {
            // Bound only through its interfaces, so the concrete service type itself cannot be
            // requested.
            Container.BindInterfacesTo<SnakeOfferService>().AsSingle();
            Container.BindInterfacesAndSelfTo<SnakeOfferPopupRuntimeData>().AsSingle();
            // Unlike the shared runtime data, each SnakeOfferPopup gets its own new mediator, and
            // no other type can be injected with one.
            Container.BindInterfacesAndSelfTo<SnakeOfferPopupMediator>()
                .AsTransient()
                .WhenInjectedInto<SnakeOfferPopup>();
        }
    }
}
