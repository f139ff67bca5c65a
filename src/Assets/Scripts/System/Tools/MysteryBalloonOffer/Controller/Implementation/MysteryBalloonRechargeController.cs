/*
 * Runs cooldown timers for balloon kinds listed in the configuration. StartRecharging flips
 * matching balloons to Recharging and starts a real-time delay without awaiting it. When the delay
 * ends, the balloons of that kind go back to Active and OnScheduleFinished fires. The length of
 * the delay depends on whether the royal club offer is subscribed. Initialize has to run first,
 * since every method reads m_configuration.
 */
using System;
using System.Linq;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Controller.Abstraction;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Data;
using Cysharp.Threading.Tasks;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Controller.Implementation
{
    public sealed class MysteryBalloonRechargeController : IMysteryBalloonRechargeController
    {
        /// <summary>
        /// Raised once for each configuration entry of the finished kind.
        /// </summary>
        public event Action OnScheduleFinished;
        
        private readonly IRoyalClubController m_royalClubController;
        private MysteryBalloonConfigurationData m_configuration;

        public MysteryBalloonRechargeController(IRoyalClubController royalClubController)
        {
            m_royalClubController = royalClubController;
        }
        
        public void Initialize(MysteryBalloonConfigurationData configuration)
        {
            m_configuration = configuration;
        }

        public void StartRecharging(MysteryBalloonType balloonType)
        {
            foreach (var currentBalloon in m_configuration.AvailableBalloons)
            {
                // Balloons already Recharging or with status InActive are skipped, so repeated calls
                // do not start a second timer.
                if (currentBalloon.BalloonType == balloonType && currentBalloon.BalloonStatus != MysteryBalloonStatus.Recharging && currentBalloon.BalloonStatus != MysteryBalloonStatus.InActive)
                {
                    currentBalloon.ChangeStatus(MysteryBalloonStatus.Recharging);
                    
                    // The subscription is checked once, at start, so a later change does not alter
                    // a timer that is already running.
                    var rechargeDuration = m_royalClubController.IsOfferSubscribed()
                        ? currentBalloon.RoyalOfferRechargeDuration
                        : currentBalloon.OfferRechargeDuration;
                    
                    // The timer is not awaited, so this method returns at once and each matching
                    // entry gets its own timer.
                    StartRecharge(balloonType, rechargeDuration).Forget();
                }
            }
        }

        public bool IsCurrentBalloonRecharging(MysteryBalloonType balloonType)
        {
            // First throws InvalidOperationException when no configured balloon has this kind.
            var balloonData = m_configuration.AvailableBalloons.First(it => it.BalloonType == balloonType);
            return balloonData.BalloonStatus == MysteryBalloonStatus.Recharging;
        }

        private async UniTask StartRecharge(MysteryBalloonType balloonType, float durationInSeconds)
        {
            // Realtime counts wall-clock seconds regardless of Time.timeScale. For example, a
            // duration of 300 reactivates the balloon after five minutes even while the game is
            // paused by time scale.
            await UniTask.Delay(TimeSpan.FromSeconds(durationInSeconds), DelayType.Realtime);

            foreach (var currentBalloon in m_configuration.AvailableBalloons)
            {
                // Every entry of this kind becomes Active, whatever its status is at this moment.
                if (currentBalloon.BalloonType == balloonType)
                {
                    currentBalloon.ChangeStatus(MysteryBalloonStatus.Active);
                    OnScheduleFinished?.Invoke();
                }
            }
        }
    }
}
