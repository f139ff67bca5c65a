/*
 * Fills in the whale tier for AbstractBuyer: the price and discount ladders, the event price and
 * discount bounds, and the cooldown, with prices read live from the purchase service. It also
 * stops the class from rising any further.
 */
using System.Collections.Generic;
using Assets.Scripts.DataTools.PersonalOffer;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;
using Assets.Scripts.System.Tools.Purchases.PurchaseService;
using Assets.Scripts.System.Tools.Purchasing;

namespace Assets.Scripts.System.Tools.PersonalOffer
{
    public class WhaleBuyer : AbstractBuyer
    {
        #region Private propreties

        /// <summary>
        /// Looked up through the application singleton on each access.
        /// </summary>
        private IPurchaseService _purchaseService => Singleton<ApplicationContainer>.Instance.PurchaseService;

        #endregion
        #region Protected propreties

        /// <summary>
        /// A new list on every read, with prices fetched from the purchase service in ascending
        /// product order from 30 to 100.
        /// </summary>
        protected override List<float> m_priceList
        {
            get
            {
                var list = new List<float>();
                list.Add(_purchaseService.GetPrice(ProductID.SpecialOffer30_30));
                list.Add(_purchaseService.GetPrice(ProductID.SpecialOffer40_30));
                list.Add(_purchaseService.GetPrice(ProductID.SpecialOffer50_30));
                list.Add(_purchaseService.GetPrice(ProductID.SpecialOffer70_30));
                list.Add(_purchaseService.GetPrice(ProductID.SpecialOffer100_30));
                return list;
            }
        }

        /// <summary>
        /// Six discount steps, from 20 to 70 in steps of 10.
        /// </summary>
        protected override List<int> m_discountList
        {
            get
            {
                var list = new List<int>();
                list.Add(20);
                list.Add(30);
                list.Add(40);
                list.Add(50);
                list.Add(60);
                list.Add(70);
                return list;
            }
        }

        /// <summary>
        /// The event price bounds come from the SpecialOffer20_30 and SpecialOffer70_30 prices, and
        /// the discount bounds come from global constants.
        /// </summary>
        protected override float m_minEventPrice => _purchaseService.GetPrice(ProductID.SpecialOffer20_30);

        protected override float m_maxEventPrice => _purchaseService.GetPrice(ProductID.SpecialOffer70_30);

        protected override int m_minEventDiscount => Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_WHALE_MIN_DISCOUNT;

        protected override int m_maxEventDiscount => Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_WHALE_MAX_DISCOUNT;

        protected override CoolDownData m_coolDown
        {
            get
            {
                // Copies the settings' WhaleCooldown and passes the current local time as its date
                // argument, so each read is stamped with a new time.
                CoolDownData cd = m_offerSettings.WhaleCooldown;
                return cd.CopyWith(null, null, null, global::System.DateTime.Now);
            }
        }

        #endregion
        #region
        public WhaleBuyer(ref BuyerData buyerData, OfferSettingsModel offerSettings, OfferData offerData, float maxPurchase) :
                    base(ref buyerData, offerSettings, offerData, maxPurchase)
        {

        }

        #endregion

        /// <summary>
        /// Whale is the top class; returning false keeps PersonalOfferService away from its Whale
        /// case in the rise switch, which throws.
        /// </summary>
        public override bool IsNeedGoUp()
        {
            return false;
        }

    }
}
