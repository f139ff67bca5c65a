/*
 * Buyer tiers ranked 1–3 above None, which is the zero default.
 */
namespace Assets.Scripts.System.Application
{
    public enum BuyerClass
    {
        None = 0,
        Minnow = 1,
        Dolphin = 2,
        Whale = 3,
    }
}
