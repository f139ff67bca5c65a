/*
 * Registers the free-crystal window, its runtime data, view model and mediator in the Zenject
 * container. Each is one shared instance bound to itself and all its interfaces, so every consumer
 * in this container gets the same object.
 */
namespace Assets.Scripts.System.Tools.FreeCrystalWindow.Installer
{
    using Mediator;
    using UI.RuntimeData;
    using UI.ViewModel;
    using Zenject;
    
    public class FreeCrystalWindowInstaller : Installer<FreeCrystalWindowInstaller>
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesAndSelfTo<FreeCrystalWindow>().AsSingle();
            Container.BindInterfacesAndSelfTo<FreeCrystalRuntimeData>().AsSingle();
            Container.BindInterfacesAndSelfTo<FreeCrystalViewModel>().AsSingle();
            Container.BindInterfacesAndSelfTo<FreeCrystalMediator>().AsSingle();
        }
    }
}
