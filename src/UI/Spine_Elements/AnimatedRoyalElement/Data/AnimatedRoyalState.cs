/*
 * Active and not active, plus activation on the last charge or on an earlier one.
 */
namespace UI.Spine_Elements.AnimatedRoyalElement.Data
{
    public enum AnimatedRoyalState
    {
        Active,
        NotActive,
        ActivatedLastCharge,
        ActivatedNotLastCharge,
    }
}
