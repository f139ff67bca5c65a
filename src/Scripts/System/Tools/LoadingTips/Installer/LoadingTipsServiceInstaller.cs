/*
 * Registers LoadingTipsService with the Zenject container as one shared instance.
 */
using Scripts.System.Tools.LoadingTips.Implementation;
using Zenject;

namespace Scripts.System.Tools.LoadingTips.Installer
{
    public sealed class LoadingTipsServiceInstaller : Installer<LoadingTipsServiceInstaller>
    {
        public override void InstallBindings() => Container
            .Bind<LoadingTipsService>()
            .AsSingle();
    }
}
