/*
 * Holds the reward popup's UI references, assigned in the inspector, and exposes them read-only.
 * It also carries a settable back-reference to the owning window, which the window and its
 * mediator share.
 */
namespace Assets.Scripts.UI.Window.RewardPopupWindow.ViewModel
{
	using global::System;
	using TMPro;
	using UnityEngine;
	using UnityEngine.Serialization;
	using UnityEngine.UI;

	/// <summary>
	/// Serializable lets Unity store this plain class inline in the window's serialized field, so
	/// these references are assigned on the window in the inspector.
	/// </summary>
	[Serializable]
	public class RewardPopupViewModel : IRewardPopupViewModel
	{
		[Header("Main")] 
		[SerializeField] private TextMeshProUGUI m_titleText;
		[SerializeField] private TextMeshProUGUI m_rewardText;
		[SerializeField] private GameObject m_energyObject;
		[SerializeField] private GameObject m_crystalObject;

		/// <summary>
		/// Values saved under the field name m_showAdButton still load into this field.
		/// </summary>
		[FormerlySerializedAs("m_showAdButton")]
		[SerializeField] private Button m_buyButton;
		[SerializeField] private TextMeshProUGUI m_buyButtonPriceText;

		[SerializeField] private Button m_closeButton;

		[Header("Energy")] 
		[SerializeField] private TextMeshProUGUI m_energyCount;
		[SerializeField] private Image m_infinityEnergySign;
		[SerializeField] private RectTransform m_energyBarRect;
		[SerializeField] private Button m_energyButton;
		
		[Header("Crystals")] 
		[SerializeField] private TextMeshProUGUI m_crystalCount;
		[SerializeField] private Button m_crystalsButton;
		[SerializeField] private Button m_getFreeCrystalsButton;
		[SerializeField] private GameObject m_crystalsAdLabel;
		[SerializeField] private TextMeshProUGUI m_crystalsAdTimerText;
		[SerializeField] private Material m_bwMaterial;
		
		/// <summary>
		/// Unity does not serialize this auto-property. RewardPopupWindow.Construct assigns it at
		/// injection time, before the mediator gets the model.
		/// </summary>
		public BaseWindow ThisWindow { get; set; }
		/// <summary>
		/// Each getter returns the serialized reference as it is, so a slot left empty in the
		/// inspector comes back as null.
		/// </summary>
		public TextMeshProUGUI TitleText => m_titleText;
		public TextMeshProUGUI RewardText => m_rewardText;
		public GameObject EnergyObject => m_energyObject;
		public GameObject CrystalObject => m_crystalObject;
		public Button BuyButton => m_buyButton;
		public TextMeshProUGUI BuyButtonPriceText => m_buyButtonPriceText;
		public Button CloseButton => m_closeButton;
		public TextMeshProUGUI EnergyCount => m_energyCount;
		public Image InfinityEnergySign => m_infinityEnergySign;
		public RectTransform EnergyBarRect => m_energyBarRect;
		public Button EnergyButton => m_energyButton;
		public TextMeshProUGUI CrystalCount => m_crystalCount;
		public Button CrystalsButton => m_crystalsButton;
		public Button GetFreeCrystalsButton => m_getFreeCrystalsButton;
		public GameObject CrystalsAdLabel => m_crystalsAdLabel;
		public TextMeshProUGUI CrystalsAdTimerText => m_crystalsAdTimerText;
		public Material BwMaterial => m_bwMaterial;
	}
}
