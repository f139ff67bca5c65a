/*
 * Binds StarBuildingProgress and StarBuildingLocationManager as singletons, so every injection of
 * either gets the same instance.
 */
using Assets.Scripts.Core.Level.Starbuilding;
using Assets.Scripts.System.DataBase.Models.StarBuilding;
using Zenject;

public class StarBuildingInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
        Container.Bind<StarBuildingProgress>().AsSingle();
        Container.Bind<StarBuildingLocationManager>().AsSingle();
    }
}
