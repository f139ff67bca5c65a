/*
 * Season-four card in the season window: Initialize tallies stars and first-place results from the
 * completed levels, then sets the lock, labels, crown and progress bar and rebinds the enter
 * button. SetCurrentSeason must run before SetState, which reads all four counters it fills.
 * Entering switches the session to season four and reloads the map, unless that season is already
 * current, in which case it only closes the parent window.
 */
using Assets.Scripts.Core.Level.TutorialCore;

namespace Scripts.UISystem.Window.SisonWindow
{

    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;
    using Assets.Scripts.System.Application;
    using Assets.Scripts.UI.Panel;
    using Assets.Scripts.UI.Window.SisonWindow;

    public class SeasonElement_4 : SeasonElement
    {
        /// <summary>
        /// The completed-level count is clamped to this, so at most indexes 289 to 432 are read.
        /// </summary>
        private const int MAX_LEVELS_IN_SEASON_4 = 433;
        /// <summary>
        /// First level-data index the tally reads; with 300 levels completed, indexes 289 to 299
        /// (11 levels) are read.
        /// </summary>
        private const int FIRST_LEVEL_INDEX_SEASON_4 = 289;

        private int m_maxstarcount;
        private int m_levelCountComplit;
        private int m_starCount;
        private int m_firstPlaceCrowns;

        public override void Initialize(IPanel parent)
        {
            base.Initialize(parent);

            SetCurrentSeason();
            SetState();

            InitializeButton();

        }

        private void InitializeButton()
        {
            // Clearing first keeps repeated Initialize calls from stacking handlers, and it also
            // drops any other listener on the button.
            m_enter.onClick.RemoveAllListeners();
            m_enter.onClick.AddListener(OnEnterCklick);
        }

        private void SetCurrentSeason()
        {
           

            m_levelCountComplit = Mathf.Min(ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete(), MAX_LEVELS_IN_SEASON_4);
            // The maximum is counted over the card's full level range from inherited fields, not
            // over completed levels; e.g. 100 levels at 3 stars gives 300.
            m_maxstarcount = (m_maxLevelNumber - m_minLevelNumber + 1) * ApplicationContainer.Instance.GlobalConst.STARS_COUNT_PER_LEVEL;
            m_starCount = 0;
            m_firstPlaceCrowns = 0;
            // If the completed count is at or below the first index, the loop does not run and the
            // totals stay at zero.
            for (int i = FIRST_LEVEL_INDEX_SEASON_4; i < m_levelCountComplit; i++)
            {
                LevelCompleteData lcData = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLCData(i);

                // Levels tagged season four or season 0 both count toward the totals.
                if (lcData.GetSeason() == ApplicationContainer.Instance.GlobalConst.FOURTH_SEASON_INDEX || lcData.GetSeason() == 0)
                {
                    m_starCount += lcData.GetStarsCount();
                    if (lcData.GetPlace() == ApplicationContainer.Instance.GlobalConst.FIRST_PLACE_INDEX)
                    {
                        m_firstPlaceCrowns++;
                    }
                }
            }
        }

        public override void OnEnterCklick()
        {

            // Already in season four: only the parent window closes and no reload happens.
            if (ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentSeason == ApplicationContainer.Instance.GlobalConst.FOURTH_SEASON_INDEX)
            {
                ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(ParentWindow, true, true);
                return;
            }

            // During an active tutorial, completes it and stores 1 under the active-season state
            // key before entering.
            if (ApplicationContainer.Instance.TutorialController.IsActive)
            {
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY, 0);
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.ACTIVE_SEASON, 1);
            }
    
