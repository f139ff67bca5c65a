/*
 * Holds the scene references for the Royal Club shop window, set in the Unity inspector and
 * grouped by headers: the core-loop and close buttons, the free offer, five paid crown offers and
 * the subscription offer. Each paid crown offer has a button, a crown-count label, a price label,
 * a currency label and a no-ads badge; the subscription offer has the same parts except the
 * crown-count label. The fields are exposed through read-only properties that the shop mediator
 * reads to fill text, toggle objects and register badges. ThisWindow is the only property with a
 * setter, so it is assigned at runtime rather than in the inspector.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.RoyalClubBigShop.ViewModel
{
	/// <summary>
	/// Serializable lets Unity store this plain class and its private SerializeField members as a
	/// field of a serialized object, so the references appear in the inspector.
	/// </summary>
	[Serializable]
	public sealed class RoyalClubBigShopViewModel : IRoyalClubBigShopViewModel
	{
		[Header("Buttons")]
		[SerializeField] private Button m_coreLoopButton;
		[SerializeField] private Button m_closeButton;

		[Header("Free Offer")]
		[SerializeField] private GameObject m_freeOfferObject;
		[SerializeField] private TextMeshProUGUI m_freeOfferCrownsText;
		[SerializeField] private Button m_freeOfferButton;

		[Header("3 Crowns Offer")]
		[SerializeField] private GameObject m_3OfferObject;
		[SerializeField] private Button m_3CrownsOfferButton;
		/// <summary>
		/// Receives the crown count from the constant table for RoyalCrowns3, not the number in the
		/// label's name.
		/// </summary>
		[SerializeField] private TextMeshProUGUI m_3OfferCrownsText;
		[SerializeField] private TextMeshProUGUI m_3CrownsPriceText;
		[SerializeField] private TextMeshProUGUI m_3CrownsCurrencyText;
		/// <summary>
		/// Registered with the no-ads service under RoyalCrowns3.
		/// </summary>
		[SerializeField] private GameObject m_3OfferNoAdsBadge;

		[Header("15 Crowns Offer")]
		[SerializeField] private Button m_15CrownsOfferButton;
		[SerializeField] private TextMeshProUGUI m_15OfferCrownsText;
		[SerializeField] private TextMeshProUGUI m_15CrownsPriceText;
		[SerializeField] private TextMeshProUGUI m_15CrownsCurrencyText;
		[SerializeField] private GameObject m_15OfferNoAdsBadge;

		[Header("30 Crowns Offer")]
		[SerializeField] private Button m_30CrownsOfferButton;
		[SerializeField] private TextMeshProUGUI m_30OfferCrownsText;
		[SerializeField] private TextMeshProUGUI m_30CrownsPriceText;
		[SerializeField] private TextMeshProUGUI m_30CrownsCurrencyText;
		[SerializeField] private GameObject m_30OfferNoAdsBadge;

		[Header("50 Crowns Offer")]
		[SerializeField] private Button m_50CrownsOfferButton;
		[SerializeField] private TextMeshProUGUI m_50OfferCrownsText;
		[SerializeField] private TextMeshProUGUI m_50CrownsPriceText;
		[SerializeField] private TextMeshProUGUI m_50CrownsCurrencyText;
		[SerializeField] private GameObject m_50OfferNoAdsBadge;

		[Header("100 Crowns Offer")]
		[SerializeField] private Button m_100CrownsOfferButton;
		[SerializeField] private TextMeshProUGUI m_100OfferCrownsText;
		[SerializeField] private TextMeshProUGUI m_100CrownsPriceText;
		[SerializeField] private TextMeshProUGUI m_100CrownsCurrencyText;
		[SerializeField] private GameObject m_100OfferNoAdsBadge;

		[Header("Subscription Offer")]
		[SerializeField] private Button m_subscriprionOfferButton;
		[SerializeField] private TextMeshProUGUI m_subscriptionPriceText;
		[SerializeField] private TextMeshProUGUI m_subscriptionCurrencyText;
		[SerializeField] private GameObject m_subscribtionOfferNoAdsBadge;


		/// <summary>
		/// The mediator tests this for null and activeInHierarchy before refreshing, and passes it
		/// to the window-close event.
		/// </summary>
		public BaseWindow ThisWindow { get; set; }
		public Button CoreLoopButton => m_coreLoopButton;
		/// <summary>
		/// The mediator sets interactable to false while a purchase check is pending and back to
		/// true on failure or after a grant.
		/// </summary>
		public Button CloseButton => m_closeButton;

		public GameObject FreeOfferObject => m_freeOfferObject;
		public Button FreeOfferButton => m_freeOfferButton;
		public TextMeshProUGUI FreeOfferCrownsText => m_freeOfferCrownsText;

		public GameObject The3OfferObject => m_3OfferObject;
		public Button The3CrownsOfferButton => m_3CrownsOfferButton;
		public TextMeshProUGUI The3OfferCrownsText => m_3OfferCrownsText;
		public TextMeshProUGUI The3CrownsPriceText => m_3CrownsPriceText;
		public TextMeshProUGUI The3CrownsCurrencyText => m_3CrownsCurrencyText;
		public GameObject The3OfferNoAdsBadge => m_3OfferNoAdsBadge;
		public Button The15CrownsOfferButton => m_15CrownsOfferButton;
		public TextMeshProUGUI The15OfferCrownsText => m_15OfferCrownsText;
		public TextMeshProUGUI The15CrownsPriceText => m_15CrownsPriceText;
		public TextMeshProUGUI The15CrownsCurrencyText => m_15CrownsCurrencyText;
		public GameObject The15OfferNoAdsBadge => m_15OfferNoAdsBadge;
		public Button The30CrownsOfferButton => m_30CrownsOfferButton;
		public TextMeshProUGUI The30OfferCrownsText => m_30OfferCrownsText;
		public TextMeshProUGUI The30CrownsPriceText => m_30CrownsPriceText;
		public TextMeshProUGUI The30CrownsCurrencyText => m_30CrownsCurrencyText;
		public GameObject The30OfferNoAdsBadge => m_30OfferNoAdsBadge;
		public Button The50CrownsOfferButton => m_50CrownsOfferButton;
		public TextMeshProUGUI The50OfferCrownsText => m_50OfferCrownsText;
		public TextMeshProUGUI The50CrownsPriceText => m_50CrownsPriceText;
		public TextMeshProUGUI The50CrownsCurrencyText => m_50CrownsCurrencyText;
		public GameObject The50OfferNoAdsBadge => m_50OfferNoAdsBadge;
		public Button The100CrownsOfferButton => m_100CrownsOfferButton;
		public TextMeshProUGUI The100OfferCrownsText => m_100OfferCrownsText;
		public TextMeshProUGUI The100CrownsPriceText => m_100CrownsPriceText;
		public TextMeshProUGUI The100CrownsCurrencyText => m_100CrownsCurrencyText;
		public GameObject The100OfferNoAdsBadge => m_100OfferNoAdsBadge;

		public Button SubscriptionOfferButton => m_subscriprionOfferButton;
		public TextMeshProUGUI SubscriptionPriceText => m_subscriptionPriceText;
		public TextMeshProUGUI SubscriptionCurrencyText => m_subscriptionCurrencyText;
		public GameObject SubscriptionOfferNoAdsBadge => m_subscribtionOfferNoAdsBadge;
	}
}
