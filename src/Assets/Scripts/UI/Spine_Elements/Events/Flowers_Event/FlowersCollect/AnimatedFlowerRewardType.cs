/*
 * Flower reward animation kinds; None is value zero, the default.
 */
namespace Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersCollect
{
    public enum AnimatedFlowerRewardType
    {
        None,
        WildCardSingle,
        WildCardDouble,
        WildCardAndHourGlass
    }
}
