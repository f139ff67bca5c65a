/*
 * Base MonoBehaviour for one season tile: it holds inspector references to the tile's images,
 * labels, buttons and shader materials. It also offers helpers to toggle the enter button,
 * localize its text, swap image materials and show a tips popup. Initialize must be called to
 * store the owning panel. For a tile whose m_isActiveSeason is false, Initialize also hides the
 * progress and enter controls and shows the coming-soon label. Subclasses extend Initialize and
 * OnEnterCklick to fill in season-specific progress and navigation.
 */
using DG.Tweening;
using TMPro;
using UI.Panel;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.SisonWindow
{
    public class SeasonElement : MonoBehaviour
    {
        /// <summary>
        /// Text keys in the form SetButtonText expects: a suffix appended to the common
        /// localization path.
        /// </summary>
        protected const string LOCKED_TEXT_KEY = "locked_lable";
        protected const string ENTER_TEXT_KEY = "season_btn";
        public const int LEVEL_COUNT_PER_SEASON = 144;
        
        /// <summary>
        /// When false, CheckIfSeasonActive replaces the tile's progress and enter controls with
        /// m_comingSoonLabel during Initialize.
        /// </summary>
        [SerializeField]
        private bool m_isActiveSeason;
        [SerializeField]
        private GameObject m_comingSoonLabel;

        /// <summary>
        /// Level range set in the inspector; SeasonElement_1 uses m_maxLevelNumber to compute the
        /// star maximum and to decide completion.
        /// </summary>
        [SerializeField]
        protected int m_minLevelNumber;
        [SerializeField]
        protected int m_maxLevelNumber;
        [SerializeField]
        protected TextMeshProUGUI m_starsCount;
        [SerializeField]
        protected Image m_progresbarGreen;
        [SerializeField]
        protected Image m_progresbarGold;
        [SerializeField]
        protected Image m_king;
        [SerializeField]
        protected Image m_lableBG;
        [SerializeField]
        protected Image m_labbleBG_Gold;
        [SerializeField]
        protected TextMeshProUGUI m_titleText;
        [SerializeField]
        protected Image m_lock;
        [SerializeField]
        protected Image m_complit;
        [SerializeField]
        protected Image m_completeTickImage;
        [SerializeField]
        protected Sprite m_regularTickSprite;
        [SerializeField]
        protected Sprite m_goldenTickSprite;
        [SerializeField]
        protected Image m_windowFrameImage;
        [SerializeField]
        protected Sprite m_regularWindowFrameSprite;
        [SerializeField]
        protected Sprite m_goldenWindowFrameSprite;
        [SerializeField]
        protected Image m_enterButtonFrameImage;
        [SerializeField]
        protected Sprite m_regularEnterButtonFrameSprite;
        [SerializeField]
        protected Sprite m_goldenEnterButtonFrameSprite;
        [SerializeField]
        protected Button m_enter;
        [SerializeField]
        protected TextMeshProUGUI m_enterButtonText;
        [SerializeField]
        protected Button m_showTips;
        [SerializeField]
        protected GameObject m_fullLabelTextObject;
        [SerializeField]
        protected GameObject m_sidedLabelTextObject;
        [SerializeField]
        protected GameObject m_starsBackground;
        [SerializeField]
        protected GameObject m_levelCounterLabel;
        [SerializeField]
        protected Image m_mainImageBack;
        [SerializeField]
        protected Image m_enterButtonImageBack;

        [Header("Materials")]
        [SerializeField]
        protected Material m_bwShaderMaterial;
        [SerializeField]
        protected Material m_lockedButtonShaderMaterial;

        /// <summary>
        /// Panel that OnEnterCklick asks to close; it stays null until Initialize, and while null
        /// the click closes nothing.
        /// </summary>
        private Panel.IPanel m_parent;

        public BaseWindow ParentWindow { get; set; }

        /// <summary>
        /// Only the enter button's interactability changes; the tips button keeps its own state.
        /// </summary>
        public void SetActiveControls(bool flag)
        {
            m_enter.interactable = flag;
        }

        /// <summary>
        /// Stores the parent before checking the active flag; overrides should call this first,
        /// since anything they show afterwards overrides what CheckIfSeasonActive hid.
        /// </summary>
        public virtual void Initialize(Panel.IPanel parent)
        {
            m_parent = parent;
            CheckIfSeasonActive();
        }

        public virtual void OnEnterCklick()
        {
            if (m_parent != null)
            {
                System.Application.ApplicationContainer.Instance.EventHolder.OnClosePanel(m_parent);
            }
        }

        public void ShowTips()
        {
            // Header and message come from fixed localization terms, and the tile's world position
            // is passed along with them.
            System.Application.ApplicationContainer.Instance.UIController.ShowTips(I2.Loc.LocalizationManager.GetTranslation("common/season_tips_header"), I2.Loc.LocalizationManager.GetTranslation("common/season_tips_message"), transform.position);
        }

        public void SetButtonText(string textKey)
        {
            // Plain concatenation with no separator, so textKey must supply everything that
            // follows the common path.
            var localizationPath = System.Application.ApplicationContainer.Instance.GlobalConst.COMMON_LOCALIZATION_PATH + textKey;
            m_enterButtonText.text = I2.Loc.LocalizationManager.GetTranslation(localizationPath);
        }

        public void SetBackgroundImageColor(bool isOpened)
        {
            // Null clears the material override so the Image uses Unity's default UI material; a
            // closed season gets m_bwShaderMaterial instead.
            m_mainImageBack.material = isOpened ? null : m_bwShaderMaterial;
        }

        public void SetEnterButtonImageColor(bool isOpened)
        {
            // Same pattern for the enter button background, using m_lockedButtonShaderMaterial
            // when closed.
            m_enterButtonImageBack.material = isOpened ? null : m_lockedButtonShaderMaterial;
        }

        private void CheckIfSeasonActive()
        {
            // Active seasons keep the inspector layout unchanged.
            if (m_isActiveSeason)
            {
                return;
            }

            m_enter.gameObject.SetActive(false);
            // The tips button stays visible but stops responding, while the enter button is hidden
            // outright.
            m_showTips.interactable = false;
            m_progresbarGold.gameObject.SetActive(false);
            m_progresbarGreen.gameObject.SetActive(false);
            m_complit.gameObject.SetActive(false);
            m_starsBackground.SetActive(false);
            m_levelCounterLabel.SetActive(false);
            m_comingSoonLabel.SetActive(true);
        }
    }
}
