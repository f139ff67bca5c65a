/*
 * Holds the Inspector references for the pre-level booster block, together with the values the
 * element and controller read at runtime. Most computed properties query the application singleton
 * on every access, so they always reflect the current config, progress and saved state rather than
 * a snapshot.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.RunTimeData;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow
{
    [Serializable]
    public class LevelPreviewBoostersViewModel
    {

        [SerializeField] private RectTransform m_playButtonRect;
        [SerializeField] private GameObject m_elementParentObject;
        [SerializeField] private Button m_preLevelBoosterButton;
        [SerializeField] private GameObject m_singleBoosterPanel;
        [SerializeField] private GameObject m_doubleBoosterPanel;
        [SerializeField] private GameObject m_tickLabelPlate;
        [SerializeField] private TextMeshProUGUI _crystalPriceText;
        [SerializeField] private GameObject _crystalIcon;
        /// <summary>
        /// These defaults are the play button anchors used without and with the booster block;
        /// values set in the Inspector override them.
        /// </summary>
        [SerializeField] private Vector2 m_regularPlayButtonPosition = new Vector2(0f, -15f);
        [SerializeField] private Vector2 m_withAdsPlayButtonPosition = new Vector2(-104f, -15f);
        /// <summary>
        /// These settable values are filled in by LevelPreviewBoosterElement.Initialize before the
        /// controller exists.
        /// </summary>
        public BaseWindow WindowParent { get; set; }
        public int CurrentLevel { get; set; }
        public Action NoEnergyAction { get; set; }
        /// <summary>
        /// Starts true and is overwritten on every controller Update.
        /// </summary>
        public bool CanWatchAdForBoosters { get; set; } = true;
        public bool IsABTestActive => Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsEnableADSBoost;
        public int HintRewardCount => Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.HintBoostRewardCount;
        public int LineHintRewardCount => Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.LineHintBoostRewardCount;
        /// <summary>
        /// Inclusive comparison: with ADSBoostStartLevel 5, completing 5 levels already passes.
        /// </summary>
        public bool IsLevelEntryPassed => Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController
            .GetLevelCountComplete() >= Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.ADSBoostStartLevel;
        /// <summary>
        /// The tutorial counts as passed once the free-boost tutorial key exists in the saved game
        /// state.
        /// </summary>
        public bool IsTutorialPassed => Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState
            .HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_FREE_BOOST_ADS);
        /// <summary>
        /// A single shared runtime object: the element writes the level data into it, and the
        /// controller reads and resets the booster count and offer flag.
        /// </summary>
        public PreLevelRunTimeData RuntimePreLevelRunTimeData => Singleton<ApplicationContainer>.Instance.RunTimeDataHub.PreLevelRunTimeData;
        public Vector2 RegularPlayButtonPosition => m_regularPlayButtonPosition;
        public Vector2 WithAdsPlayButtonPosition => m_withAdsPlayButtonPosition;
        public RectTransform PlayButtonRect => m_playButtonRect;
        public GameObject ElementParentObject => m_elementParentObject;
        public Button PreLevelBoosterButton => m_preLevelBoosterButton;
        public GameObject SingleBoosterPanel => m_singleBoosterPanel;
        public GameObject DoubleBoosterPanel => m_doubleBoosterPanel;
        public GameObject TickLabelPlate => m_tickLabelPlate;
        public TextMeshProUGUI CrystalPriceText => _crystalPriceText;
        public GameObject CrystalIcon => _crystalIcon;
    }
}
