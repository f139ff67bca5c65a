/*
 * Three preview animations: idle, update and bounce; idle is the default.
 */
namespace UI.Spine_Elements.Events.Bags_Event.BagsUpgrade.Controller
{
    public enum BagPreviewAnimationType
    {
        Idle,
        Update,
        Bounce,
    }
}
