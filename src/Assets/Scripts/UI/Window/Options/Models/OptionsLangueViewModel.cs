/*
 * Holds the inspector-assigned references for the language window: per-language tick objects and
 * buttons, confirm and cancel buttons, and a window reference the owning window sets on itself.
 */
using DG.Tweening;
using DG.Tweening.Plugins.Core.PathCore;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.Options.Models
{
    [global::System.Serializable]
    public class OptionsLangueViewModel : IOptionsLangueViewModel
    {
        /// <summary>
        /// Parallel to the button list by index; at least ten entries are required, since indices 0
        /// to 9 are read.
        /// </summary>
        [SerializeField] private List<GameObject> m_ticksList;
        [SerializeField] private List<Button> m_buttonsLangue;
        [SerializeField] private Button m_confirmButton;
        [SerializeField] private Button m_cancleButton;

        public BaseWindow ThisWindow { get; set; }

        public List<GameObject> TicksList => m_ticksList;

        public List<Button> ButtonsLangue => m_buttonsLangue;

        public Button ConfirmButton => m_confirmButton;

        public Button CancleButton => m_cancleButton;
    }
}
