/*
 * Registers PurchaseService and SubscriptionService in the Zenject container as single shared
 * instances, each bound to every interface it implements, so consumers resolve them by interface.
 */
using Zenject;

namespace Assets.Scripts.System.Tools.Purchases.PurchaseService.Installer
{
    public sealed class PurchaseServiceInstaller : Installer<PurchaseServiceInstaller>
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesTo<global::Assets.Scripts.System.Tools.Purchases.PurchaseService.PurchaseService>().AsSingle();
            Container.BindInterfacesTo<global::Assets.Scripts.System.Tools.Purchases.PurchaseService.SubscriptionService>().AsSingle();
        }
    }
}
