/*
 * Drives the in-game pause menu. DisplayWindow hides the menu, fills the level number, syncs the
 * music and sound toggles to the current profile, pauses the game and fades the menu in with input
 * blocked until the fade finishes. Button handlers change volume through EventHolder and redraw
 * the toggle, resume, or leave for the map or main menu, asking for confirmation first in the Game
 * scene. Level data comes from EventHolder, and profile and session data from DataBaseHolder.
 */
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models;
using Assets.Scripts.System.Tools;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.UI.Window.IngameMenu.ViewModel;
using I2.Loc;
using UI.Panel.InGamePanel;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.IngameMenu.Mediator
{
    public class IngameMenuMediator : IIngameMenuMediator
    {
        private readonly EventHolder m_eventHolder;
        private readonly DataBaseHolder m_dataBaseHolder;
        private IngameMenuViewModel m_viewModel;

        public IngameMenuMediator(EventHolder eventHolder, DataBaseHolder dataBaseHolder)
        {
            m_eventHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
        }

        public void SetModel(IViewModel viewModel)
        {
            // Cast to the concrete class, not an interface; any other view model type leaves the
            // field null.
            m_viewModel = viewModel as IngameMenuViewModel;
        }

        public void DisplayWindow()
        {
            // Starts transparent so the fade below begins from zero.
            m_viewModel.CanvasGroup.alpha = 0f;
            SetLevelNumberValue();

            // Fires the Pause tutorial trigger only while a tutorial is active;
            // OnContinueButtonClick fires the same trigger without that check.
            if (ApplicationContainer.Instance.TutorialController.IsActive)
            {
                m_eventHolder.TutorialTriggered(TutorialTriggerType.Pause, string.Empty);
            }

            // Any volume above zero counts as on: 1 shows MusicOn and hides MusicOff, while 0 does
            // the reverse.
            if (m_dataBaseHolder.Profiles.CurrentProfile.MusicVolume > 0)
            {
                m_viewModel.MusicOn.gameObject.SetActive(true);
                m_viewModel.MusicOff.gameObject.SetActive(false);
            }
            else
            {
                m_viewModel.MusicOn.gameObject.SetActive(false);
                m_viewModel.MusicOff.gameObject.SetActive(true);
            }

            if (m_dataBaseHolder.Profiles.CurrentProfile.SoundVolume > 0)
            {
                m_viewModel.SoundOn.gameObject.SetActive(true);
                m_viewModel.SoundOff.gameObject.SetActive(false);
            }
            else
            {
                m_viewModel.SoundOn.gameObject.SetActive(false);
                m_viewModel.SoundOff.gameObject.SetActive(true);
            }
            
            // Blocks clicks during the fade; the completion callback below turns input back on.
            m_viewModel.CanvasGroup.interactable = false;
            m_eventHolder.OnSetGamePaused(true, true);
            // The coroutine runs on the window's MonoBehaviour, so it stops if that object is
            // disabled or destroyed before the fade ends.
            m_viewModel.ThisWindow.StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.FadeRealtime(m_viewModel.CanvasGroup, 1, 1f, () =>
            {
                m_viewModel.CanvasGroup.interactable = true;
            }));
        }
        
        // INPUT BUTTONS -------------------------------------------------------------------------
        public void OnContinueButtonClick()
        {
            // Fires the Pause trigger here unconditionally, then closes the menu.
            m_eventHolder.TutorialTriggered(TutorialTriggerType.Pause, string.Empty);
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }

        /// <summary>
        /// Redraws the toggle from the stored volume rather than flipping it, so the icon is right
        /// only once the volume event has updated the profile; then calls
        /// Sounds.OnButtonMouseClick.
        /// </summary>
        private void SwitchMusicButton()
        {
            if (m_dataBaseHolder.Profiles.CurrentProfile.MusicVolume > 0)
            {
                m_viewModel.MusicOn.gameObject.SetActive(true);
                m_viewModel.MusicOff.gameObject.SetActive(false);
            }
            else
            {
                m_viewModel.MusicOn.gameObject.SetActive(false);
                m_viewModel.MusicOff.gameObject.SetActive(true);
            }

            m_viewModel.Sounds.OnButtonMouseClick();
        }

        private void SwitchSoundButton()
        {
            if (m_dataBaseHolder.Profiles.CurrentProfile.SoundVolume > 0)
            {
                m_viewModel.SoundOn.gameObject.SetActive(true);
                m_viewModel.SoundOff.gameObject.SetActive(false);
            }
            else
            {
                m_viewModel.SoundOn.gameObject.SetActive(false);
                m_viewModel.SoundOff.gameObject.SetActive(true);
            }
            
            m_viewModel.Sounds.OnButtonMouseClick();
        }

        /// <summary>
        /// The button shown while music is on sets volume 0, and the one shown while it is off sets
        /// 1; the sound handlers below mirror this.
        /// </summary>
        public void OnMusicEnabledButtonClick()
        {
            m_eventHolder.OnSetMusicVolume(0);

            SwitchMusicButton();
        }

        public void OnMusicDisabledButtonClick()
        {
            m_eventHolder.OnSetMusicVolume(1);

            SwitchMusicButton();
        }

        public void OnSoundEnabledButtonClick()
        {
            m_eventHolder.OnSetSoundVolume(0);

            SwitchSoundButton();
        }

        public void OnSoundDisabledButtonClick()
        {
            m_eventHolder.OnSetSoundVolume(1);

            SwitchSoundButton();
        }
        
        public void OnMapButtonClick()
        {
            // In the Game scene leaving needs confirmation: the warning receives GoToMap and
            // RestoreAlpha as callbacks, and the menu is hidden and made non-interactive
            // meanwhile.
            if (ApplicationContainer.Instance.ApplicationController.CurrentScene == SceneLoaded.Game)
            {
                m_eventHolder.ShowLevelExitWarning(GoToMap, RestoreAlpha);
                
                m_viewModel.CanvasGroup.alpha = 0f;
                m_viewModel.CanvasGroup.interactable = false;
                return;
            }

            // Outside the Game scene the map is entered at once, with no warning.
            GoToMap();
        }

        /// <summary>
        /// Undoes the hiding done in OnMapButtonClick.
        /// </summary>
        private void RestoreAlpha()
        {
            m_viewModel.CanvasGroup.alpha = 1f;
            m_viewModel.CanvasGroup.interactable = true;
        }
        
        private void GoToMap()
        {
            // Only a level in the Game scene is cancelled; the rest of the teardown runs in every
            // scene.
            if (ApplicationContainer.Instance.ApplicationController.CurrentScene == SceneLoaded.Game)
            {
                m_eventHolder.OnLevelCanceled();
            }

            // Analytics reads the level model before any unload event is raised.
            SendAnalytics();
            m_dataBaseHolder.SessionData.LoadFromLevel = true;
            m_eventHolder.OnExitToMap();
            m_eventHolder.OnLoadMap(m_dataBaseHolder.LevelDataController.GetCurrentMapIndex());
            m_eventHolder.OnUnloadLevel();
            m_eventHolder.OnUnloadPuzzle();
            m_eventHolder.OnBotStop();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
            m_eventHolder.OnSwitchInGamePanelState(InGamePanelStateType.MapPanelState);
        }

        public void OnMainMenuClick()
        {
            if (ApplicationContainer.Instance.ApplicationController.CurrentScene == SceneLoaded.Game)
            {
                // GoToMainMenu is passed as the dialog's callback; unlike OnMapButtonClick, the
                // menu stays visible and interactive while the dialog is open.
                ApplicationContainer.Instance.UIController.ShowYesNoDialog(LocalizationManager.GetTranslation("common/level_exit_question"), GoToMainMenu);
                return;
            }

            GoToMainMenu();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }
        
        // INPUT BUTTONS -------------------------------------------------------------------------
        
        private void SetLevelNumberValue()
        {
            LevelDataModel level = m_eventHolder.OnGetLevelDataModel();
            // Shown one-based: a LevelNumber of 0 displays as 1.
            m_viewModel.LevelNumberText.text = $"{level.LevelNumber + 1}";
        }

        /// <summary>
        /// Unloads puzzle, level and map, stops the bot and closes the menu; unlike GoToMap it
        /// raises no cancel, analytics or panel-state event.
        /// </summary>
        private void GoToMainMenu()
        {
            m_eventHolder.OnUnloadPuzzle();
            m_eventHolder.OnShowMainMenu();
            m_eventHolder.OnUnloadLevel();
            m_eventHolder.OnUnloadMap();
            m_eventHolder.OnBotStop();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }
        
        private void SendAnalytics()
        {
            LevelDataModel level = m_eventHolder.OnGetLevelDataModel();
            // Reports an exit with the stored zero-based level number, not the displayed one, and
            // the int cast drops any fraction of the time spent, so 12.9 becomes 12.
            ApplicationContainer.Instance.AnaliticsEventHolder.LevelFinishAdjust(level.LevelNumber, LevelResultType.exit, (int)level.TimeSpentOnLevel);
        }
    }
}
