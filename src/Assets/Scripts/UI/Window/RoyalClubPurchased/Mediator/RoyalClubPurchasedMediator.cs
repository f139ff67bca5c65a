/*
 * Runs the window shown after a royal club purchase. InitializeWindow starts the tap pulse, plays
 * the purchase sound and picks the reward layout from the runtime data. A tap closes the window,
 * runs the optional callback, switches the royal club button and reactivates the map. For an
 * unlimited reward it also starts a background sequence that triggers the map's royal energy and
 * notifies the royal club controller. DisposeWindow stops the pulse.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.RoyalClubPurchased.RuntimeData;
using Assets.Scripts.UI.Window.RoyalClubPurchased.ViewModel;
using Cysharp.Threading.Tasks;

namespace Assets.Scripts.UI.Window.RoyalClubPurchased.Mediator
{
    public class RoyalClubPurchasedMediator : IRoyalClubPurchasedMediator
    {
        private readonly EventHolder m_eventHolder;
        private readonly IRoyalClubPurchasedRuntimeData m_runtimeData;
        private readonly IRoyalClubController m_royalClubController;

        private IRoyalClubPurchasedViewModel m_viewModel;

        public RoyalClubPurchasedMediator(EventHolder eventHolder, IRoyalClubPurchasedRuntimeData runtimeData, 
            IRoyalClubController royalClubController)
        {
            m_eventHolder = eventHolder;
            m_runtimeData = runtimeData;
            m_royalClubController = royalClubController;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IRoyalClubPurchasedViewModel;
        }

        public void InitializeWindow()
        {
            m_viewModel.TapToController.PlayScalePulseAnimation();
            Singleton<ApplicationContainer>.Instance.AudioController.OnPurchaseSound();
            SetUpRewardCount();
        }
        
        public void DisposeWindow()
        {
            m_viewModel.TapToController.EndCurrentRoutine();
        }

        public void OnTapToContinueClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
            m_runtimeData.OnWindowClosedAction?.Invoke();
            m_eventHolder.SwitchRoyalClubButton();
            m_eventHolder.OnMapActive();

            // IsUnlimReward is read again at tap time, so a change to the runtime data after
            // InitializeWindow decides whether the subscribe sequence runs.
            if (m_runtimeData.IsUnlimReward)
            {
                // Forget lets the tap handler return at once. The sequence continues on later
                // frames, and nothing awaits it.
                PlaySubscribeAnimAsync().Forget();
            }
        }

        /// <summary>
        /// WaitWhile rechecks the popup queue on each frame until no popup sequence is active. Then
        /// it triggers the map energy, waits 0.2 seconds and only then calls OnSubscribed.
        /// </summary>
        private async UniTask PlaySubscribeAnimAsync()
        {
            await UniTask.WaitWhile(() => Singleton<ApplicationContainer>.Instance.PopupQueueController.IsPopupSequenceActive);
            m_eventHolder.OnTriggerRoyalEnergyOnMap();
            await UniTask.Delay(TimeSpan.FromSeconds(0.2f));
            m_royalClubController.OnSubscribed();
        }

        /// <summary>
        /// Picks one of three layouts. An unlimited reward shows the unlim image, king and welcome
        /// text. A count of zero or less shows only the king and welcome text. A positive count
        /// shows the count and the enjoy text with the king hidden; for example, a count of 15 sets
        /// the text to 15. Every branch sets all five objects, so a reused window keeps nothing
        /// from its previous layout.
        /// </summary>
        private void SetUpRewardCount()
        {
            if (m_runtimeData.IsUnlimReward)
            {
                m_viewModel.RewardedCrownCount.gameObject.SetActive(false);
                m_viewModel.RewardedUnlimImage.gameObject.SetActive(true);
                m_viewModel.KingImageObject.SetActive(true);
                m_viewModel.WelcomeTextObject.SetActive(true);
                m_viewModel.EnjoyRewardTextObject.SetActive(false);
            }
            else
            {
                if (m_runtimeData.RewardCrownCount <= 0)
                {
                    m_viewModel.RewardedCrownCount.gameObject.SetActive(false);
                    m_viewModel.RewardedUnlimImage.gameObject.SetActive(false);
                    m_viewModel.WelcomeTextObject.SetActive(true);
                    m_viewModel.EnjoyRewardTextObject.SetActive(false);
                    m_viewModel.KingImageObject.SetActive(true);
                }
                else
                {
                    m_viewModel.RewardedCrownCount.gameObject.SetActive(true);
                    m_viewModel.RewardedUnlimImage.gameObject.SetActive(false);
                    m_viewModel.WelcomeTextObject.SetActive(false);
                    m_viewModel.EnjoyRewardTextObject.SetActive(true);
                    m_viewModel.KingImageObject.SetActive(false);
                    m_viewModel.RewardedCrownCount.text = m_runtimeData.RewardCrownCount.ToString();
                }
            }
        }
    }
}
