/*
 * Replaces the base offer algorithm with a simple cyclic walk over a fixed price ladder.
 * AlgoStep.I on the shared buyer data moves forward after no purchase or after repeated declines,
 * and moves back after a purchase. Simple offers take their price and discount from the same
 * index. Event offers instead come from two fixed pairs held by the controller. The player leaves
 * this tier once a purchase reaches the dolphin border.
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
	public class MinnowBuyer : AbstractBuyer
	{
		protected override List<float> m_priceList
		{
			get
			{
				return new List<float>()
				{
					_purchaseService.GetPrice(ProductID.SpecialOffer3_70),
					_purchaseService.GetPrice(ProductID.SpecialOffer2_50),
					_purchaseService.GetPrice(ProductID.SpecialOffer2_70),
					_purchaseService.GetPrice(ProductID.SpecialOffer1_50),
					_purchaseService.GetPrice(ProductID.SpecialOffer1_70),
					_purchaseService.GetPrice(ProductID.SpecialOffer1_80),
					_purchaseService.GetPrice(ProductID.SpecialOffer1_90),
				};
			}
		}

		/// <summary>
		/// This list is indexed by the same AlgoStep.I as the price list, so both lists must keep
		/// the same count (seven). The repeated values are intentional pairs with their prices.
		/// </summary>
		protected override List<int> m_discountList
		{
			get
			{
				return new List<int>()
				{
					70, 50,
					70, 50,
					70, 80, 90
				};
			}
		}

		protected override float m_minEventPrice
		{
			get { return m_priceList.Last(); }
		}

		protected override float m_maxEventPrice
		{
			get { return _purchaseService.GetPrice(ProductID.SpecialOffer5_20); }
		}

		/// <summary>
		/// Neither bound has a setter or initializer, so both read as zero. GetNextOffer is
		/// overridden here and does not use them.
		/// </summary>
		protected override int m_minEventDiscount { get; }
		protected override int m_maxEventDiscount { get; }

		protected override CoolDownData m_coolDown
		{
			get
			{
				return m_offerSettings.MinnowCooldown.CopyWith(
					lastDate: DateTime.Now
				);
			}
		}

		private IPurchaseService _purchaseService => ApplicationContainer.Instance.PurchaseService;

		public MinnowBuyer(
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

		public override bool IsNeedGoUp()
		{
			return m_maxPurchase >= ApplicationContainer.Instance.PersonalOfferController.PERSONAL_OFFER_DOLPHIN_PRICE_BORDER;
		}

		public override bool IsNeedGoDown()
		{
			return false;
		}

		public override List<OfferData> GetNextOffer()
		{
			var newOffer = new OfferData();
			float lastPrice;
			// This is an event step when OfferStep minus one is a multiple of EventTime. For
			// example, with EventTime 3 that is steps 1, 4 and 7. On such a step the price
			// comparison uses the current ladder entry instead of the last offer, and the new
			// offer is marked as repeated twice.
			if (m_buyerData.OfferStep > 0 &&
				(m_buyerData.OfferStep - 1) % ApplicationContainer.Instance.PersonalOfferController.OfferSettings.EventTime == 0 && m_buyerData.AlgoStep.I >= 0 && m_buyerData.AlgoStep.I < m_priceList.Count)
			{
				newOffer.RepeatedTimes = 2;
				lastPrice = m_priceList[m_buyerData.AlgoStep.I];
			}
			else
			{
				lastPrice = m_lastOfferData?.PriceData?.Price ?? default(float);
			}

			// No purchase moves one step along the ladder and wraps. For example, I = 6 becomes 7,
			// which equals Count and resets to 0.
			if (m_maxPurchase == 0f)
			{
				m_buyerData.AlgoStep.I++;
				if (m_buyerData.AlgoStep.I == m_priceList.Count)
				{
					m_buyerData.AlgoStep.I = 0;
				}
			}
			else if (m_maxPurchase < lastPrice)
			{
				// A purchase below the last price re-offers the same step once. If the last offer
				// had already been repeated, the walk advances with wrap-around instead.
				if ((m_lastOfferData?.RepeatedTimes ?? 0) <= 1)
				{
					if (m_buyerData.AlgoStep.I < 0)
					{
						m_buyerData.AlgoStep.I = 0;
					}
				}
				else
				{
					m_buyerData.AlgoStep.I++;
					if (m_buyerData.AlgoStep.I == m_priceList.Count)
					{
						m_buyerData.AlgoStep.I = 0;
					}
					newOffer.RepeatedTimes = 0;
				}
			}
			else
			{
				newOffer.RepeatedTimes = 0;
				// A purchase at or above the last price steps back two entries, floored at 0. For
				// example, I = 1 becomes 0.
				m_buyerData.AlgoStep.I = Math.Max(m_buyerData.AlgoStep.I - 2, 0);
			}
			newOffer.PriceData = new PriceData(m_priceList[m_buyerData.AlgoStep.I], m_discountList[m_buyerData.AlgoStep.I]);

			switch (m_buyerData.CurrentOfferType)
			{
				case OfferType.Simple:
					return new List<OfferData>(){newOffer};
				case OfferType.Event:
					// The computed simple offer is dropped here, but the AlgoStep.I change made
					// above stays on the buyer data.
					return GetMinnowEventOffers();
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		private List<OfferData> GetMinnowEventOffers()
		{
			var offers = new List<OfferData>();

			// With seven prices, steps 0 to 4 get the first pair and steps 5 and 6 get the second
			// pair.
			if (m_buyerData.AlgoStep.I <= m_priceList.Count - 3)
			{
				offers = new List<OfferData>()
				{
					new OfferData()
					{
						PriceData = ApplicationContainer.Instance.PersonalOfferController.PERSONAL_OFFER_MINNOW_EVENT_PRICE_1A,
					},
					new OfferData()
					{
						PriceData = ApplicationContainer.Instance.PersonalOfferController.PERSONAL_OFFER_MINNOW_EVENT_PRICE_1B,
					}
				};
			}
			else
			{
				offers = new List<OfferData>()
				{
					new OfferData()
					{
						PriceData = ApplicationContainer.Instance.PersonalOfferController.PERSONAL_OFFER_MINNOW_EVENT_PRICE_2A,
					},
					new OfferData()
					{
						PriceData = ApplicationContainer.Instance.PersonalOfferController.PERSONAL_OFFER_MINNOW_EVENT_PRICE_2B,
					}
				};
			}

			// The repeat counter restarts at 1 after a repeated offer. Otherwise it grows by one,
			// starting from 1 when there is no last offer.
			if (m_lastOfferData?.RepeatedTimes > 1)
			{
				foreach (var x in offers)
				{
					x.RepeatedTimes = 1;
				}
			}
			else
			{
				foreach (var x in offers)
				{
					x.RepeatedTimes = (m_lastOfferData?.RepeatedTimes ?? 0) + 1;
				}
			}

			return offers;
		}
	}
}
