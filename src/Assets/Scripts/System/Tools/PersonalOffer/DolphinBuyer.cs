/*
 * Supplies the price ladder, discount ladder, event bounds and cooldown that the shared base offer
 * algorithm walks for this tier, and decides when the player moves up a tier. Every read asks the
 * purchase service for current prices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DataTools.PersonalOffer;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;
using Assets.Scripts.System.Tools.Purchases.PurchaseService;
using Assets.Scripts.System.Tools.Purchasing;


namespace Assets.Scripts.System.Tools.PersonalOffer
{
	public class DolphinBuyer : AbstractBuyer
	{
		/// <summary>
		/// Indexed by AlgoStep.I. The base class finds prices here with IndexOf, so an offer price
		/// matches only if it equals a service price exactly.
		/// </summary>
		protected override List<float> m_priceList
		{
			get { 
				return new List<float>()
				{
					_purchaseService.GetPrice(ProductID.SpecialOffer5_30),
					_purchaseService.GetPrice(ProductID.SpecialOffer7_30),
					_purchaseService.GetPrice(ProductID.SpecialOffer10_30),
					_purchaseService.GetPrice(ProductID.SpecialOffer15_30),
					_purchaseService.GetPrice(ProductID.SpecialOffer20_30)
				}; 
			}
		}

		/// <summary>
		/// The base class clamps the chosen index to at least 1, so a regular offer gets 30 or more
		/// unless the first-offer discount replaces it.
		/// </summary>
		protected override List<int> m_discountList
		{
			get
			{
				return new List<int>()
				{
					20, 30, 40, 50, 60, 70, 80
				};
			}
		}

		protected override float m_minEventPrice
		{
			get
			{
				return _purchaseService.GetPrice(ProductID.SpecialOffer3_40);
			}
		}

		protected override float m_maxEventPrice
		{
			get { return _purchaseService.GetPrice(ProductID.SpecialOffer30_30); }
		}

		protected override int m_minEventDiscount
		{
			get { return ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_DOLPHIN_MIN_DISCOUNT; }
		}

		protected override int m_maxEventDiscount
		{
			get { return ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_DOLPHIN_MAX_DISCOUNT; }
		}

		/// <summary>
		/// Each read returns a copy of the dolphin cooldown stamped with the current local time.
		/// </summary>
		protected override CoolDownData m_coolDown
		{
			get
			{
				return m_offerSettings.DolphinCooldown.CopyWith(
					lastDate: DateTime.Now
				);
			}
		}

		private IPurchaseService _purchaseService => ApplicationContainer.Instance.PurchaseService;

		public DolphinBuyer(
			ref BuyerData buyerData, 
			OfferSettingsModel offerSettings, 
			OfferData offerData, 
			float maxPurchase) : base(
				ref buyerData, 
				offerSettings, 
				offerData, 
				maxPurchase)
		{ 
		}

		/// <summary>
		/// &amp;&amp; binds tighter than ||. This is true when the largest purchase reaches the
		/// whale border, or when it matched the top ladder price within 0.01 and the last offer was
		/// at that same price.
		/// </summary>
		public override bool IsNeedGoUp()
		{
			return m_maxPurchase >= ApplicationContainer.Instance.PersonalOfferController.PERSONAL_OFFER_WHALE_PRICE_BORDER ||
			       Math.Abs(m_maxPurchase - m_priceList.Last()) < 0.01f &&
			       m_lastOfferData != null &&
			       Math.Abs(m_lastOfferData.PriceData.Price - m_maxPurchase) < 0.01f;
		}
	}
}
