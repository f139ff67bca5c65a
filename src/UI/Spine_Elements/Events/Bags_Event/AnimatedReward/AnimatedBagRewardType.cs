/*
 * None, one to three wildcards, a wildcard with an hourglass, or a full bag.
 */
namespace UI.Spine_Elements.Events.Bags_Event.AnimatedReward
{
    public enum AnimatedBagRewardType
    {
        None,
        WildCardSingle,
        WildCardDouble,
        WildCardTriple,
        WildCardAndHourGlass,
        FullBag
    }
}
