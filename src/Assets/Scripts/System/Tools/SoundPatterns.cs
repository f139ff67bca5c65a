/*
 * Plays fixed user-interface sound effects through the shared AudioController, one public method
 * per effect. Every sound name is read from ApplicationContainer.Instance.GlobalConst each time a
 * method runs, through the read-only properties below, so a changed constant is used on the next
 * call. The hover overloads and PlayStarOver take the UI control so they can skip playback for a
 * toggle that is already on or a button that is not interactable.
 */
using Assets.Scripts.System.Application;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.System.Tools
{
    /// <summary>
    /// Serializable pairing of a BoxType value with a list of sprites, so both can be edited
    /// together in the Inspector.
    /// </summary>
    [global::System.Serializable]
    internal class SortingListElement
    {
        [SerializeField]
        public BoxType Type;
        [SerializeField]
        public List<Sprite> Sprites;

    }

    public class SoundPatterns : MonoBehaviour
    {
        /// <summary>
        /// Each of these properties is re-evaluated on every access, so
        /// ApplicationContainer.Instance must exist whenever a Play method is called.
        /// </summary>
        private string m_buttonEnterSound => ApplicationContainer.Instance.GlobalConst.BUTTON_ENTER;

        private string m_buttonClickSound => ApplicationContainer.Instance.GlobalConst.BUTTON_CLICK;

        private string m_buttonCheckSound => ApplicationContainer.Instance.GlobalConst.BUTTON_CHECK;

        private string m_coreLoopSound => ApplicationContainer.Instance.GlobalConst.CORELOOP_SOUND;

        private string m_mainMenuClickSound => ApplicationContainer.Instance.GlobalConst.MAIN_MENU_CLICK;

        private string m_exitToMainMenuClickSound => ApplicationContainer.Instance.GlobalConst.EXIT_TO_MAIN_MENU_CLICK;

        private string m_checkBoxClickSound => ApplicationContainer.Instance.GlobalConst.CHECKBOX_CLICK;

        private string m_openNoteSound => ApplicationContainer.Instance.GlobalConst.OPEN_NOTE_SOUND;

        private string m_ingameMenuPressSound => ApplicationContainer.Instance.GlobalConst.INGAME_MENU_PRESS;

        private string m_mirrorBuySound => ApplicationContainer.Instance.GlobalConst.MIRROR_BUY_SOUND;

        private string m_starPointSound => ApplicationContainer.Instance.GlobalConst.STAR_POINT_SOUND;

        private string m_starClickSound => ApplicationContainer.Instance.GlobalConst.STAR_CLICK;


        /// <summary>
        /// Plays the hover sound only for a toggle that is not already on; a null toggle plays
        /// nothing.
        /// </summary>
        public void OnButtonMouseEnter(Toggle toggle)
        {
            if (toggle != null && !toggle.isOn)
            {
                OnButtonMouseEnter();
            }
        }

        /// <summary>
        /// Plays the hover sound only when the button exists and is interactable, so hovering a
        /// disabled button stays silent.
        /// </summary>
        public void OnButtonMouseEnter(Button btn)
        {
            if (btn != null && btn.interactable)
            {
                OnButtonMouseEnter();
            }
        }

        /// <summary>
        /// Unconditional hover sound, shared by both guarded overloads above.
        /// </summary>
        public void OnButtonMouseEnter()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(m_buttonEnterSound);
        }

        public void OnButtonMouseClick()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(m_buttonClickSound);
        }

        public void OnCoreLoopButtonPressed()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(m_coreLoopSound);
        }

        public void PlayBtnCheck()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(m_buttonCheckSound);
        }

        public void PlayMenuButtonClick()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(m_mainMenuClickSound);
        }

        public void PlayExitToMenuClick()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(m_exitToMainMenuClickSound);
        }

        public void PlayCheckBoxClick()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(m_checkBoxClickSound);
        }

        public void PlayOpenNote()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(m_openNoteSound);
        }

        public void PlayIngameMenuPress()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(m_ingameMenuPressSound);
        }

        public void PlayMirrorBuy()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(m_mirrorBuySound);
        }

        /// <summary>
        /// Uses the same interactable guard as the button hover overload, but plays the star point
        /// sound instead of the generic hover sound.
        /// </summary>
        public void PlayStarOver(Button btn)
        {
            if (btn != null && btn.interactable)
            {
                ApplicationContainer.Instance.AudioController.PlaySound(m_starPointSound);
            }
        }

        public void PlayStarClick()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(m_starClickSound);
        }
    }
}
