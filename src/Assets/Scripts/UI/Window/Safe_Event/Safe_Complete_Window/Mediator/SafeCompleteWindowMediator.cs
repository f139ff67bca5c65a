/*
 * Drives the strongbox-complete window. ExecutShow builds a Spine animation service for the dragon
 * and schedules a switch to the idle loop after the complete clip's duration. It then reads the
 * last rewarded crystal count from the current profile, plays the purchase sound, and fills the
 * reward text and Royal Club badge. A tap runs the data model's completion callback, or spawns
 * flying crystals for the reward if none is set, and then closes the window. ExecutClose stops the
 * pulse routine and kills the pending sequence.
 */
using Assets.Scripts.UI.Window.Safe_Event.Safe_Complete_Window.Models;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools.SpineTools;
using DG.Tweening;

namespace Assets.Scripts.UI.Window.Safe_Event.Safe_Complete_Window.Mediator
{
    public class SafeCompleteWindowMediator : ISafeCompleteWindowMediator
    {
        private ISafeCompleteWindowViewModel m_viewModel;
        /// <summary>
        /// Read in ExecutShow and reused by the tap handler, so the flying-crystal amount matches
        /// the count shown.
        /// </summary>
        private int m_currentRewardCount;

        private UISpineAnimationService m_spineAnimationService;

        private Sequence m_sequance;

        private SafeCompleteWindowDataModel m_dataModel;

        public SafeCompleteWindowMediator(SafeCompleteWindowDataModel safeCompleteWindowDataModel)
        {
            m_dataModel = safeCompleteWindowDataModel;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as ISafeCompleteWindowViewModel;
        }

        public void ExecutShow()
        {
            InitializeAnimator();
            m_currentRewardCount = Singleton<ApplicationContainer>.
            Instance.DataBaseHolder.Profiles.CurrentProfile.LastRewardedStrongBoxCrystalCount;

            PlayPurchaseSound();
            SetCurrentCrystalReward();
            SetBonusBadge();

            if (m_viewModel.TapToContinueAnimator != null)
            {
                m_viewModel.TapToContinueAnimator.PlayScalePulseAnimation();                
            }
        }

        public void ExecutClose()
        {
            if (m_viewModel.TapToContinueAnimator != null)
            {
                m_viewModel.TapToContinueAnimator.EndCurrentRoutine();
            }

            if (m_sequance != null)
            {
                // Killing the sequence here stops the idle switch from firing after the window has
                // closed.
                m_sequance.Kill();
            }
        }

        public void OnTapButtonClick()
        {
            if (m_dataModel.OnCompleteAction == null)
            {
                // With no callback set, the reward's flying crystals start from
                // CrystalStartPosition; a set callback replaces this step entirely.
                ActivateFlyingCrystal();
            }
            else
            {
                m_dataModel.OnCompleteAction?.Invoke();
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.
            OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        private void SetCurrentCrystalReward()
        {
            m_viewModel.CrystalCountText.text = string.Format("{0}", m_currentRewardCount);
        }

        private void ActivateFlyingCrystal()
        {
            Singleton<ApplicationContainer>.Instance.
                EventHolder.OnSpawnFlyingCrystal(m_viewModel.CrystalStartPosition.position, m_currentRewardCount);
        }

        private void PlayPurchaseSound()
        {
            Singleton<ApplicationContainer>.Instance.AudioController.OnPurchaseSound();
        }

        private void StartAnimationRoutine()
        {
            m_sequance = DOTween.Sequence();            

            // The wait equals the complete clip's length, so idle starts as the clip ends; the
            // callback kills its own sequence before switching.
            m_sequance.AppendInterval(m_viewModel.DragonCompleteAnimation.Animation.Duration).AppendCallback(() => 
            {
                m_sequance.Kill();
                TriggerIdleAnimation();
            });                             
        }

        private void TriggerIdleAnimation()
        {
            m_spineAnimationService.SetAnimation(1, m_viewModel.DragonIdleAnimation, true);
        }

        private void InitializeAnimator()
        {
            // This must run before StartAnimationRoutine, because that routine's callback uses
            // this service.
            m_spineAnimationService = new UISpineAnimationService(m_viewModel.DragonAnimator);
            StartAnimationRoutine();
        }
    
        private void SetBonusBadge()
        {
            bool hasBonus = Singleton<ApplicationContainer>.Instance.RoyalClubController.IsOfferPurchasedOrSubscribed();
            // The badge shows only when the Royal Club offer is purchased or subscribed, but the
            // percent text is written either way; a rate of 20 gives "+20%".
            m_viewModel.RoyalClubBonusBadge.SetActive(hasBonus);
            m_viewModel.RoyalClubBonusPercentText.text = $"+{Singleton<ApplicationContainer>.Instance.GlobalConst.ROYAL_CLUB_STRONGBOX_RATE_PERCENT}%";
        }
    }
}
