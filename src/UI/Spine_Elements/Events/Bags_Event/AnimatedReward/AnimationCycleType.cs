/*
 * Two animation cycles, appear and collect; appear is the zero default.
 */
namespace UI.Spine_Elements.Events.Bags_Event.AnimatedReward
{
    public enum AnimationCycleType
    {
        AppearAnimation,
        CollectAnimation
    }
}
