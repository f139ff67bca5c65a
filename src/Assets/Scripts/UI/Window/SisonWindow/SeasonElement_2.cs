/*
 * A card in the season list that sums saved level-completion records into star and first-place
 * totals. It uses those totals to choose its locked or open look, its labels, tick and frame
 * sprites, and its progress bar fill. Initialize hides the tutorial arrow and fills the four
 * counters through SetCurrentSeason before SetState reads them, so that order must hold.
 * OnEnterCklick does not use the counters. It either closes the parent window, when the session is
 * already in SECOND_SEASON_INDEX, or switches the session to that season and reloads the map.
 */
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Panel;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.SisonWindow
{
    public class SeasonElement_2 : SeasonElement
    {
        [SerializeField] private GameObject m_tutotialArow;
        
        /// <summary>
        /// Caps the completed-level count and so is the exclusive end of the record loop; half of
        /// it, 144 after integer division, is also the crown threshold in SetCrownSeason.
        /// </summary>
        private const int MAX_LEVELS_IN_SEASON_2 = 288;
        /// <summary>
        /// First record index the loop reads; when the completed count is 144 or less, the loop
        /// body never runs and both totals stay 0.
        /// </summary>
        private const int FIRST_LEVEL_INDEX_SEASON_2 = 144;

        private int m_maxstarcount;
        private int m_levelCountComplit;
        private int m_starCount;
        private int m_firstPlaceCrowns;

        public override void Initialize(IPanel parent)
        {
            base.Initialize(parent);

            ActivArrowTutorial(false);

            SetCurrentSeason();
            SetState();
        }

        private void SetCurrentSeason()
        {
            // With the cap, 300 completed levels count as 288, so the loop stops at index 287 and
            // the lock and completion checks never see more than 288.
            m_levelCountComplit = Mathf.Min(Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete(), MAX_LEVELS_IN_SEASON_2);
            // The star ceiling comes from the inherited level range, not from the loop constants:
            // a range of 145 to 288 at, for example, 3 stars per level gives 144 * 3 = 432.
            m_maxstarcount = (m_maxLevelNumber - m_minLevelNumber + 1) * Singleton<ApplicationContainer>.Instance.GlobalConst.STARS_COUNT_PER_LEVEL;

            m_starCount = 0;
            m_firstPlaceCrowns = 0;
            // Example: 150 completed levels read indices 144 to 149, which is six records.
            for (int i = FIRST_LEVEL_INDEX_SEASON_2; i < m_levelCountComplit; i++)
            {
                LevelCompleteData levelCompleteData = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLCData(i);
                // Records whose season is 0 count together with second-season records; any other
                // season value in this index range is skipped.
                if(levelCompleteData.GetSeason() == Singleton<ApplicationContainer>.Instance.GlobalConst.SECOND_SEASON_INDEX 
                   || levelCompleteData.GetSeason() == 0)
                {
                    m_starCount += levelCompleteData.GetStarsCount();

                    if(levelCompleteData.GetPlace() == Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_PLACE_INDEX)
                    {
                        m_firstPlaceCrowns++;
                    }
                }
            }
        }

        public override void OnEnterCklick()
        {
            // Entering the season that is already current only closes the parent window and skips
            // the whole reload below.
            if(Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason == Singleton<ApplicationContainer>.Instance.GlobalConst.SECOND_SEASON_INDEX)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(ParentWindow,true, true);
                return;
            }

            // While the tutorial is active, entering also completes the final-story tutorial step,
            // stores 1 under ACTIVE_SEASON and activates the ForcedHistorySequenceHandler
            // sequence, all before the regular switch.
            if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY, 0);
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.ACTIVE_SEASON, 1);
                Singleton<ApplicationContainer>.Instance.InGameSequenceHub.GetSequence<System.SequenceHandlers.ForcedHistorySequence.ForcedHistorySequenceHandler>().ActivateSequence();
            }

            base.OnEnterCklick();

            // The session season changes before LoadPazzleIndex and the map-index lookup run.
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason = Singleton<ApplicationContainer>.Instance.GlobalConst.SECOND_SEASON_INDEX;
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.LoadPazzleIndex();

            Singleton<ApplicationContainer>.Instance.EventHolder.ShowLoadingScreen();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseAllWindows();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnPlayButtonClick();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnExitToMap(false);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadMap(Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex(),
                false);

            if (Singleton<ApplicationContainer>.Instance.UIController.Loadingscreen != null)
            {
                Singleton<ApplicationContainer>.Instance.UIController.Loadingscreen.FinalizeLoading();
            }

            Singleton<ApplicationContainer>.Instance.ApplicationController.IsPlaying = true;
      
            Singleton<ApplicationContainer>.Instance.EventHolder.OnGenerateLocalLeaderboard();
        }

        private void SetState()
        {
            // Lock state and crown frames are set first; the completion branches below can
            // overwrite the frame sprites that SetCrownSeason picked.
            CheckIfSeasonOpened();
            SetCrownSeason();

            m_fullLabelTextObject.SetActive(false);
            m_sidedLabelTextObject.SetActive(false);
            m_complit.gameObject.SetActive(false);

            m_starsCount.text = $"{m_starCount}/{m_maxstarcount}";
            
            // The non-short-circuit & evaluates both comparisons but gives the same result as &&
            // here. Unfinished levels and missing stars: full label, green bar, no tick.
            if (m_levelCountComplit < m_maxLevelNumber & m_starCount < m_maxstarcount)
            {
                SetUnCompletedWindow();
                
                m_fullLabelTextObject.SetActive(true);
                m_complit.gameObject.SetActive(false);
                return;
            }

            // Every level done but stars missing: sided label, regular tick, green bar.
            if (m_levelCountComplit >= m_maxLevelNumber & m_starCount < m_maxstarcount)
            {
                m_sidedLabelTextObject.SetActive(true);
                m_complit.gameObject.SetActive(true);
                m_completeTickImage.sprite = m_regularTickSprite;
                
                SetUnCompletedWindow();
                return;
            }

            // Every level and every star: golden tick, gold label background and gold bar. Fewer
            // levels with all stars matches none of the three branches, so the labels and tick
            // stay hidden and no bar is filled.
            if (m_levelCountComplit >= m_maxLevelNumber & m_starCount >= m_maxstarcount)
            {
                m_sidedLabelTextObject.SetActive(true);
                m_complit.gameObject.SetActive(true);
                m_completeTickImage.sprite = m_goldenTickSprite;

                SetCompletedGoldWindow();
                return;
            }
        }

        private void CheckIfSeasonOpened()
        {
            // The card opens at one below the first level number, e.g. 144 completed for a first
            // level of 145, using the capped count.
            if (m_levelCountComplit >= m_minLevelNumber - 1)
            {
                m_lock.gameObject.SetActive(false);
                m_enter.interactable = true;

                m_showTips.gameObject.SetActive(false);

                SetEnterButtonImageColor(true);
                SetBackgroundImageColor(true);
                SetButtonText(ENTER_TEXT_KEY);

                return;
            }

            m_lock.gameObject.SetActive(true);
            m_enter.interactable = false;

            m_showTips.gameObject.SetActive(true);

            SetEnterButtonImageColor(false);
            SetBackgroundImageColor(false);
            SetButtonText(LOCKED_TEXT_KEY);
        }


        /// <summary>
        /// Resets both frame sprites to regular, so on these paths a golden frame from
        /// SetCrownSeason is replaced.
        /// </summary>
        private void SetUnCompletedWindow()
        {
            m_labbleBG_Gold.enabled = false;
            m_lableBG.enabled = true;

            m_windowFrameImage.sprite = m_regularWindowFrameSprite;
            m_enterButtonFrameImage.sprite = m_regularEnterButtonFrameSprite;

            m_progresbarGold.gameObject.SetActive(false);
            m_progresbarGreen.gameObject.SetActive(true);
            
            SetProgressBar(m_progresbarGreen);
        }

        /// <summary>
        /// Changes only the enter button frame, so the window frame keeps whatever SetCrownSeason
        /// chose.
        /// </summary>
        private void SetCompletedGoldWindow()
        {
            m_labbleBG_Gold.enabled = true;
            m_lableBG.enabled = false;
            
            m_progresbarGold.gameObject.SetActive(true);
            m_progresbarGreen.gameObject.SetActive(false);

            m_enterButtonFrameImage.sprite = m_goldenEnterButtonFrameSprite;

            SetProgressBar(m_progresbarGold);
        }

        private void SetCrownSeason()
        {
            // 144 or more first places show the king mark and golden frames; 143 keeps the regular
            // ones.
            if(m_firstPlaceCrowns >= MAX_LEVELS_IN_SEASON_2 / 2)
            {
                m_king.gameObject.SetActive(true);
                m_windowFrameImage.sprite = m_goldenWindowFrameSprite;
                m_enterButtonFrameImage.sprite = m_goldenEnterButtonFrameSprite;
            }
            else
            {
                m_king.gameObject.SetActive(false);
                m_windowFrameImage.sprite = m_regularWindowFrameSprite;
                m_enterButtonFrameImage.sprite = m_regularEnterButtonFrameSprite;
            }
        }

        /// <summary>
        /// The fill equals stars divided by the ceiling, written as a reciprocal: 40 of 432 gives 1
        /// / (432 / 40) ≈ 0.093, and zero stars skip the division and leave 0.
        /// </summary>
        private void SetProgressBar(Image progressBar)
        {
            float progressBarFillAmount = 0;

            if(m_starCount > 0)
            {
                progressBarFillAmount = 1f / ((float)m_maxstarcount / (float)m_starCount);
            }
            
            progressBar.fillAmount = progressBarFillAmount;
        }
        
        public void ActivArrowTutorial(bool flag)
        {
            m_tutotialArow.SetActive(flag);
        }
    }
}
