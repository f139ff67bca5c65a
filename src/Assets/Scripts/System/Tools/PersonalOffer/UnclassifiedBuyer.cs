/*
 * Handles players not yet classified by offering only the controller's two base prices. A
 * previously repeated offer is shown again as is, and the player moves up a tier after a purchase
 * at the dolphin border or repeated offers.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.DataTools.PersonalOffer;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;


namespace Assets.Scripts.System.Tools.PersonalOffer
{
	public class UnclassifiedBuyer : AbstractBuyer
	{
		/// <summary>
		/// These have no initializer and stay null or zero. The overrides of GetNextOffer and
		/// IsNeedGoDown here do not read them.
		/// </summary>
		protected override List<float> m_priceList { get; }
		protected override List<int> m_discountList { get; }

		protected override float m_minEventPrice { get; }
		protected override float m_maxEventPrice { get; }
		protected override int m_minEventDiscount { get; }
		protected override int m_maxEventDiscount { get; }

		protected override CoolDownData m_coolDown
		{
			get
			{
				return m_offerSettings.UnclassifiedCooldown.CopyWith(
					lastDate: DateTime.Now
				);
			}
		}

		public UnclassifiedBuyer(ref BuyerData buyerData, OfferSettingsModel offerSettings,
			OfferData offerData, float maxPurchase) : base(ref buyerData, offerSettings, offerData, maxPurchase)
		{
		}

		/// <summary>
		/// This is true once the largest purchase reaches the dolphin border, or the last offer has
		/// been repeated more than once.
		/// </summary>
		public override bool IsNeedGoUp()
		{
			return m_maxPurchase >= ApplicationContainer.Instance.PersonalOfferController.PERSONAL_OFFER_DOLPHIN_PRICE_BORDER ||
                m_lastOfferData != null &&
                m_lastOfferData.RepeatedTimes > 1;
		}

		public override bool IsNeedGoDown()
		{
			return false;
		}

		public override List<OfferData> GetNextOffer()
		{
			if (m_lastOfferData != null &&
			    m_lastOfferData.RepeatedTimes > 0
			    )
			{
			    // This rewrites the last offer in place and returns that same object. A price
			    // outside the two base prices becomes the first base price.
			    if (m_lastOfferData.PriceData != ApplicationContainer.Instance.PersonalOfferController.PERSONAL_OFFER_BASE_PRICE_1 &&
			        m_lastOfferData.PriceData != ApplicationContainer.Instance.PersonalOfferController.PERSONAL_OFFER_BASE_PRICE_2)
			    {
			        m_lastOfferData.PriceData = ApplicationContainer.Instance.PersonalOfferController.PERSONAL_OFFER_BASE_PRICE_1;	
			    }
			    return new List<OfferData>
				{
					m_lastOfferData
				};
            }

			// A purchase at or above the dolphin border matches neither branch, so PriceData stays
			// at whatever OfferData sets by default.
			var newOffer = new OfferData();
			if (m_maxPurchase == 0f)
			{
				newOffer.PriceData = ApplicationContainer.Instance.PersonalOfferController.PERSONAL_OFFER_BASE_PRICE_1;
			}
			else if (m_maxPurchase < ApplicationContainer.Instance.PersonalOfferController.PERSONAL_OFFER_DOLPHIN_PRICE_BORDER)
			{
			    // A purchase below the border moves the player to the second base price.
			    newOffer.PriceData = ApplicationContainer.Instance.PersonalOfferController.PERSONAL_OFFER_BASE_PRICE_2;
            }

			return new List<OfferData>()
			{
				newOffer
			};
		}
	}
}
