/*
 * Five animation states: idle, three move directions and a dispose step.
 */
namespace Scripts.System.Tools.SnakeOfferFeature.Internal.Data
{
    public enum SnakeOfferAnimationType
    {
        Idle,
        MoveLeft,
        MoveRight,
        MoveUp,
        Dispose
    }
}
