using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.DataTools.PersonalOffer;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;


namespace Assets.Scripts.System.Tools.PersonalOffer
{
	public abstract class AbstractBuyer : IBuyer
	{
		protected BuyerData m_buyerData;
		protected OfferData m_lastOfferData;
		protected OfferSettingsModel m_offerSettings;

		protected abstract List<float> m_priceList { get; }
		protected abstract List<int> m_discountList { get; }

		protected abstract float m_minEventPrice { get; }
		protected abstract float m_maxEventPrice { get; }
		protected abstract int m_minEventDiscount { get; }
		protected abstract int m_maxEventDiscount { get; }
		protected abstract CoolDownData m_coolDown { get; }
		protected float m_maxPurchase;

		/// <summary>
		/// buyerData is held by reference to the same object passed in, so every flag set here
		/// persists for the caller.
		/// </summary>
		protected AbstractBuyer(ref BuyerData buyerData, OfferSettingsModel offerSettings, OfferData offerData, float maxPurchase)
		{
			m_buyerData = buyerData;
			m_offerSettings = offerSettings;
			m_lastOfferData = offerData;
			m_maxPurchase = maxPurchase;
		}

		public virtual bool IsNeedGoDown()
		{
			// True only when the last offer was the cheapest price, it was already repeated once,
			// and the player still spent less than that price.
			return m_maxPurchase < m_lastOfferData.PriceData.Price &&
			       m_priceList.IndexOf(m_lastOfferData.PriceData.Price) == 0 &&
			       m_buyerData.RepeatedProposal;
		}

