/*
 * Collects the level preview window's inspector-assigned UI references and tuning values and hands
 * them out through read-only properties that implement IRegularLevelPreviewViewModel. The regular
 * mediator reads it through that interface, for example to toggle StarImagesHolder. The shared
 * base reads the difficulty sprites to build the difficulty label. Apart from ThisWindow, which is
 * set at runtime, the class holds no logic and only passes on its serialized fields.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.DataBase.Models.LevelDecorDifficulty;
using Assets.Scripts.UI.Spine_Elements.Events.CommonEventsProgress.Model;
using Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersIdle.Model;
using DG.Tweening;
using TMPro;
using UI.Spine_Elements.Events.Bags_Event.BagsUpgrade.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow.ViewModel
{
	/// <summary>
	/// Serializable lets Unity embed this view model in a component's fields, so each reference
	/// below is wired in the inspector rather than looked up in code.
	/// </summary>
	[Serializable]
	public class RegularLevelPreviewViewModel : IRegularLevelPreviewViewModel
	{
		#region Serialized Fields

		/// <summary>
		/// Header attributes only group fields under captions in the inspector; they change no
		/// behaviour.
		/// </summary>
		[Header("Main")]
		[SerializeField]
		private TextMeshProUGUI numberText;
		/// <summary>
		/// Images and buttons are kept as separate lists; nothing here ties their entries together,
		/// so any pairing by index is up to the code that reads them.
		/// </summary>
		[SerializeField]
		private List<Image> m_mainModeImages;
		[SerializeField]
		private List<Button> m_mainModeButtons;

		[SerializeField]
		private List<Image> m_subMods;
		[SerializeField]
		private List<Button> m_subModButtons;

		[SerializeField]
		private GameObject m_backSubMods;
		[SerializeField]
		private List<Sprite> m_listImage;

		[SerializeField]
		private Button m_playButtonCentral;
		[SerializeField]
		private Button m_closeButton;

		[SerializeField]
		private Material m_greyTextColorMaterial;
		[SerializeField]
		private Material m_greenTextColorMaterial;

		[SerializeField]
		private GameObject m_boostContainer;

		/// <summary>
		/// Buttons, counters, images, highlights and counter texts for boosts are five independent
		/// lists; their lengths are whatever the inspector holds, and nothing here keeps them
		/// equal.
		/// </summary>
		[SerializeField]
		private List<Button> m_boostButtons;

		[SerializeField]
		private List<Image> m_boosterCounters;

		[SerializeField]
		private List<Image> m_boostImages;

		[SerializeField]
		private List<Image> m_boostHighliteImage;

		[SerializeField]
		private List<TextMeshProUGUI> m_boostCounterText;

		[SerializeField]
		private GameObject m_starImagesHolder;

		[SerializeField]
		private List<Image> m_stars;

		/// <summary>
		/// DOTweenAnimation is a DOTween component configured in the inspector, so the panel's
		/// tween settings live there rather than in this class.
		/// </summary>
		[SerializeField]
		private DOTweenAnimation m_energyAndCrystalPanel;

		////Game events
		[Header("Game Events")]
		[SerializeField]
		private GameObject m_commonEventImageHolder;

		/// <summary>
		/// DOTween durations are in seconds, so both default to 0.7 s; a value stored in the
		/// inspector replaces these initializers.
		/// </summary>
		[SerializeField]
		private float m_eventLabelPunchDuration = 0.7f;
		[SerializeField]
		private float m_evenLabelShowDuration = 0.7f;

		////First cell
		[Header("First Cell")]
		[SerializeField]
		private GameObject m_eventFirstTimerHolderObject;
		[SerializeField]
		private Button m_eventFirstInfoButton;
		[SerializeField]
		private TextMeshProUGUI m_eventFirstTimerHolder;
		[SerializeField]
		private RectTransform m_eventFirstItemHolder;
		/// <summary>
		/// Defaults to a purely vertical punch of 0.2 units on y, with no x or z movement.
		/// </summary>
		[SerializeField]
		private Vector3 m_eventFirstLabelPunchForce = new Vector3(0, 0.2f, 0);

		////Models
		[Header("Events Progress Model")]
		[SerializeField]
		private EventProgressBarModel m_eventProgressBarModel;
		[Header("Bags Event")]
		[SerializeField]
		private BagUpgradeModel m_bagEventModel;
		[Header("Flowers Event")]
		[SerializeField]
		private FlowerIdleModel m_flowersEventModel;

		#region Energy

		[Header("Energy")]
		[SerializeField]
		private TextMeshProUGUI m_energyCount;
		[SerializeField]
		private Image m_energyFill;
		[SerializeField]
		private Image m_rightEnergySide;
		[SerializeField]
		private RectTransform m_energyBarRect;
		[SerializeField]
		private Image m_infinityEnergySign;
		[SerializeField]
		private Image m_energyIcon;
		[SerializeField]
		private Button m_energyButton;
		[SerializeField]
		private Button m_energyShopButton;

		#endregion

		#region Crystals

		[Header("Crystals")]
		[SerializeField]
		private TextMeshProUGUI m_crystalCount;
		[SerializeField]
		private Button m_crystalsButton;

		#endregion

		/// <summary>
		/// The mediators pass HardLableSprite for Hard levels and VeryHardLableSprite for VeryHard
		/// levels to the difficulty label; Easy passes no sprite.
		/// </summary>
		[Header("Sprites")]
		[SerializeField]
		private Sprite m_hardLableSprite;

		[SerializeField]
		private Sprite m_veryHardLableSprite;

		[Header("Difficulty Sprite Textures")]
		[SerializeField]
		private Image m_windowFrameImage;
		[SerializeField]
		private Image m_headerFrameImage;
		[SerializeField]
		private Image m_okButtonFrameImage;
		[SerializeField]
		private Image m_adBoostButtonFrameImage;

		[SerializeField]
		private LevelDifficultyDecorContainer m_decorContainer;
		[SerializeField]
		private Image m_diffucultyLableImage;
		[SerializeField]
		private TextMeshProUGUI m_currentDifficultyCrystalText;

		#endregion

		[Header("AB Testing")]
		[SerializeField]
		private LevelPreviewBoosterElement m_levelPreviewBoosters;


		[Header("Unlimited View")]
		[SerializeField]
		private List<UnlimitedBoosterViewModel> m_unlimitedBoosterViewModels;

		#region Interface Properties

		/// <summary>
		/// Unity does not serialize an auto-property, so ThisWindow starts null and must be
		/// assigned at runtime before anything reads it.
		/// </summary>
		public BaseWindow ThisWindow { get; set; }
		#region RegularProps

		/// <summary>
		/// Each property returns the serialized reference itself, so callers change the scene
		/// objects directly; list properties return the same List instance, not a copy.
		/// </summary>
		public TextMeshProUGUI NumberText => numberText;

		public List<Image> MainModeImages => m_mainModeImages;

		public List<Button> MainModeButtons => m_mainModeButtons;

		public List<Image> SubMods => m_subMods;

		public List<Button> SubModButtons => m_subModButtons;

		public GameObject BackSubMods => m_backSubMods;

		public List<Sprite> ListImage => m_listImage;

		public Button PlayButtonCentral => m_playButtonCentral;

		public Button CloseButton => m_closeButton;

		public Material GreyTextColorMaterial => m_greyTextColorMaterial;

		public Material GreenTextColorMaterial => m_greenTextColorMaterial;

		public GameObject BoostContainer => m_boostContainer;

		public List<Button> BoostButtons => m_boostButtons;

		public List<Image> BoosterCounters => m_boosterCounters;

		public List<Image> BoostImages => m_boostImages;

		public List<Image> BoostHighliteImage => m_boostHighliteImage;

		public List<TextMeshProUGUI> BoostCounterText => m_boostCounterText;

		public GameObject StarImagesHolder => m_starImagesHolder;

		public List<Image> Stars => m_stars;

		public DOTweenAnimation EnergyAndCrystalPanel => m_energyAndCrystalPanel;

		#endregion

		#region GameEvents

		public GameObject CommonEventImageHolder => m_commonEventImageHolder;

		public RectTransform EventFirstItemHolder => m_eventFirstItemHolder;

		public float EventLabelPunchDuration => m_eventLabelPunchDuration;

		public float EvenLabelShowDuration => m_evenLabelShowDuration;

		public EventProgressBarModel EventProgressBarModel => m_eventProgressBarModel;

		public BagUpgradeModel BagEventModel => m_bagEventModel;

		public FlowerIdleModel FlowersEventModel => m_flowersEventModel;

		#endregion

		#region Energy

		public TextMeshProUGUI EnergyCount => m_energyCount;

		public Image EnergyFill => m_energyFill;

		public Image RightEnergySide => m_rightEnergySide;

		public RectTransform EnergyBarRect => m_energyBarRect;

		public Image InfinityEnergySign => m_infinityEnergySign;

		public Image EnergyIcon => m_energyIcon;

		public Button EnergyButton => m_energyButton;

		public Button EnergyShopButton => m_energyShopButton;

		#endregion

		#region Crystals

		public TextMeshProUGUI CrystalCount => m_crystalCount;

		public Button CrystalsButton => m_crystalsButton;

		#endregion

		public Sprite HardLableSprite => m_hardLableSprite;

		public Sprite VeryHardLableSprite => m_veryHardLableSprite;

		public Image WindowFrameImage => m_windowFrameImage;

		public Image HeaderFrameImage => m_headerFrameImage;

		public Image OkButtonFrameImage => m_okButtonFrameImage;

		public Image AdBoostButtonFrameImage => m_adBoostButtonFrameImage;

		public LevelDifficultyDecorContainer DecorContainer => m_decorContainer;

		public Image DiffucultyLableImage => m_diffucultyLableImage;

		public TextMeshProUGUI CurrentDifficultyCrystalText => m_currentDifficultyCrystalText;

		public LevelPreviewBoosterElement LevelPreviewBoosters => m_levelPreviewBoosters;

		public List<UnlimitedBoosterViewModel> UnlimitedBoosterViewModels => m_unlimitedBoosterViewModels;

		#endregion

		/// <summary>
		/// These three first-cell properties sit outside the Interface Properties region but expose
		/// their serialized fields in the same way.
		/// </summary>
		public Button EventFirstInfoButton => m_eventFirstInfoButton;

		public TextMeshProUGUI EventFirstTimerHolder => m_eventFirstTimerHolder;

		public Vector3 EventFirstLabelPunchForce => m_eventFirstLabelPunchForce;
	}
}
