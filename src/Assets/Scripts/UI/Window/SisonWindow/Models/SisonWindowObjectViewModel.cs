/*
 * Holds the season window's inspector-assigned references (season cards, close button, scroll rect
 * and scroll snap) behind read-only properties, plus a ThisWindow reference set at run time.
 */
using System.Collections.Generic;
using DanielLochner.Assets.SimpleScrollSnap;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.SisonWindow.Models
{
    [global::System.Serializable]
    public class SisonWindowObjectViewModel : ISisonWindowObjectViewModel
    {
        /// <summary>
        /// Not a serialized field; SisonWindowObject.Construct sets it before it passes this model
        /// to its mediator.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }

        [SerializeField] private List<SeasonElement> m_sisons;
        [SerializeField] private Button m_closeBtn;
        [SerializeField] private ScrollRect m_scrol;
        [SerializeField] private SimpleScrollSnap m_scrollSnap;
        
        public List<SeasonElement> Sisons => m_sisons;
        public Button CloseBtn => m_closeBtn;
        public ScrollRect Scrol => m_scrol;
        public SimpleScrollSnap ScrollSnap => m_scrollSnap;
    }
}
