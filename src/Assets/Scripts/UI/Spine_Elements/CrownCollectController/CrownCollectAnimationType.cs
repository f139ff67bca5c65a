/*
 * Crown collect animation kinds; None is value zero, the default.
 */
namespace Assets.Scripts.UI.Spine_Elements.CrownCollectController
{
    public enum CrownCollectAnimationType
    {
        None,
        Appear,
        Collect
    }
}
