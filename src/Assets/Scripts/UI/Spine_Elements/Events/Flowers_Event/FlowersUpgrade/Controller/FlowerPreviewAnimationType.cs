/*
 * Three preview animation states; Idle is value zero, the default.
 */
namespace Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersUpgrade.Controller
{
    public enum FlowerPreviewAnimationType
    {
        Idle, Update, Bounce
    }
}
