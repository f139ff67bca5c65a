/*
 * Holds one pending double-reward offer for an SB stage and relays the player's decision to the
 * actions that subscribed. RegisterNewSbDoubledRequest stores the payload and drops old
 * subscribers. Callers then subscribe apply and discard actions, and TryShowDoubleSbRewardWindow
 * raises the window event. The window later calls RequestApplyDoubleReward or
 * RequestDiscardDoubleReward. Every Try method checks IsDoubleRewardAvailable first, so nothing is
 * subscribed or shown while the offer is off.
 */
using System;
using Scripts.System.Tools.DoubledSbReward.Abstractions;

namespace Scripts.System.Tools.DoubledSbReward.Implementations
{
    public sealed class DoubleSbRewardService : IDoubleSbRewardRequestService, IDoubleSbRewardResolveService
    {
        #region Fields

        private readonly Assets.Scripts.System.Tools.EventHolder m_eventHolder;
        private readonly Assets.Scripts.System.Tools.FeatureConfigManager m_featureConfigManager;

        private global::System.Tools.DoubledSbReward.Data.DoubleSbRewardPayload m_payload;

        /// <summary>
        /// Both events start with a no-op handler, so invoking them with no subscribers does
        /// nothing instead of failing on a null delegate.
        /// </summary>
        private event Action m_requestedApplyDoubleReward = () => { };
        private event Action m_requestedDiscardDoubleReward = () => { };

        #endregion

        #region Properties

        public int CurrentMultiplier => m_featureConfigManager.Config.SbDoubleRewardMultiplier;

        #endregion

        public DoubleSbRewardService(Assets.Scripts.System.Tools.EventHolder eventHolder, Assets.Scripts.System.Tools.FeatureConfigManager featureConfigManager)
        {
            m_eventHolder = eventHolder;
            m_featureConfigManager = featureConfigManager;
        }

        #region Public methods

        /// <summary>
        /// Clears subscribers before storing the payload, so actions must be subscribed after
        /// registering or they are lost.
        /// </summary>
        public void RegisterNewSbDoubledRequest(global::System.Tools.DoubledSbReward.Data.DoubleSbRewardPayload payload)
        {
            ClearRequests();

            m_payload = payload;
        }

        /// <summary>
        /// The availability check runs at subscribe time. An action rejected here is not added
        /// later, even if the offer becomes available.
        /// </summary>
        public void TrySubscribeToApplyDoubleRewardAction(Action action)
        {
            if (!IsDoubleRewardAvailable())
                return;

            m_requestedApplyDoubleReward += action;
        }

        public void TrySubscribeToDiscardDoubleRewardAction(Action action)
        {
            if (!IsDoubleRewardAvailable())
                return;

            m_requestedDiscardDoubleReward += action;
        }

        public void TryShowDoubleSbRewardWindow()
        {
            if (!IsDoubleRewardAvailable())
                return;

            TriggerDoubledWindow();
        }

        /// <summary>
        /// True only when the stored payload is at a fixing SB stage and the feature config enables
        /// the double-reward cloud.
        /// </summary>
        public bool IsDoubleRewardAvailable()
        {
            return m_payload.IsFixingSbStage
                && m_featureConfigManager.Config.IsSbDoubleRewardCloudActive;
        }

        /// <summary>
        /// Subscribers run before the payload applies its own rewards. Subscribers are not cleared
        /// here, so a second call runs them again.
        /// </summary>
        public void RequestApplyDoubleReward()
        {
            m_requestedApplyDoubleReward();
            m_payload.ApplyRewards();
        }

        public void RequestDiscardDoubleReward()
        {
            m_requestedDiscardDoubleReward();
        }

        /// <summary>
        /// Resets both events to fresh no-op handlers, dropping every subscriber added since the
        /// last register or clear.
        /// </summary>
        public void ClearRequests()
        {
            m_requestedApplyDoubleReward = () => { };
            m_requestedDiscardDoubleReward = () => { };
        }

        #endregion

        #region Private methods

        private void TriggerDoubledWindow()
        {
            m_eventHolder.OnShowDoubleSbRewardCloudWindow();
        }

        #endregion
    }
}