		public virtual List<OfferData> GetNextOffer()
		{
			OfferData newOffer = new OfferData() { RepeatedTimes = 0 };

			// A null last offer or price data counts as price 0 and discount 0, which falls into
			// the branches below like "nothing bought".
			float lastPrice = m_lastOfferData?.PriceData?.Price ?? 0f;
			int lastDiscount = m_lastOfferData?.PriceData?.Discount ?? 0;

			//
			// I flag is determined by purchase
			//
			m_buyerData.AlgoStep.I = Math.Max(m_priceList.IndexOf(m_maxPurchase), 0);

			//
			// Need to crop last price to max price if it bigger
			//
			if (m_priceList.IndexOf(lastPrice) < 0)
			{
				// A price above the list is clamped to the top entry; a price below or between
				// entries is kept, so IndexOf may still return -1 and the Math.Max(...,0) calls
				// fall back to index 0.
				if (lastPrice > m_priceList.Last())
				{
					lastPrice = m_priceList.Last();
				}
			}

			if (m_discountList.IndexOf(lastDiscount) < 0)
			{
				if (lastDiscount > m_discountList.Last())
				{
					lastDiscount = m_discountList.Last();
				}
				else if (lastDiscount < m_discountList.First())
				{
					lastDiscount = m_discountList.First();
				}
			}

			//
			// Default. J flag is determined by previous offer
			//
			m_buyerData.AlgoStep.J = 1;

			// Exact float equality is avoided; a purchase within 0.01 of a listed last price
			// counts as buying that offer.
			if (Math.Abs(m_maxPurchase - lastPrice) < 0.01f && m_priceList.IndexOf(lastPrice) >= 0)
			{
				//
				// Purchased previous offer
				//
				m_buyerData.RepeatedProposal = false;
				m_buyerData.BoughtPreviousOffer = true;

				if (Math.Abs(m_maxPurchase - m_priceList.Last()) < 0.01f)
				{
					//
					// It was a whale
					// Try to fall down
					//
					if (m_lastOfferData?.RepeatedTimes == 1)
					{
						//
						// If previous offer was new. Try one more purchase with same price and discount
						//
						m_buyerData.AlgoStep.I = Math.Max(m_priceList.IndexOf(m_maxPurchase), 0);
						// J is kept at 1 or above everywhere, so discount index 0 is never offered
						// from these branches.
						m_buyerData.AlgoStep.J = Math.Max(m_discountList.IndexOf(lastDiscount), 1);
					}
					else
					{
						//
						// Eventually try to reduce the highest price
						// Fall down
						//
						m_buyerData.AlgoStep.I = Math.Max(m_priceList.IndexOf(m_maxPurchase) - 1, 0);
						m_buyerData.AlgoStep.J = Math.Max(m_discountList.IndexOf(lastDiscount) - 2, 1);
					}
				}
				else
				{
					//
					// Not a whale. Force to increase price a lil bit
					// Set minimum discount from price to increase offer average price
					//
					m_buyerData.AlgoStep.I = Math.Max(m_priceList.IndexOf(m_maxPurchase), 0);
					// Raises price one step but never past the last index; e.g. index 4 of 5
					// entries stays 4.
					m_buyerData.AlgoStep.I = Math.Min(m_buyerData.AlgoStep.I + 1, m_priceList.Count - 1);
					m_buyerData.AlgoStep.J = Math.Max(m_discountList.IndexOf(lastDiscount) - 2, 1);
				}
			}
			else if (m_maxPurchase > lastPrice)
			{
				//
				// Purchased better offer
				//
				m_buyerData.RepeatedProposal = false;
				m_buyerData.BoughtPreviousOffer = true;

				//
				// Setting price index based on player purchase
				//
				m_buyerData.AlgoStep.I = Math.Max(m_priceList.IndexOf(m_maxPurchase), 0);

				//
				// Seems like player bought some special offers. Trying to increase the discount
				//
				var diff = 0;
				if (m_lastOfferData?.PriceData?.Discount != null)
				{
					// Always 0 here, since the unclamped discount is only clamped to list bounds
					// first; e.g. 90 clamped to 80 gives (90-80)/10 = 1.
					diff = (m_lastOfferData.PriceData.Discount - lastDiscount) / 10;
				}
				m_buyerData.AlgoStep.J = Math.Max(m_discountList.IndexOf(lastDiscount) - 2 + diff, 1);
				m_buyerData.AlgoStep.J = Math.Min(m_buyerData.AlgoStep.J, m_discountList.Count - 1);
			}
			else if (m_maxPurchase == 0f)
			{
				//
				// Player is not purchased last offer
				//
				if (!m_buyerData.RepeatedProposal || m_buyerData.BoughtPreviousOffer)
				{
					//
					// Try one more with same for like 1-3 times
					//
					m_buyerData.RepeatedProposal = true;

					//
					// Restore to last price index and suggest same discount
					//
					m_buyerData.AlgoStep.I = Math.Max(m_priceList.IndexOf(lastPrice), 0);
					// The first miss repeats the same price and discount; RepeatedProposal then
					// routes the next miss to the lowering branch.
					m_buyerData.AlgoStep.J = Math.Max(m_discountList.IndexOf(lastDiscount), 1);
				}
				else
				{
					//
					// Change the price indexes
					// If price is index 0 - change to 0, otherwise - 1 lower
					// Maybe aggroItem was more expensive, let's make it cheaper
					//

					if (m_lastOfferData?.PriceData?.Price > lastPrice)
					{
						m_buyerData.AlgoStep.I = Math.Max(m_priceList.IndexOf(lastPrice), 0);
					}
					else
					{
						// The last price was in range, so it drops one step; if it had been
						// clamped down from above the list, the clamped top price is kept instead.
						m_buyerData.AlgoStep.I = Math.Max(m_priceList.IndexOf(lastPrice) - 1, 0);
					}

					//
					// Change discounts one by one (-1/+1) first time lower - second higher
					//
					if (!m_buyerData.ForceRepeatJ)
					{
						// ForceRepeatJ alternates misses: the first keeps the discount index, the
						// second raises it by one, capped at the last index.
						m_buyerData.ForceRepeatJ = true;
						m_buyerData.AlgoStep.J = Math.Max(m_discountList.IndexOf(lastDiscount), 1);
					}
					else
					{
						m_buyerData.ForceRepeatJ = false;
						m_buyerData.AlgoStep.J = Math.Min(m_discountList.IndexOf(lastDiscount) + 1, m_discountList.Count - 1);
					}
				}

				//
				// Set bought flag default
				//
				m_buyerData.BoughtPreviousOffer = false;
			}
			else if (m_maxPurchase < lastPrice)
			{
				//
				// Special offers are bought or whale tried to bought aggroItem more cheaper
				//
				m_buyerData.BoughtPreviousOffer = false;
				// RepeatedTimes null (no last offer) makes the comparison false, so the else
				// branch runs; there m_lastOfferData must not be null.
				if (m_lastOfferData?.RepeatedTimes <= 1)
				{
					//
					// Try one more time with same for like 1-2 times
					//
					m_buyerData.RepeatedProposal = true;

					//
					// Restore to last price
					// Discount +-
					//
					m_buyerData.AlgoStep.I = Math.Max(m_priceList.IndexOf(lastPrice), 0);
					m_buyerData.AlgoStep.J = Math.Max(m_discountList.IndexOf(lastDiscount), 1);
				}
				else
				{
					if (m_lastOfferData.PriceData.Price > lastPrice)
					{
						m_buyerData.AlgoStep.I = Math.Max(m_priceList.IndexOf(lastPrice), 0);
					}
					else
					{
						m_buyerData.AlgoStep.I = Math.Max(m_priceList.IndexOf(lastPrice) - 1, 0);
					}

					//
					// Change discounts one by one (+-1 max 0
					// First time lower, second - higher
					//
					if (!m_buyerData.ForceRepeatJ)
					{
						m_buyerData.ForceRepeatJ = true;
						m_buyerData.AlgoStep.J = Math.Max(m_discountList.IndexOf(lastDiscount), 1);
					}
					else
					{
						m_buyerData.ForceRepeatJ = false;
						// Unlike the no-purchase branch, this alternation never moves J upward;
						// both paths keep the current index.
						m_buyerData.AlgoStep.J = Math.Min(m_discountList.IndexOf(lastDiscount), m_discountList.Count - 1);
					}
				}
			}

			//
			// Force default restrictions for event offer
			//
			if (m_buyerData.CurrentOfferType == OfferType.Event &&
			    m_maxPurchase < lastPrice &&
			    m_discountList[m_buyerData.AlgoStep.J] <= m_minEventDiscount + 10)
			{
				// IndexOf returns -1 when minEventDiscount+10 is not in the list, which would make
				// the jFlag lookup below throw.
				m_buyerData.AlgoStep.J = m_discountList.IndexOf(m_minEventDiscount + 10);
			}
			else if (m_buyerData.CurrentOfferType == OfferType.Event &&
			         m_maxPurchase >= lastPrice &&
			         m_discountList[m_buyerData.AlgoStep.J] < m_minEventDiscount)
			{
				if (this is WhaleBuyer && m_buyerData.AlgoStep.I == m_priceList.Count - 1)
				{
					m_buyerData.AlgoStep.J = m_discountList.IndexOf(m_minEventDiscount + 10);
				}
				else
				{
					m_buyerData.AlgoStep.J = m_discountList.IndexOf(m_minEventDiscount);
				}
			}

			int jFlag = 0;
			// Whatever is computed in this block is overwritten at the next statement, so only
			// Max(J,1) reaches the discount lookup.
			if (m_buyerData.IsEven)
			{
				//
				// Disable event offer logic
				//
				if (m_discountList[m_buyerData.AlgoStep.J] == 30 &&
					m_lastOfferData != null &&
				    Math.Abs(m_priceList[m_buyerData.AlgoStep.I] - m_lastOfferData.PriceData.Price) < 0.01f &&
				    m_discountList[m_buyerData.AlgoStep.J] == m_lastOfferData?.PriceData?.Discount)
				{
					int offset = UnityEngine.Random.Range(0, 2);
					jFlag = Math.Max(m_buyerData.AlgoStep.J + offset, 0);
				}
				else
				{
					jFlag = m_buyerData.AlgoStep.J;
				}
			}
			jFlag = Math.Max(m_buyerData.AlgoStep.J, 1);

			//
			// Sets discount
			//
			var discount = m_discountList[jFlag];
			// Until the first-offer key is stored in game state, the discount comes from settings
			// instead of the list.
			if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst
				    .PERSONAL_OFFER_FIRST_OFFER_SHOWN))
			{
				discount = m_offerSettings.FirstDiscount;
			}

