/*
 * Serializable bundle of beginner offer window widgets, assigned in the Inspector and exposed
 * through read-only properties for the window and its mediator. Besides buttons and price texts,
 * it holds the timer bar's three Image slots (bar, start and finish). It also holds a red and an
 * orange sprite for each slot, so code can change the bar's look by swapping sprites on those
 * slots.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.BeginnerOffer.ViewModel
{
	[global::System.Serializable]
	public class BeginnerOfferViewModel : IBeginnerOfferViewModel
	{
		[SerializeField] 
		private Button m_closeWindowButton;
		
		[SerializeField]
		private List<Button> m_purchaseOfferButtons;
		
		/// <summary>
		/// Each entry pairs an image with a text for one offer.
		/// </summary>
		[SerializeField]
		private List<BeginnerOfferDataModel> m_offerModels;
		
		[SerializeField]
		private TextMeshProUGUI m_crystalCountText;
		
		[SerializeField]
		private TextMeshProUGUI m_newOfferPriceText;
		
		[SerializeField]
		private TextMeshProUGUI m_offerDiscountText;
		
		[SerializeField]
		private TextMeshProUGUI m_offerFullPriceText;

		[Header("Time Special")]
		[SerializeField] 
		private TextMeshProUGUI m_timeCountText;

		[SerializeField] 
		private RectTransform m_progressRect;

		[SerializeField] 
		private Image m_timeLineSpecial;
		
		[SerializeField] 
		private Image m_timeFinishLineSpecial;
		
		[SerializeField] 
		private Image m_timeStartLineSpecial;
		
		[SerializeField]
		private Sprite m_timeRedLineSpecial;
		
		[SerializeField] 
		private Sprite m_timeRedFinishLineSpecial;
		
		[SerializeField] 
		private Sprite m_timeRedStartLineSpecial;
		
		[SerializeField]
		private Sprite m_timeOrangeLineSpecial;
		
		[SerializeField] 
		private Sprite m_timeOrangeFinishLineSpecial;
		
		[SerializeField] 
		private Sprite m_timeOrangeStartLineSpecial;
		
		[SerializeField] 
		private GameObject m_noAdsBadge;

		/// <summary>
		/// Not serialized; the window sets it in Construct so the mediator can reach the hosting
		/// window.
		/// </summary>
		public BaseWindow ThisWindow { get; set; }
		
		public Button CloseWindowButton => m_closeWindowButton;

		/// <summary>
		/// The list is returned by reference, so callers that add or remove entries change the
		/// serialized list itself.
		/// </summary>
		public List<Button> PurchaseOfferButtons => m_purchaseOfferButtons;
		
		public List<BeginnerOfferDataModel> OfferModels => m_offerModels;

		public TextMeshProUGUI CrystalCountText => m_crystalCountText;
		
		public TextMeshProUGUI NewOfferPriceText => m_newOfferPriceText;
		
		public TextMeshProUGUI OfferDiscountText => m_offerDiscountText;
		
		public TextMeshProUGUI OfferFullPriceText => m_offerFullPriceText;

		public TextMeshProUGUI TimeCountText => m_timeCountText;

		public RectTransform ProgressRect => m_progressRect;

		public Image TimeLineSpecial => m_timeLineSpecial;
		
		public Image TimeFinishLineSpecial => m_timeFinishLineSpecial;
		
		public Image TimeStartLineSpecial => m_timeStartLineSpecial;

		public Sprite TimeRedLineSpecial => m_timeRedLineSpecial;
		
		public Sprite TimeRedFinishLineSpecial => m_timeRedFinishLineSpecial;

		public Sprite TimeRedStartLineSpecial => m_timeRedStartLineSpecial;
		
		public Sprite TimeOrangeLineSpecial => m_timeOrangeLineSpecial;
		
		public Sprite TimeOrangeFinishLineSpecial => m_timeOrangeFinishLineSpecial;

		public Sprite TimeOrangeStartLineSpecial => m_timeOrangeStartLineSpecial;

		/// <summary>
		/// Fixed value with no SerializeField behind it, so it cannot be changed from the
		/// Inspector; edit it here.
		/// </summary>
		public float MaxProgressValue { get; } = 634f;

		public GameObject NoAdsBadge => m_noAdsBadge;
	}
}
