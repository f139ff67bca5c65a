/*
 * Groups the inspector-assigned widgets of the bot battle preview window behind read-only
 * properties, so other code can read them but cannot replace them. Because the class is marked
 * Serializable, it is stored inside the window component and filled in the Unity inspector.
 */
namespace Assets.Scripts.UI.Window.BotBattlePreviewWindow.ViewModel
{
    using global::System;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    [Serializable]
    public class BotBattlePreviewViewModel : IBotBattlePreviewViewModel, IViewModel
    {
        // Fields
        [SerializeField]
        private TextMeshProUGUI m_textLabel;
        [SerializeField]
        private Image m_botImage;
        [SerializeField]
        private TextMeshProUGUI m_botName;
        [SerializeField]
        private Image m_playerImage;
        [SerializeField]
        private TextMeshProUGUI m_playerName;
        [SerializeField]
        private GameObject m_tapLabelObject;
        [SerializeField]
        private GameObject m_vsBotContentHolder;
        [SerializeField]
        private Button m_closeButton;

        // Properties
        public BaseWindow ThisWindow { get; set; }

        public TextMeshProUGUI TextLabel =>
            this.m_textLabel;

        public Image BotImage =>
            this.m_botImage;

        public TextMeshProUGUI BotName =>
            this.m_botName;

        public Image PlayerImage =>
            this.m_playerImage;

        public TextMeshProUGUI PlayerName =>
            this.m_playerName;

        public GameObject TapLabelObject =>
            this.m_tapLabelObject;

        public GameObject VSBotContentHolder =>
            this.m_vsBotContentHolder;

        public Button CloseButton =>
            this.m_closeButton;
    }
}
