/*
 * Zenject scene installer with an empty InstallBindings, so it binds nothing.
 */
using Zenject;

public class ApplicationSceneInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
    }
}
