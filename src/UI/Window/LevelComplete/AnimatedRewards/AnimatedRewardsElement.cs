/*
 * Plays a Spine reward animation and counts its reward number through a controller built over the
 * serialized view model. Construct must run before the other methods, because it creates that
 * controller. Initialize looks up the skeleton's start and end events, stores them in the view
 * model, and subscribes the controller to the animation state's events. The controller compares
 * incoming events against the stored ones.
 */
using UI.Window.LevelComplete.AnimatedRewards.Controller;
using UI.Window.LevelComplete.AnimatedRewards.ViewModel;
using UnityEngine;

namespace UI.Window.LevelComplete.AnimatedRewards
{
    public class AnimatedRewardsElement : MonoBehaviour
    {
        /// <summary>
        /// Event names looked up in the skeleton data; the controller's start handler begins the
        /// count.
        /// </summary>
        private const string START_TRIGGER_KEY = "start";
        private const string END_TRIGGER_KEY = "end";

        [SerializeField] private AnimatedRewardsViewModel m_viewModel;
        private IAnimatedRewardsController m_controller;

        /// <summary>
        /// Not injected; the owner must call it before Initialize, since m_controller is null until
        /// then.
        /// </summary>
        public void Construct()
        {
            m_controller = new AnimatedRewardsController(m_viewModel);
        }

        public void Initialize()
        {
            InitializeEvents();
        }

        public void Dispose()
        {
            DisposeEvents();
        }

        public void SwitchContentView(bool isEnabled)
        {
            m_controller.SwitchContentView(isEnabled);
        }

        public void SetRewardTextValue(int currentValue)
        {
            m_controller.UpdateTextValue(currentValue);
        }

        public void PlayRewardAnimation(int startValue, int endValue, float delayBeforeAnimation)
        {
            m_controller.PlayRewardAnimation(startValue, endValue, delayBeforeAnimation);
        }

        private void InitializeEvents()
        {
            // Resolved before subscribing, so the controller already has the triggers to compare
            // against when the first event fires.
            m_viewModel.AnimationStartTrigger = m_viewModel.Animator.Skeleton.Data.FindEvent(START_TRIGGER_KEY);
            m_viewModel.AnimationEndTrigger = m_viewModel.Animator.Skeleton.Data.FindEvent(END_TRIGGER_KEY);

            m_viewModel.Animator.AnimationState.Event += m_controller.AnimationStateOnEvent;
        }

        private void DisposeEvents()
        {
            // Returns early when no view model is assigned.
            if (m_viewModel == null)
            {
                return;
            }
            
            m_viewModel.Animator.AnimationState.Event -= m_controller.AnimationStateOnEvent;
        }
    }
}
