/*
 * Registers the ads-check service as one shared instance behind all its interfaces, and provides
 * the popup's mediator.
 */
using Scripts.System.Tools.AdsChargesCheck.Implementation;
using Scripts.System.Tools.AdsChargesCheck.UI.NoAdPlacementPopup;
using Scripts.System.Tools.AdsChargesCheck.UI.NoAdPlacementPopup.Mediator;
using Zenject;

namespace Scripts.System.Tools.AdsChargesCheck.Installer
{
    public sealed class AdsChargesCheckServiceInstaller : Zenject.Installer<AdsChargesCheckServiceInstaller>
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesTo<AdsChargesCheckService>().AsSingle();

            // Transient and limited to NoAdPlacementPopup, so each popup instance gets its own
            // mediator.
            Container.BindInterfacesAndSelfTo<NoAdPlacementMediator>().AsTransient()
                .WhenInjectedInto<NoAdPlacementPopup>();
        }
    }
}
