/*
 * Four edges, declared Bottom, Right, Top, Left, valued 0 to 3.
 */
namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Data
{
    public enum MysteryBalloonEdge
    {
        Bottom, Right, Top, Left
    }
}
