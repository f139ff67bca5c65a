/*
 * Special offer labels such as best offer or most popular; None is 0.
 */
namespace Assets.Scripts.System.Application
{
    public enum SpecialOfferType
    {
        None = 0,
        BestOffer = 1,
        MostPopular = 2,
        WeRecommend = 3,
        NewYear = 4
    }
}
