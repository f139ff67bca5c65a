/*
 * Registers the starter pack feature with Zenject. The runtime data of the main and discard popups
 * and the offer service are single shared instances, each bound under its interfaces and its own
 * type. Each popup's mediator is instead created fresh for every injection into that popup.
 */
using Scripts.System.Tools.StarterPack.Abstractions;
using Scripts.System.Tools.StarterPack.Implementations;
using Scripts.System.Tools.StarterPack.UI.DiscardPopup;
using Scripts.System.Tools.StarterPack.UI.DiscardPopup.Mediator;
using Scripts.System.Tools.StarterPack.UI.DiscardPopup.RuntimeData;
using Scripts.System.Tools.StarterPack.UI.MainPopup;
using Scripts.System.Tools.StarterPack.UI.MainPopup.Mediator;
using Scripts.System.Tools.StarterPack.UI.MainPopup.RuntimeData;
using Zenject;

namespace Scripts.System.Tools.StarterPack.Installers
{
    public sealed class StarterPackFeatureInstaller : Installer<StarterPackFeatureInstaller>
    {
        public override void InstallBindings()
        {
            //popup binds
            Container.BindInterfacesAndSelfTo<StarterPackRuntimeData>().AsSingle();
            // This binding applies only when injecting into StarterPackPopup, and being transient,
            // every popup instance gets its own mediator.
            Container.BindInterfacesAndSelfTo<StarterPackMediator>().AsTransient().WhenInjectedInto<StarterPackPopup>();
            
            //discard popup binds
            Container.BindInterfacesAndSelfTo<DiscardStarterPackRuntimeData>().AsSingle();
            // Same pattern as the main popup: a new mediator for each DiscardStarterPackPopup.
            Container.BindInterfacesAndSelfTo<DiscardStarterPackMediator>().AsTransient().WhenInjectedInto<DiscardStarterPackPopup>();

            //service binds
            Container.BindInterfacesAndSelfTo<StarterPackOfferService>().AsSingle();
        }
    }
}
