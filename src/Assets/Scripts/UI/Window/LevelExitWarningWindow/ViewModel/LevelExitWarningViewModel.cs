/*
 * Serializable set of inspector-assigned UI references for the level exit warning window, exposed
 * as read-only properties through ILevelExitWarningViewModel. The window sets ThisWindow and then
 * passes the whole model to its mediator, which works through these properties.
 */
using System.Collections.Generic;
using Assets.Scripts.System.DataBase.Models.LevelDecorDifficulty;
using Assets.Scripts.UI.Window.EventBubble;
using TMPro;
using UI.Window.LevelExitWarningWindow;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LevelExitWarningWindow.ViewModel
{
    /// <summary>
    /// The global qualifier is needed because the enclosing Assets.Scripts namespace has its own
    /// System namespace, and name lookup would find that one before the root System namespace.
    /// </summary>
    [global::System.Serializable]
    public class LevelExitWarningViewModel : ILevelExitWarningViewModel
    {
        [SerializeField] private TextMeshProUGUI m_currentProgressText;
        [SerializeField] private TextMeshProUGUI m_overallProgressText;
        [SerializeField] private Image m_levelTypeImage;
        [SerializeField] private List<Sprite> m_sprites;
        [SerializeField] private TextMeshProUGUI m_quitBodyText;
        [SerializeField] private Button m_continueButton;
        [SerializeField] private Button m_closeButton;

        [Header("Difficulty Sprite Textures")]
        [SerializeField] private Image m_windowFrameImage;
        
        [SerializeField] private LevelDifficultyDecorContainer m_decorContainer;

        [Header("Event bubble")] 
        [SerializeField] private GameObject m_eventBubbleHolder;
        
        [SerializeField] private Image m_eventBubbleImage;
        
        [SerializeField] private Image m_eventBubbleImageSecond;
        
        [SerializeField] private Image m_eventBubbleImageThird;
        
        [SerializeField] private LevelExitBubbleSpriteSelector m_levelExitBubbleSpriteSelector;

        /// <summary>
        /// Assigned in LevelExitWarningWindow.Construct before the model reaches the mediator, so
        /// the mediator can refer to the window through the model.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }

        public TextMeshProUGUI CurrentProgressText =>
            m_currentProgressText; // progress i.e pictures got for the level

        public TextMeshProUGUI OverallProgressText =>
            m_overallProgressText; // total amount possible to get for the level

        public Image LevelTypeImage => m_levelTypeImage; // base level image
        public List<Sprite> Sprites => m_sprites; // level type images
        public TextMeshProUGUI QuitBodyText => m_quitBodyText;
        public Button ContinueButton => m_continueButton;
        public Button CloseButton => m_closeButton;

        public Image WindowFrameImage => m_windowFrameImage;

        public LevelDifficultyDecorContainer DecorContainer => m_decorContainer;
       
        public EventBubbleElement EventBubbleElement { get; }
        
        public GameObject EventBubbleHolder => m_eventBubbleHolder;
        
        public Image EventBubbleImage => m_eventBubbleImage;
        
        public Image EventBubbleImageSecond => m_eventBubbleImageSecond;
        
        public Image EventBubbleImageThird => m_eventBubbleImageThird;

        public LevelExitBubbleSpriteSelector LevelExitBubbleSpriteSelector => m_levelExitBubbleSpriteSelector;

    }
}
