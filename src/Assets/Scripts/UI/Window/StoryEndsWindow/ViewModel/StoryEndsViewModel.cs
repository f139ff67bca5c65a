/*
 * Serializable holder for the story-end window's inspector references, exposed as read-only
 * properties; only ThisWindow is assigned in code, by StoryEndsWindow.Construct.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.StoryEndsWindow.ViewModel
{
    [global::System.Serializable]
    public class StoryEndsViewModel : IStoryEndsViewModel, IViewModel
    {
        public BaseWindow ThisWindow { get; set; }

        [SerializeField]
        private Image m_seasonEndImage;
        /// <summary>
        /// Indexed by the finished season (current season minus one), so the list order must follow
        /// season order.
        /// </summary>
        [SerializeField]
        private List<Sprite> m_seasonEndSprites;
        [SerializeField]
        private TextMeshProUGUI m_storyEndText;
        [SerializeField]
        private Button m_okButton;
        [SerializeField]
        private Button m_closeButton;

        public Image SeasonEndImage => m_seasonEndImage;
        public List<Sprite> SeasonEndSprites => m_seasonEndSprites;
        public TextMeshProUGUI StoryEndText => m_storyEndText;
        public Button OkButton => m_okButton;
        public Button CloseButton => m_closeButton;
    }
}
