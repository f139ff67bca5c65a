/*
 * Serializable so Unity fills the widget references from the inspector; the properties expose them
 * read-only. ThisWindow is set at runtime by the window's Construct. Sprites is indexed by the
 * runtime CaseIndex.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Scripts.UI.Window.LocationCompleteWindow.ViewModel
{
    [Serializable]
    public class LocationCompleteViewModel : ILocationCompleteViewModel
    {
        [SerializeField] private Image m_image;
        [SerializeField] private List<Sprite> m_sprites;
        [SerializeField] private TextMeshProUGUI m_windowMessageText;
        [SerializeField] private TextMeshProUGUI m_starCountText;
        [SerializeField] private Button m_closeWindowButton;
        
        public BaseWindow ThisWindow { get; set; }
        public Image Image => m_image;
        public List<Sprite> Sprites => m_sprites;
        public TextMeshProUGUI WindowMessageText => m_windowMessageText;
        public TextMeshProUGUI StarCountText => m_starCountText;
        public Button CloseWindowButton => m_closeWindowButton;
    }
}
