/*
 * A card in the season list that counts saved completion records from index 288 up to the capped
 * completed count into star and first-place totals. It sets its lock, labels, tick, frame sprites,
 * star background and progress bar from those totals. Initialize fills the counters before
 * SetState reads them and rebinds the enter button last. Entering switches the session to
 * THIRD_SEASON_INDEX and reloads the map, or only closes the parent window when that season is
 * already current.
 */
using System;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Panel;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI.Window.SisonWindow
{
    public class SeasonElement_3 : SeasonElement
    {
        [SerializeField] private GameObject m_tutotialArow;

        private const int MAX_LEVELS_IN_SEASON_3 = 432;
        /// <summary>
        /// Start index of the loop; with 288 or fewer completed levels, nothing is read and the
        /// totals stay 0.
        /// </summary>
        private const int FIRST_LEVEL_INDEX_SEASON_3 = 288;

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
            
            InitializeButton();
        }

        private void InitializeButton()
        {
            // Clearing every listener first leaves OnEnterCklick as the button's only handler, so
            // repeated Initialize calls do not stack it.
            m_enter.onClick.RemoveAllListeners();
            m_enter.onClick.AddListener(OnEnterCklick);
        }

        private void SetCurrentSeason()
        {
            // Example: 500 completed levels become 432, so the loop stops at index 431 and the
            // later checks see 432.
            m_levelCountComplit = Mathf.Min(Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete(), MAX_LEVELS_IN_SEASON_3);
            // Built from the inherited level range, not the loop constants: a range of 289 to 432
            // at, for example, 3 stars per level gives 432.
            m_maxstarcount = (m_maxLevelNumber - m_minLevelNumber + 1) * Singleton<ApplicationContainer>.Instance.GlobalConst.STARS_COUNT_PER_LEVEL;

            // Season-0 records count as third-season records. Totals are reset on each call.
            m_starCount = 0;
            m_firstPlaceCrowns = 0;
            for (int i = FIRST_LEVEL_INDEX_SEASON_3; i < m_levelCountComplit; i++)
            {
                LevelCompleteData levelCompleteData = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLCData(i);
                if(levelCompleteData.GetSeason() == Singleton<ApplicationContainer>.Instance.GlobalConst.THIRD_SEASON_INDEX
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
            // When the session already holds the third season, the click only closes the parent
            // window and skips the reload.
            if(Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason == Singleton<ApplicationContainer>.Instance.GlobalConst.THIRD_SEASON_INDEX)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(ParentWindow,true, true);
                return;
            }
            
            // During the tutorial the click completes the season-2 final-story step and stores 1
            // under ACTIVE_SEASON; no sequence is activated here.
            if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY_SEASON_2, 0);
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.ACTIVE_SEASON, 1);
            }
      
            base.OnEnterCklick();
            
            // The session season changes before LoadPazzleIndex and the map-index lookup run.
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason = Singleton<ApplicationContainer>.Instance.GlobalConst.THIRD_SEASON_INDEX;
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.LoadPazzleIndex();

            // These events are raised in this order, and the loading screen is finalised
            // afterwards only when UIController holds one.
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
            // Lock and crown run first; the completion branches below can overwrite the frame
            // sprites chosen by SetCrownSeason.
            CheckIfSeasonOpened();
            SetCrownSeason();

            m_fullLabelTextObject.SetActive(false);
            m_sidedLabelTextObject.SetActive(false);
            m_complit.gameObject.SetActive(false);

            m_starsCount.text = $"{m_starCount}/{m_maxstarcount}";
            
            // The non-short-circuit & gives the same result as && here. Unfinished levels and
            // missing stars: full label, green bar, no tick.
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

            // Every level and every star: golden tick and gold bar. Fewer levels with all stars
            // matches none of the three branches, which leaves the labels and tick hidden and the
            // bar unset.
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
            // Unlocks at one below the first level number, e.g. 288 completed for a first level of
            // 289; a locked card also hides the star background.
            if (m_levelCountComplit >= m_minLevelNumber - 1)
            {
                m_lock.gameObject.SetActive(false);
                m_enter.interactable = true;

                m_starsBackground.SetActive(true);
                m_showTips.gameObject.SetActive(false);

                SetEnterButtonImageColor(true);
                SetBackgroundImageColor(true);
                SetButtonText(ENTER_TEXT_KEY);

                return;
            }

            m_lock.gameObject.SetActive(true);
            m_enter.interactable = false;

            m_starsBackground.SetActive(false);
            m_showTips.gameObject.SetActive(true);

            SetEnterButtonImageColor(false);
            SetBackgroundImageColor(false);
            SetButtonText(LOCKED_TEXT_KEY);
        }

        /// <summary>
        /// Forces both frame sprites back to regular, replacing any golden frame from
        /// SetCrownSeason.
        /// </summary>
        private void SetUnCompletedWindow()
        {
            m_labbleBG_Gold.enabled = false;
            m_lableBG.enabled = true;

            m_windowFrameImage.sprite = m_regularWindowFrameSprite;
            
            m_progresbarGold.gameObject.SetActive(false);
            m_progresbarGreen.gameObject.SetActive(true);
            
            m_enterButtonFrameImage.sprite = m_regularEnterButtonFrameSprite;
            
            SetProgressBar(m_progresbarGreen);
        }

        /// <summary>
        /// Leaves the window frame as SetCrownSeason set it and changes only the enter button frame
        /// to golden.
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
            // A literal threshold: 144 or more first places show the king mark and golden frames.
            if(m_firstPlaceCrowns >= 144)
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
            float progressBarFillAmount = 0;

            if(m_starCount > 0)
            {
                // The same as stars divided by the ceiling: 120 of 432 gives 1 / 3.6 ≈ 0.278, and
                // zero stars skip the division and leave 0.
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
