/*
 * Zenject puzzle scene installer with an empty InstallBindings, so it binds nothing.
 */
using Zenject;

public class PazzleScenInstaller : MonoInstaller
{
    public override void InstallBindings()
    {
    }
}
