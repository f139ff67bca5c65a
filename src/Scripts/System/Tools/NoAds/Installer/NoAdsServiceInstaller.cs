/*
 * Binds NoAdsService as one shared instance to every interface it implements, including
 * INoAdsService and IINoAdsBootstrap.
 */
using Scripts.System.Tools.NoAds.Abstraction;
using Scripts.System.Tools.NoAds.Implementation;
using Zenject;

namespace Scripts.System.Tools.NoAds.Installer
{
    public sealed class NoAdsServiceInstaller : Installer<NoAdsServiceInstaller>
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesTo<NoAdsService>().AsSingle();
        }
    }
}
