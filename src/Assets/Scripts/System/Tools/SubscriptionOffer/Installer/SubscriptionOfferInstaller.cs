/*
 * Binds SubscriptionOfferController as one shared instance under every interface it implements.
 */
using Zenject;


namespace Assets.Scripts.System.Tools.SubscriptionOffer.Installer
{
    public sealed class SubscriptionOfferInstaller : Installer<SubscriptionOfferInstaller>
    {
        public override void InstallBindings()
        {
            Container.BindInterfacesTo<SubscriptionOfferController>().AsSingle();
        }
    }
}
