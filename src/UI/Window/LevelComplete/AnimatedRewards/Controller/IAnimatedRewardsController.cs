/*
 * Plays a reward animation between two int values after a delay, handles Spine events, sets the
 * text value and toggles content.
 */
using Spine;

namespace UI.Window.LevelComplete.AnimatedRewards.Controller
{
    public interface IAnimatedRewardsController
    {
        void PlayRewardAnimation(int startValue, int endValue, float delayBeforeAnimation);
        void AnimationStateOnEvent(TrackEntry trackEntry, Spine.Event evt);
        void UpdateTextValue(int currentValue);
        void SwitchContentView(bool isEnabled);
    }
}
