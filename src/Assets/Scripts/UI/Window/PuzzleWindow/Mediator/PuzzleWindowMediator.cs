/*
 * Runs the window shown when the player receives puzzle pieces, covering its reward text, a
 * tap-to-continue fade, a scale-in effect and a tutorial step. SetUpWindow fills the reward count,
 * prepares the fade, shows tutorial step 17 if its game-state key is missing, and only then writes
 * that key, so the tutorial appears once only. OnOkButtonClick finishes a tutorial when every
 * puzzle piece is collected, advances the tutorial flow and closes the window. The game-state key
 * is TUTORIAL_STEP_NUMBER followed by the text "17", and SetUpWindow and ShowTutorial both check
 * it.
 */
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.PuzzleWindow.RuntimeData;
using Assets.Scripts.UI.Window.PuzzleWindow.ViewModel;
using Assets.Scripts.UI.Window.ShopWindow;
using DG.Tweening;
using I2.Loc;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.UI.Window.PuzzleWindow.Mediator
{
    public class PuzzleWindowMediator : IPuzzleWindowMediator
    {
        #region Constants

        private const int FIRST_SEASON_INDEX = 1;
        private const int SECOND_SEASON_INDEX = 2;
        private const int THIRD_SEASON_INDEX = 3;
        private const float TTC_TEXT_FADE_DELAY = 1f;
        private const float TTC_TEXT_FADE_DURATION = 1f;
        private const float TTC_TEXT_END_COLOR_VALUE = 1f;
        private const float WINDOW_REGULAR_RECT_HEIGHT_POS = 48f;
        private const float WINDOW_TUTORIAL_RECT_HEIGHT_POS = -42f;

        #endregion

        #region Dependencies

        private readonly EventHolder m_eventHolder;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly GlobalConst m_globalConst;
        private readonly PuzzleWindowRuntimeData m_runtimeData;

        #endregion

        #region Variables

        private IPuzzleWindowViewModel m_viewModel;
        /// <summary>
        /// Built once per setup in InitializeFadeSequence and started in PlayTextFadeAnimation.
        /// </summary>
        private Sequence m_textFadeSequence;
        
        private Vector2 m_currentWindowRectPos = Vector2.zero;
        #endregion

        #region Constructor

        public PuzzleWindowMediator(EventHolder eventHolder, DataBaseHolder dataBaseHolder, GlobalConst globalConst, PuzzleWindowRuntimeData runtimeData)
        {
            m_eventHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
            m_runtimeData = runtimeData;
        }

        #endregion

        #region Interface Implementations

        public void SetModel(IViewModel viewModel) 
            => m_viewModel = viewModel as IPuzzleWindowViewModel;

        #endregion

        #region Public Methods

        public void SetUpWindow()
        {
            // Fires the in-game panel move event with false before anything else in the window is
            // set up.
            m_eventHolder.OnIngamePanelElementsMoveEvent(false);
            SetData();

            InitializeFadeSequence();
            // ShowTutorial has to run before the key is written below; doing it in the other order
            // would make its check find the key and skip the tutorial every time.
            ShowTutorial();

            if (!m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_STEP_NUMBER + 17.ToString()))
            {
                m_dataBaseHolder.GameState.SetState(m_globalConst.TUTORIAL_STEP_NUMBER + 17.ToString(), 1);
            }

            PlayTextFadeAnimation();

            if (m_viewModel.TapToContinueAnimator != null)
            {
                m_viewModel.TapToContinueAnimator.PlayScalePulseAnimation();
            }
            // Starting at a hundredth of full size and tweening to one over 0.5 seconds makes the
            // window grow into view.
            m_viewModel.ThisWindow.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            m_viewModel.ThisWindow.transform.DOScale(Vector3.one, 0.5f).SetRecyclable(true);
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("puzzle/puzzle_get");
        }

        private void SetData()
        {
            // Only the reward puzzle count is shown, as plain digits, for example 3 becomes "3".
            m_viewModel.CongratulationText.text = m_runtimeData.RewardPuzzleCount.ToString();            
        }

        public void OnOkButtonClick()
        {
            // Equality holds only on the collect that brings the total to exactly
            // TOTAL_PUZZLE_PIECES, so the tutorial steps below run once the set is complete.
            if (m_dataBaseHolder.Profiles.GetPuzzlesCollectedCount() == m_globalConst.TOTAL_PUZZLE_PIECES)
            {
                Singleton<ApplicationContainer>.Instance.TutorialController.SetAsComplete(m_globalConst.TUTORIAL_KEY_GOTOSTBSCENE);
                m_eventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConst.TUTORIAL_KEY_SBALLTASKCOMPLETE);
            }
            // The tutorial hand-off runs before the close event, while the tutorial controller
            // still reports the step this window belongs to.
            OnWindowClosedAction();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true);
        }

        private void ShowTutorial()
        {
            if (!m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_STEP_NUMBER + 17.ToString()))
            {
                // The whole window is the tutorial's target, and the highlight below is applied to
                // its transform.
                var objects = new GameObject[] { m_viewModel.ThisWindow.gameObject };
                var t = new DataTools.TutorialData
                {
                    objects = objects,                    
                    Indexes = null,
                    Text = LocalizationManager.GetTranslation($"Tutorial/Tutorial_step_{17}"),
                    Z = 200,
                    Step = 17,                    
                    IsArrow = true
                };

                m_eventHolder.OnShowTutorial(t);
                // Moves the window to z -760, placing it in depth for the tutorial overlay that
                // has Z 200.
                m_viewModel.ThisWindow.transform.localPosition = new Vector3(0, 0, -760f);
                m_eventHolder.TutorialHighliteObjectsUI(new List<Transform> { m_viewModel.ThisWindow.transform });
            }
        }
        public void OnWindowClosedAction()
        {
            // Only acts while the tutorial named DEPRECATED_TUTORIAL is at step index 17; it then
            // closes that step and starts the SB tutorial.
            if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName == m_globalConst.DEPRECATED_TUTORIAL &&
                Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialStepIndex == 17)
            {
                m_eventHolder.OnCloseStepTutorial();
                m_eventHolder.OnShowSBTutorial();
            }
        }

        #endregion

        #region Private Methods
        private void InitializeFadeSequence()
        {
            m_textFadeSequence = DOTween.Sequence();
            m_textFadeSequence.AppendInterval(TTC_TEXT_FADE_DELAY);
            // After a one-second wait, the text's alpha fades to 1, which is fully opaque, over
            // one second.
            m_textFadeSequence.Append(m_viewModel.TapToContinueText.DOFade(TTC_TEXT_FADE_DURATION, TTC_TEXT_FADE_DURATION));
        }

        private void PlayTextFadeAnimation()
        {
            // Keeps the text's RGB and sets alpha to 0, so each play starts from fully transparent
            // and fades in.
            m_viewModel.TapToContinueText.color = new Color(m_viewModel.TapToContinueText.color.r, m_viewModel.TapToContinueText.color.g, m_viewModel.TapToContinueText.color.b, 0);
            m_textFadeSequence.Play();
        }


        private void InitializeWindowPosition()
        {
            if (m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_STEP_NUMBER + 17.ToString()))
            {
                m_currentWindowRectPos = new Vector2(0f, WINDOW_REGULAR_RECT_HEIGHT_POS);
            }
            else
            {
                m_currentWindowRectPos = new Vector2(0f, WINDOW_TUTORIAL_RECT_HEIGHT_POS);
            }
            m_viewModel.PuzzleWindowRect.anchoredPosition = m_currentWindowRectPos;
        }
        #endregion
    }
}
