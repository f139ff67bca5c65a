/*
 * Zenject map scene installer with an empty InstallBindings, so it binds nothing.
 */
using Zenject;

public class MapSceneInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
    }
}
