/*
 * Plays a reward animation and then counts its number up. PlayRewardAnimation stores the start and
 * end values, marks the run valid, and starts the Spine clip with the configured skin, either at
 * once or after a DOTween delay. When the skeleton's start event arrives on a valid run, the
 * reward text is tweened from the start value to the end value, and the flag is cleared.
 * SwitchContentView also clears the flag, so an event arriving after the content is toggled does
 * not start a count.
 */
using Assets.Scripts.System.Tools.SpineTools;
using DG.Tweening;
using Spine;
using UI.Window.LevelComplete.AnimatedRewards.ViewModel;

namespace UI.Window.LevelComplete.AnimatedRewards.Controller
{
    public class AnimatedRewardsController : IAnimatedRewardsController
    {
        private readonly IAnimatedRewardsViewModel m_viewModel;
        private readonly UISpineAnimationService m_spineAnimationService;
        private int m_startValue;
        private int m_endValue;
        /// <summary>
        /// True from PlayRewardAnimation until the text count starts or the content is switched; it
        /// allows at most one count per play.
        /// </summary>
        private bool m_isAnimationValid;

        public AnimatedRewardsController(IAnimatedRewardsViewModel viewModel)
        {
            m_viewModel = viewModel;
            m_spineAnimationService = new UISpineAnimationService(m_viewModel.Animator);
        }
        
        public void SwitchContentView(bool isEnabled)
        {
            m_viewModel.ContentHolder.SetActive(isEnabled);
            m_isAnimationValid = false;
        }

        public void PlayRewardAnimation(int startValue, int endValue, float delayBeforeAnimation)
        {
            m_startValue = startValue;
            m_endValue = endValue;
            m_isAnimationValid = true;
            
            // A delay of zero or less plays at once; a positive one waits inside a sequence first.
            if (delayBeforeAnimation > 0)
            {
                Sequence tempSequence = DOTween.Sequence();
                // Recyclable, so DOTween returns the sequence to its pool once it completes.
                tempSequence.SetRecyclable();
                tempSequence.AppendInterval(delayBeforeAnimation);
                tempSequence.AppendCallback(TriggerSpineAnimation);

                return;
            }
            
            TriggerSpineAnimation();
        }

        private void TriggerSpineAnimation()
        {
            // SkinID becomes the skin name as its digits, for example 2 gives "2", so the skeleton
            // needs skins with those names.
            m_spineAnimationService.SetAnimationSkin(m_viewModel.SkinID.ToString());
            m_spineAnimationService.SetAnimation(m_viewModel.AnimationClip, false);
        }

        public void AnimationStateOnEvent(TrackEntry trackEntry, Event evt)
        {
            // Compares EventData references against the triggers the element resolved in
            // Initialize.
            if (evt.Data == m_viewModel.AnimationStartTrigger)
            {
                OnAnimationStartTriggerEvent();
            }
            else if (evt.Data == m_viewModel.AnimationEndTrigger)
            {
                OnAnimationEndTriggerEvent();
            }
        }

        public void UpdateTextValue(int currentValue)
        {
            m_viewModel.RewardText.text = currentValue.ToString();
        }

        private void OnAnimationStartTriggerEvent()
        {
            if (!m_isAnimationValid)
            {
                return;
            }
            
            PlayTextTween();
        }

        private void OnAnimationEndTriggerEvent()
        {
        }
        
        private void PlayTextTween()
        {
            // Cleared before the tween, so a second start event during the same play is ignored.
            m_isAnimationValid = false;

            // Counts from the start value to the end value over a fixed 1 second, writing each
            // integer. For example, 10 to 50 writes values rising from 10 to 50.
            DOVirtual.Int(m_startValue, m_endValue, 1f, UpdateTextValue).SetRecyclable();
        }
    }
}
