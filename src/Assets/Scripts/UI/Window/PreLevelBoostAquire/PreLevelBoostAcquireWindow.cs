/*
 * Connects an injected mediator to the button clicks and content references of a pre-level boost
 * window. Zenject calls Construct first, which stores the mediator, gives the view model a
 * back-reference to the window and passes the model to the mediator. Initialize must come after
 * that, because it binds both buttons to methods of the stored mediator and then starts the
 * mediator. Each Show asks the mediator to refresh the window, and Dispose removes the same
 * listeners. The view model only holds inspector-assigned UI references and fixed key strings for
 * the mediator to read.
 */
using Assets.Scripts.System.DataBase.Models.LevelDecorDifficulty;
using Assets.Scripts.UI.Window.PreLevelBoostAquire.Mediator;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Window.PreLevelBoostAquire
{
    public class PreLevelBoostAcquireWindow : BaseWindow
    {
        /// <summary>
        /// Serialized inline as part of the window. ThisWindow is not set in the inspector but
        /// filled in at injection time.
        /// </summary>
        [SerializeField] private PreLevelBoostAcquireViewModel m_viewModel;
        private IPreLevelBoostAcquireMediator m_mediator;

        /// <summary>
        /// The back-reference is assigned before SetModel, so the mediator already sees ThisWindow
        /// when it receives the model.
        /// </summary>
        [Inject]
        public void Construct(IPreLevelBoostAcquireMediator mediator)
        {
            m_mediator = mediator;
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();

            // The listeners are method-group delegates on m_mediator, so Construct must have run
            // first or this line throws a null reference.
            InitializeButtons();
            m_mediator.Initialize();
        }

        public override void Show()
        {
            base.Show();
            // The refresh runs on every Show, so content reflects current state each time the
            // window opens, not only after Initialize.
            m_mediator.UpdateWindow();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Removal only matches when the delegates point to the same mediator instance and
            // method that InitializeButtons added, so m_mediator must not be replaced in between.
            DisposeButtons();
        }

        private void InitializeButtons()
        {
            m_viewModel.GetRewardButton.onClick.AddListener(m_mediator.OnGetRewardButtonClick);
            m_viewModel.WatchAdButton.onClick.AddListener(m_mediator.OnWatchAdButtonClick);
        }

        private void DisposeButtons()
        {
            m_viewModel.GetRewardButton.onClick.RemoveListener(m_mediator.OnGetRewardButtonClick);
            m_viewModel.WatchAdButton.onClick.RemoveListener(m_mediator.OnWatchAdButtonClick);
        }
    }

    [Serializable]
    public class PreLevelBoostAcquireViewModel : IPreLevelBoostAcquireViewModel
    {
        [Header("Buttons")]
        [SerializeField] private Button m_getRewardButton;
        [SerializeField] private Button m_watchAdButton;
        [SerializeField] private TextMeshProUGUI _crystalPriceButtonText;

        [Header("Content")]
        [SerializeField] private TextMeshProUGUI m_boostersHeaderText;
        [SerializeField] private TextMeshProUGUI m_boostersFooterText;
        [SerializeField] private Image m_firstTicketImage;
        [SerializeField] private Image m_firstBoosterImage;
        [SerializeField] private GameObject m_firstTickObject;
        [SerializeField] private Image m_secondTicketImage;
        [SerializeField] private Image m_secondBoosterImage;
        [SerializeField] private GameObject m_secondTickObject;
        [SerializeField] private Material m_bwMaterial;

        [Header("Difficulty Sprite Textures")]
        [SerializeField] private Image m_okButtonFrameImage;
        [SerializeField] private Image m_adBoostButtonFrameImage;
        [SerializeField] private LevelDifficultyDecorContainer m_decorContainer;

        public Button GetRewardButton { get { return m_getRewardButton; } }
        public Button WatchAdButton { get { return m_watchAdButton; } }
        public TextMeshProUGUI CrystalPriceButtonText { get { return _crystalPriceButtonText; } }
        public TextMeshProUGUI BoostersHeaderText { get { return m_boostersHeaderText; } }
        public TextMeshProUGUI BoostersFooterText { get { return m_boostersFooterText; } }
        public Image FirstTicketImage { get { return m_firstTicketImage; } }
        public Image FirstBoosterImage { get { return m_firstBoosterImage; } }
        public GameObject FirstTickObject { get { return m_firstTickObject; } }
        public Image SecondTicketImage { get { return m_secondTicketImage; } }
        public Image SecondBoosterImage { get { return m_secondBoosterImage; } }
        public GameObject SecondTickObject { get { return m_secondTickObject; } }
        public Material BwMaterial { get { return m_bwMaterial; } }
        /// <summary>
        /// These key strings are returned by code and never serialized, so changing them requires
        /// editing this class, not the scene or prefab.
        /// </summary>
        public string SingleBoosterHeaderKey { get { return "preLevel_first_free_boosterHeader"; } }
        public string SingleBoosterFooterKey { get { return "preLevel_first_free_boosterFooter"; } }
        public string DoubleBoosterHeaderKey { get { return "preLevel_second_free_boosterHeader"; } }
        public string DoubleBoosterFooterKey { get { return "preLevel_second_free_boosterFooter"; } }
        public string BothBoostersCollectedHeaderKey { get { return "preLevel_bothBoostersActive_Header"; } }
        /// <summary>
        /// An auto-property, which Unity does not serialize. Its only value comes from the window's
        /// Construct.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        public Image OkButtonFrameImage { get { return m_okButtonFrameImage; } }
        public Image ADBoostButtonFrameImage { get { return m_adBoostButtonFrameImage; } }
        public LevelDifficultyDecorContainer DecorContainer { get { return m_decorContainer; } }
    }
}
