/*
 * Which card side shows; FrontSide is value zero, the default.
 */
namespace Assets.Scripts.UI.Elements.TaroOffer
{
    public enum TaroCardViewStatus
    {
        FrontSide,
        BackSide
    }
}
