/*
 * Switches between two mode buttons. Initialize hides both, each back-click handler shows one and
 * hides the other, and a hover handler plays a named sound through the application's audio
 * controller.
 */
using Assets.Scripts.System.Application;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.GameModeSelect
{
    class GameModeSelect : ObjectWindow
    {
        [SerializeField] private Button m_HO_Mode;
        [SerializeField] private Button m_M3_Mode;
        private byte m_isGameMode;
        public override void Initialize()
        {
            base.Initialize();
            InitObject();
        }

        /// <summary>
        /// After either back-click handler runs, exactly one of the two buttons is visible.
        /// </summary>
        public void OnHOBackClick()
        {
            m_HO_Mode.gameObject.SetActive(true);
            m_M3_Mode.gameObject.SetActive(false);
        }

        public void OnM3BackClick()
        {
            m_M3_Mode.gameObject.SetActive(true);
            m_HO_Mode.gameObject.SetActive(false);
        }

        private void InitObject()
        {
            m_HO_Mode.gameObject.SetActive(false);
            m_M3_Mode.gameObject.SetActive(false);
        }

        public void OnMouseButtonEnter()
        {
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("btn_enter_sound");
        }

    }
}