            base.OnEnterCklick();
            // CurrentSeason is set before the puzzle index loads and the map index is read below.
            ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentSeason = ApplicationContainer.Instance.GlobalConst.FOURTH_SEASON_INDEX;
            ApplicationContainer.Instance.DataBaseHolder.LevelDataController.LoadPazzleIndex();
            // The loading screen appears before the windows close and the map reloads, and it is
            // finalized only after the map load call returns.
            ApplicationContainer.Instance.EventHolder.ShowLoadingScreen(null);
            ApplicationContainer.Instance.EventHolder.OnCloseAllWindows();
            ApplicationContainer.Instance.EventHolder.OnPlayButtonClick();
            ApplicationContainer.Instance.EventHolder.OnExitToMap();
            ApplicationContainer.Instance.EventHolder.OnLoadMap(ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex());
            ApplicationContainer.Instance.UIController.Loadingscreen.FinalizeLoading();
            ApplicationContainer.Instance.ApplicationController.IsPlaying = true;
            ApplicationContainer.Instance.EventHolder.OnGenerateLocalLeaderboard();
        }

        private void SetState()
        {
            CheckIfSeasonOpened();
            SetCrownSeason();

            m_fullLabelTextObject.SetActive(false);
            m_sidedLabelTextObject.SetActive(false);
            m_complit.gameObject.SetActive(false);
            m_starsCount.text = string.Format("{0}/{1}", m_starCount, m_maxstarcount);

            // Fewer levels than the maximum but full stars matches no branch, which leaves both
            // labels and the completion mark hidden and sets no bar.
            if (m_levelCountComplit < m_maxLevelNumber & m_starCount < m_maxstarcount)
            {
                SetUnCompletedWindow();
                m_fullLabelTextObject.SetActive(true);
                m_complit.gameObject.SetActive(false);
            }
            else if (m_levelCountComplit >= m_maxLevelNumber & m_starCount < m_maxstarcount)
            {
                // All levels done but stars missing: the sided label and completion mark show with
                // the green bar.
                m_sidedLabelTextObject.SetActive(true);
                m_complit.gameObject.SetActive(true);
                SetUnCompletedWindow();
            }
            else if (m_levelCountComplit >= m_maxLevelNumber & m_starCount >= m_maxstarcount)
            {
                // All levels and all stars: gold label background and gold bar.
                m_sidedLabelTextObject.SetActive(true);
                m_complit.gameObject.SetActive(true);
                SetCompletedGoldWindow();
            }

        }

        private void CheckIfSeasonOpened()
        {
            // Unlocks one level early: if the range starts at 290, completing 289 levels opens it.
            if (m_levelCountComplit >= m_minLevelNumber - 1)
            {
                m_lock.gameObject.SetActive(false);
                m_enter.interactable = true;
                m_starsBackground.SetActive(true);
                m_showTips.gameObject.SetActive(false);
                SetEnterButtonImageColor(true);
                SetBackgroundImageColor(true);
                SetButtonText(ENTER_TEXT_KEY);
            }
            else
            {
                m_lock.gameObject.SetActive(true);
                m_enter.interactable = false;
                m_starsBackground.SetActive(false);
                SetBackgroundImageColor(false);
                SetEnterButtonImageColor(false);
                m_showTips.gameObject.SetActive(true);
                SetButtonText(LOCKED_TEXT_KEY);
            }
        }

        private void SetUnCompletedWindow()
        {
            m_labbleBG_Gold.enabled = false;
            m_lableBG.enabled = true;
            m_progresbarGold.gameObject.SetActive(false);
            m_progresbarGreen.gameObject.SetActive(true);
            SetProgressBar(m_progresbarGreen);
        }

        private void SetCompletedGoldWindow()
        {
            m_labbleBG_Gold.enabled = true;
            m_lableBG.enabled = false;
            m_progresbarGold.gameObject.SetActive(true);
            m_progresbarGreen.gameObject.SetActive(false);
            SetProgressBar(m_progresbarGold);
        }

        private void SetCrownSeason()
        {
            // The king marker needs 144 or more first-place results from the tally.
            if (m_firstPlaceCrowns >= 144)
            {
                m_king.gameObject.SetActive(true);
            }
            else
            {
                m_king.gameObject.SetActive(false);
            }
        }

        private void SetProgressBar(Image progressBar)
        {
            float fill = 0;
            if (m_starCount > 0)
            {
                // Equals stars divided by the maximum: 75 of 300 gives 1 / 4 = 0.25, and zero
                // stars skips the division and leaves 0.
                fill = 1 / ((float)m_maxstarcount / m_starCount);
            }

            progressBar.fillAmount = fill;
        }
    }
}
