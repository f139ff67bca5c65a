/*
 * Binds the save, creation and condition handlers and the priority service to their interfaces as
 * singletons, so the service's constructor receives the same handler instances that any other
 * consumer resolves.
 */
using Scripts.System.Tools.MapEventsPriority.Abstraction;
using Scripts.System.Tools.MapEventsPriority.Implementation;
using Scripts.System.Tools.MapEventsPriority.Internal.Handlers.Abstraction;
using Scripts.System.Tools.MapEventsPriority.Internal.Handlers.Implementation;
using Zenject;

namespace Scripts.System.Tools.MapEventsPriority.Installers
{
    public sealed class MapEventsPriorityInstaller : Installer<MapEventsPriorityInstaller>
    {
        public override void InstallBindings()
        {
            Container
                .Bind<IMapEventsSaveHandler>()
                .To<MapEventsSaveHandler>()
                .AsSingle();
            
            Container
                .Bind<IMapEventsCreationHandler>()
                .To<MapEventsCreationHandler>()
                .AsSingle();
            
            Container
                .Bind<IMapEventsConditionHandler>()
                .To<MapEventsConditionHandler>()
                .AsSingle();

            // Zenject resolves constructor dependencies when the service is instantiated, so
            // binding it after its handlers is not required by the container.
            Container
                .Bind<IMapsEventPriorityService>()
                .To<MapsEventPriorityService>()
                .AsSingle();
        }
    }
}
