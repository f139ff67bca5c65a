/*
 * Holds the UI references for a player-versus-bot level: both portraits, both score images, a lamp
 * image with one sprite per side, a pairs-count text, the score panel, and a colour for each side.
 * Most of these have public setters, so code can swap a reference at runtime; the two lamp sprites
 * are read-only. The class only stores these values and applies none of them to the UI.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Panel.InGamePanel.Models.LevelModels
{
    [Serializable]
    public class BotModeViewModel
    {
        [Header("Image Components")] 
        [SerializeField] 
        private Image m_playerPortrait;
        [SerializeField] 
        private Image m_botPortrait;
        [SerializeField] 
        private Image m_playerScore;
        [SerializeField] 
        private Image m_botScore;
        [SerializeField] 
        private Image m_lampImage;
        /// <summary>
        /// Two alternative sprites for m_lampImage. This class never assigns either one to the
        /// image, so which sprite shows is set wherever LampImage.sprite is written.
        /// </summary>
        [SerializeField] 
        private Sprite m_playerLamp;
        [SerializeField] 
        private Sprite m_botLamp;

        /// <summary>
        /// Uses the legacy UnityEngine.UI.Text component, not a TextMeshPro text.
        /// </summary>
        [Header("Text Components")] 
        [SerializeField] 
        private Text m_vsModePairsCount;

        [Header("Object Components")] 
        [SerializeField] 
        private RectTransform m_playerBotScorePanel;

        /// <summary>
        /// The blue and red initializers are only defaults until the fields are saved; after that
        /// the inspector colours apply, and the setters can still change them at runtime. Color is
        /// a struct, so PlayerColor and BotColor return copies, and editing a copy leaves the
        /// stored colour unchanged.
        /// </summary>
        [Header("Service Components")] 
        [SerializeField] 
        private Color m_playerColor = Color.blue;
        [SerializeField] 
        private Color m_botColor = Color.red;

        #region PropertisLinks
        public Image PlayerPortrait
        {
            get => m_playerPortrait;
            set => m_playerPortrait = value;
        }

        public Image BotPortrait
        {
            get => m_botPortrait;
            set => m_botPortrait = value;
        }

        public Image PlayerScore
        {
            get => m_playerScore;
            set => m_playerScore = value;
        }

        public Image BotScore
        {
            get => m_botScore;
            set => m_botScore = value;
        }

        public Image LampImage
        {
            get => m_lampImage;
            set => m_lampImage = value;
        }

        public Sprite PlayerLamp => m_playerLamp;

        public Sprite BotLamp => m_botLamp;

        public Text VSModePairsCount
        {
            get => m_vsModePairsCount;
            set => m_vsModePairsCount = value;
        }

        public RectTransform PlayerBotScorePanel
        {
            get => m_playerBotScorePanel;
            set => m_playerBotScorePanel = value;
        }

        public Color PlayerColor
        {
            get => m_playerColor;
            set => m_playerColor = value;
        }

        public Color BotColor
        {
            get => m_botColor;
            set => m_botColor = value;
        }

        #endregion
    }
}
