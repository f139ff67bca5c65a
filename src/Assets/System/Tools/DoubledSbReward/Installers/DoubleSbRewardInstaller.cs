/*
 * Zenject installer that binds the reward service behind its interfaces as one shared instance,
 * and supplies the cloud window with a mediator.
 */
using Scripts.System.Tools.DoubledSbReward.Implementations;
using Scripts.System.Tools.DoubledSbReward.UI;
using Scripts.System.Tools.DoubledSbReward.UI.Mediator;

using Zenject;

namespace Assets.System.Tools.DoubledSbReward.Installers
{
    public sealed class DoubleSbRewardInstaller : Installer<DoubleSbRewardInstaller>
    {
        #region Methods
        public override void InstallBindings()
        {
            Container.BindInterfacesTo<DoubleSbRewardService>().AsSingle();
            // AsTransient with WhenInjectedInto gives a new mediator for each injection, and only
            // into DoubleSbRewardCloudWindow.
            Container.BindInterfacesAndSelfTo<DoubleSbRewardCloudMediator>()
                .AsTransient()
                .WhenInjectedInto<DoubleSbRewardCloudWindow>();
        }
        #endregion
    }
}
