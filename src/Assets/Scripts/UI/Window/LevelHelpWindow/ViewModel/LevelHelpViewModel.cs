/*
 * Serializable view model for the level help window. Unity fills the Inspector-assigned text
 * fields, image lists, sprites, continue button and difficulty decor from the scene. Read-only
 * properties expose these to other classes. The properties after ButtonFrameImage return fixed
 * localization key fragments, except HelpLocatizationPath, which is read from application-wide
 * constants. LevelHelpWindow.Construct sets ThisWindow before the view model is passed to the
 * mediator.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.LevelDecorDifficulty;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LevelHelpWindow.ViewModel
{
    [global::System.Serializable]
    public class LevelHelpViewModel : ILevelHelpViewModel, IViewModel
    {
        [SerializeField]
        private TextMeshProUGUI m_header;
        [SerializeField]
        private TextMeshProUGUI m_message;
        [SerializeField]
        private List<Image> m_mainModesImages;
        [SerializeField]
        private List<Image> m_subMods;
        [SerializeField]
        private List<Sprite> m_listImage;
        [SerializeField]
        private Button m_continueButton;
        
        [Header("Difficulty Settings")]
        [SerializeField] private LevelDifficultyDecorContainer m_decorContainer;
        [SerializeField]
        private Image m_windowFrameImage;
        [SerializeField] 
        private Image m_windowHeaderImage;
        [SerializeField] 
        private Image m_buttonFrameImage;

        /// <summary>
        /// Not serialized. LevelHelpWindow.Construct assigns the owning window, so it stays null
        /// until injection has run.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        public TextMeshProUGUI Header => m_header;
        public TextMeshProUGUI Message => m_message;
        public List<Image> MainModesImages => m_mainModesImages;
        public List<Image> SubMods => m_subMods;
        public List<Sprite> ListImage => m_listImage;
        public Button ContinueButton => m_continueButton;
        /// <summary>
        /// Serialized under the "Difficulty Settings" Inspector header together with the three
        /// frame images below it.
        /// </summary>
        public LevelDifficultyDecorContainer DecorContainer => m_decorContainer;

        public Image WindowFrameImage => m_windowFrameImage;

        public Image WindowHeaderImage => m_windowHeaderImage;

        public Image ButtonFrameImage => m_buttonFrameImage;
        /// <summary>
        /// Read through the ApplicationContainer singleton on every access rather than cached, so
        /// the singleton must exist whenever this is read.
        /// </summary>
        public string HelpLocatizationPath => Singleton<ApplicationContainer>.Instance.GlobalConst.HELP_LOCALIZATION_PATH;
        /// <summary>
        /// The key fragments below are literals in code, not serialized. Changing them in the
        /// Inspector has no effect, and each must match its entry in the localization data.
        /// </summary>
        public string HeaderLocalizationPath => "help_header_";
        public string HelpCardspotPath => "help_cardspot";
        public string HelpCardspotSkipPath => "modifier_cardspot_skip";
        public string HelpModelPath => "help_";
        public string HelpVSBotPath => "modifier_versusbot";
        public string HelpBombsPath => "modifier_bombs";
        public string HelpLeavesPath => "modifier_leaves";
        public string HelpWordsPath => "modifier_words";
        public string HelpSiluetPath => "modifier_silhouette";
        public string HelpStayPath => "modifier_stay";
        public string HelpMovingPath => "modifier_moving";
        public string HelpBWPath => "modifier_BW";
        public string HelpColorPath => "modifier_color";
        public string HelpHeapPath => "modifier_heap";
        public string HelpDoubleForHeapPath => "modifier_doubleForHeap";
        public string HelpFogPath => "modifier_fog";        
        public string HelpSortingPath => "modifier_sorting";      
        public string HelpHalvesPath => "modifier_halves";
        
        // Level Modes
        public string HelpHalves => "halves";
        public string HelpBigSmall => "bigsmall";
        public string HelpTripples => "tripples";
        public string HelpTransformation => "transformation";
        
        /// <summary>
        /// Ends with an underscore, and TipHeader and TipsText begin with one, so these read as
        /// parts of a key that are joined with another value.
        /// </summary>
        public string LevelModePrefix => "levelmode_";

        public string TipHeader => "_tipHeader";
        public string TipsText => "_tips";
    }
}
