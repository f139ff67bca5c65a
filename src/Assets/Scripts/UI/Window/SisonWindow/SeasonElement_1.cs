/*
 * Fills the first season's tile from saved level results and handles entering that season.
 * Initialize runs the base setup, then SetCurrentSeason tallies completed levels, stars and
 * first-place results from LevelDataController. SetState, SetCrownSeason and SetProgressBar read
 * those fields to pick labels, tick and frame sprites and the progress fill. OnEnterCklick just
 * closes the parent window when the first season is already current. Otherwise it switches the
 * session to that season and drives the loading screen, map or star-building entry and game-state
 * counters through EventHolder and GameState. Either way it ends by requesting a local
 * leaderboard.
 */
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.DataBase;
using System;
using UI.Panel.InGamePanel;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.SisonWindow
{
    public class SeasonElement_1 : SeasonElement
    {
        /// <summary>
        /// Cap on completed levels counted for this season, and also the number of first places
        /// SetCrownSeason requires for the crown.
        /// </summary>
        private const int MAX_LEVELS_IN_SEASON_1 = 144;

        /// <summary>
        /// Set by SetCurrentSeason and read by SetState and SetProgressBar; they stay zero until
        /// Initialize runs.
        /// </summary>
        private int m_maxstarcount;
        private int m_levelCountComplit;
        private int m_starCount;
        private int m_firstPlaceCrowns;

        public override void Initialize(Panel.IPanel parent)
        {
            base.Initialize(parent);
            SetCurrentSeason();
            SetState();
        }

        private void SetCurrentSeason()
        {
            // Clamped so completions beyond 144 are not counted toward this season; for example,
            // 150 completed levels count as 144.
            m_levelCountComplit = Mathf.Min(System.Application.ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete(), MAX_LEVELS_IN_SEASON_1);

            // The maximum comes from the inspector level number, not the clamp above; e.g. with
            // m_maxLevelNumber 144 and STARS_COUNT_PER_LEVEL 3 it would be 432.
            m_maxstarcount = m_maxLevelNumber * System.Application.ApplicationContainer.Instance.GlobalConst.STARS_COUNT_PER_LEVEL;
            // Reset so a repeated Initialize does not add to earlier totals.
            m_starCount = 0;
            m_firstPlaceCrowns = 0;
            // Walks level data indices 0 to the clamped count minus one, so it assumes the
            // completed levels occupy the lowest indices.
            for (int i = 0; i < m_levelCountComplit; i++)
            {
                LevelCompleteData lvl = System.Application.ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLCData(i);
                // Levels tagged with FIRST_SEASON_INDEX or with season 0 both count; levels from
                // other seasons add neither stars nor crowns, because the crown check is nested
                // inside this condition.
                if (lvl.GetSeason() == System.Application.ApplicationContainer.Instance.GlobalConst.FIRST_SEASON_INDEX || lvl.GetSeason() == 0)
                {
                    m_starCount += lvl.GetStarsCount();
                    // Only a first place earns a crown, whatever the season tag.
                    if (lvl.GetPlace() == System.Application.ApplicationContainer.Instance.GlobalConst.FIRST_PLACE_INDEX)
                    {
                        m_firstPlaceCrowns++;
                    }
                }
            }
        }

        public override void OnEnterCklick()
        {
            // The base class closes the parent panel first, before any season switch.
            base.OnEnterCklick();

            // Already in the first season: only the season window closes, with no reload.
            if (System.Application.ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentSeason == System.Application.ApplicationContainer.Instance.GlobalConst.FIRST_SEASON_INDEX)
            {
                System.Application.ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(ParentWindow, true, true);
            }
            else
            {
                // The season is switched before LoadPazzleIndex is called, and the loading screen
                // is raised before all windows close and play starts.
                System.Application.ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentSeason = System.Application.ApplicationContainer.Instance.GlobalConst.FIRST_SEASON_INDEX;
                System.Application.ApplicationContainer.Instance.DataBaseHolder.LevelDataController.LoadPazzleIndex();

                System.Application.ApplicationContainer.Instance.EventHolder.ShowLoadingScreen();
                System.Application.ApplicationContainer.Instance.EventHolder.OnCloseAllWindows();
                System.Application.ApplicationContainer.Instance.EventHolder.OnPlayButtonClick();

                // An absent FIRST_ENTER key marks a first entry; this method does not write that
                // key itself, so this branch repeats on each entry while the key is absent.
                if (!System.Application.ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(System.Application.ApplicationContainer.Instance.GlobalConst.FIRST_ENTER)) // first entering game
                {
                    // Starts the entry counter at 1 and stamps the profile creation time;
                    // DateTime.ToString formats it with the current culture.
                    System.Application.ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(System.Application.ApplicationContainer.Instance.GlobalConst.COUNT_ENTER_GAME, 1);
                    System.Application.ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(System.Application.ApplicationContainer.Instance.GlobalConst.PROFILE_CREATION_TIME, DateTime.UtcNow.ToString());
                    // FinalizeLoading gets ShowStory as a callback here, so the story screen
                    // follows the loading screen instead of the map.
                    System.Application.ApplicationContainer.Instance.UIController.Loadingscreen.FinalizeLoading(ShowStory);
                }
                else
                {
                    // A missing counter defaults to 1, so the first write in this branch stores 2.
                    var stateValue = System.Application.ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(System.Application.ApplicationContainer.Instance.GlobalConst.COUNT_ENTER_GAME, 1);
                    stateValue += 1;
                    System.Application.ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(System.Application.ApplicationContainer.Instance.GlobalConst.COUNT_ENTER_GAME, stateValue);


                    // With 0 or 1 completed levels, the first-play route runs, then the map for
                    // the current map index is loaded and activated.
                    if (System.Application.ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() < 2)
                    {
                        System.Application.ApplicationContainer.Instance.EventHolder.OnFirstPlay();
                        System.Application.ApplicationContainer.Instance.EventHolder.OnExitToMap(false, -1);
                        System.Application.ApplicationContainer.Instance.EventHolder.OnLoadMap(System.Application.ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex(), false);
                        System.Application.ApplicationContainer.Instance.EventHolder.OnMapActive();
                    }
                    else
                    {
                        // A stored 1 reopens the star-building screen instead of the map; any
                        // other value, including the default 0, loads the map.
                        var isQuitFromSB = System.Application.ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(System.Application.ApplicationContainer.Instance.GlobalConst.IS_QUIT_FROM_SB, 0);
                        if (isQuitFromSB == 1)
                        {
                            System.Application.ApplicationContainer.Instance.EventHolder.OnStarBuildingOpen(false);
                            System.Application.ApplicationContainer.Instance.EventHolder.OnSwitchInGamePanelState(InGamePanelStateType.StarBuildingPanelState);
                        }
                        else
                        {
                            System.Application.ApplicationContainer.Instance.EventHolder.OnExitToMap(false, -1);
                            System.Application.ApplicationContainer.Instance.EventHolder.OnLoadMap(System.Application.ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex(), false);
                        }
                    }

                    // Unlike the first-entry branch, the loading screen is null-checked here and
                    // finalized without a callback.
                    if (System.Application.ApplicationContainer.Instance.UIController.Loadingscreen != null)
                    {
                        System.Application.ApplicationContainer.Instance.UIController.Loadingscreen.FinalizeLoading();
                    }

                    System.Application.ApplicationContainer.Instance.ApplicationController.IsPlaying = true;

                    // Covers profiles that reach this branch without a creation time; an existing
                    // value is never overwritten.
                    if (!System.Application.ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(System.Application.ApplicationContainer.Instance.GlobalConst.PROFILE_CREATION_TIME))
                    {
                        System.Application.ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(System.Application.ApplicationContainer.Instance.GlobalConst.PROFILE_CREATION_TIME, DateTime.UtcNow.ToString());
                    }
                }
            }

            // Runs on every path, including when the first season was already current.
            System.Application.ApplicationContainer.Instance.EventHolder.OnGenerateLocalLeaderboard();
        }

        private void SetState()
        {
            // Crown state is applied first, so the branches below can overwrite its frame sprites:
            // SetUnCompletedWindow resets both frames to regular, while SetCompletedGoldWindow
            // only sets the button frame to golden.
            SetCrownSeason();

            // Optional labels and the tick start hidden, so only the branch taken shows its own.
            m_complit.gameObject.SetActive(false);
            m_lock.gameObject.SetActive(false);


            m_fullLabelTextObject.SetActive(false);
            m_sidedLabelTextObject.SetActive(false);

            // Displays collected over maximum stars, e.g. "120/432".
            m_starsCount.text = string.Format("{0}/{1}", m_starCount, m_maxstarcount);

            // The non-short-circuit & evaluates both sides, but on bools it gives the same result
            // as &&. Three cases are handled: levels and stars both short, all levels done but
            // stars short (regular tick), or both reached (golden tick). If levels are short but
            // stars already reach the maximum, no branch runs and labels and tick stay hidden.
            if (m_levelCountComplit < m_maxLevelNumber & m_starCount < m_maxstarcount)
            {
                SetUnCompletedWindow();
                m_fullLabelTextObject.SetActive(true);

                m_complit.gameObject.SetActive(false);
            }
            else if (m_levelCountComplit >= m_maxLevelNumber & m_starCount < m_maxstarcount)
            {
                m_sidedLabelTextObject.SetActive(true);

                m_complit.gameObject.SetActive(true);
                m_completeTickImage.sprite = m_regularTickSprite;             

                SetUnCompletedWindow();
            }
            else if (m_levelCountComplit >= m_maxLevelNumber & m_starCount >= m_maxstarcount)
            {
                m_sidedLabelTextObject.SetActive(true);

                m_complit.gameObject.SetActive(true);
                m_completeTickImage.sprite = m_goldenTickSprite;

                SetCompletedGoldWindow();
            }
        }

        /// <summary>
        /// Regular look: plain label background, regular frames, and the green bar filled by the
        /// star ratio.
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
        /// Gold look for a fully starred season; the window frame sprite is left as SetCrownSeason
        /// chose it.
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
            // Needs at least 144 first places among counted levels; since counting stops at 144
            // levels, that means a first place on every one.
            if (m_firstPlaceCrowns >= MAX_LEVELS_IN_SEASON_1)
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

        private void SetProgressBar(Image progressBar)
        {
            var progressBarValue = 0f;
            
            if (m_starCount > 0)
            {
                // 1 / (max / stars) equals stars / max; e.g. 216 of 432 stars gives 1 / 2 = 0.5.
                // With zero stars the division is skipped and the bar stays empty.
                progressBarValue = 1f / ((float)m_maxstarcount / (float)m_starCount);
            }

            progressBar.fillAmount = progressBarValue;
        }

        private void ShowStory()
        {
            // Passed to FinalizeLoading on a first entry, so the story screen opens once loading
            // ends.
            System.Application.ApplicationContainer.Instance.EventHolder.OnShowHistoryScren(true, null);
        }
    }
}