			newOffer.PriceData = new PriceData(m_priceList[m_buyerData.AlgoStep.I], discount);

			//
			// Make some fake event offer stuff and return for User
			//
			switch (m_buyerData.CurrentOfferType)
			{
				case OfferType.Simple:
					return new List<OfferData>(){newOffer};
				case OfferType.Event:
					return new List<OfferData>(){newOffer, GetEventOffer(newOffer)};
				default:
					// Any offer type other than Simple or Event throws.
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		/// Builds the second event offer one price step above the base when the player met or beat
		/// the last price, one step below otherwise; off either end of the list the event min or
		/// max price is used.
		/// </summary>
		protected virtual OfferData GetEventOffer(OfferData baseOffer)
		{
			var result = new OfferData();

			//
			// Upscale use case, we shows that an offer player has already bought
			//
			if (m_maxPurchase >= m_lastOfferData.PriceData.Price)
			{
				result.PriceData = new PriceData()
				{
					Price = m_buyerData.AlgoStep.I + 1 >= m_priceList.Count
						? m_maxEventPrice
						: m_priceList[m_buyerData.AlgoStep.I + 1],
					Discount = m_buyerData.AlgoStep.I + 1 >= m_priceList.Count
						? m_buyerData.AlgoStep.J - 1 < 2 ? m_minEventDiscount : Math.Max(m_discountList[m_buyerData.AlgoStep.J - 1], m_minEventDiscount)
						: m_buyerData.AlgoStep.J + 1 >= m_discountList.Count
							? m_maxEventDiscount
							: m_discountList[m_buyerData.AlgoStep.J + 1]
				};
			}
			else
			{
				result.PriceData = new PriceData()
				{
					Price = m_buyerData.AlgoStep.I - 1 < 0
						? m_minEventPrice
						: m_priceList[m_buyerData.AlgoStep.I - 1],
					Discount = m_buyerData.AlgoStep.J - 1 < 2 ? m_minEventDiscount : Math.Max(m_discountList[m_buyerData.AlgoStep.J - 1], m_minEventDiscount)
				};
			}

			//
			// Case for event presence. If event and normal offer come with identical discount - 1 offer stay untouched
			//
			if (result.PriceData.Discount == m_discountList[m_buyerData.AlgoStep.J])
			{
				// Keeps the two shown offers distinct: equal discounts are moved 10 apart, up for
				// the pricier one, down otherwise.
				if (result.PriceData.Price > m_priceList[m_buyerData.AlgoStep.I])
				{
					result.PriceData.Discount += 10;
				}
				else
				{
					result.PriceData.Discount -= 10;
				}
			}

			return result;
		}

		public int GetMaxPriceIndex()
		{
			return m_priceList.Count - 1;
		}

		public CoolDownData GetCoolDown()
		{
			return m_coolDown;
		}

		public abstract bool IsNeedGoUp();
	}
}
