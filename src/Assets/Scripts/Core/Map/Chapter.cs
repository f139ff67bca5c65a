/*
 * Sets up one chapter of the level map and reacts to global events while it exists. Initialize
 * scales the map for the screen, initializes every MapElement in the list, subscribes to four
 * events on the container's event holder, adds a swipe component and asks for neighbour chapters
 * to be preloaded; OnDestroy removes those same four subscriptions. When loading or a
 * chapter-switch animation finishes, it runs at most one in-game sequence, chosen by a fixed
 * priority. Only in the fallback case may it also show extra crystal or waterfall offer popups.
 * Tutorial events highlight the first map element.
 */
using Assets.Scripts.Core.SwipeVisuals;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.SequenceHandlers.ChapterLoadedSequence;
using Assets.Scripts.System.SequenceHandlers.ForcedHistorySequence;
using Assets.Scripts.System.SequenceHandlers.LevelCompleteSequence;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.Map
{
    public class Chapter : MonoBehaviour
    {
        private readonly Vector3 MAP_WAY_16x10_SCREEN_SCALE = new Vector3(0.67f, 0.67f, 1.0f);
        private readonly Vector3 MAP_WAY_4x3_SCREEN_SCALE = new Vector3(0.55f, 0.55f, 1.0f);
        private readonly Vector3 MAP_WAY_HD_SCREEN_SCALE = new Vector3(0.75f, 0.75f, 1.0f);

        [SerializeField] private List<MapElement> m_levelsObj;
        [SerializeField] private Transform m_mapWaysHolder;
        [SerializeField] private GameObject m_filterSideLinesHolder;
        [SerializeField] private bool isTutorial;
        [SerializeField] private GameObject m_mainObject;
        [SerializeField] private int m_chapter;

        /// <summary>
        /// Each of these properties reads the global constants through the container singleton on
        /// every access instead of caching them, so the container must exist whenever they are
        /// used.
        /// </summary>
        private float m_fullHDAspectRatio => Singleton<ApplicationContainer>.Instance.GlobalConst.FULL_HD_ASPECT_RATIO;
        private float m_minChapterSwipeOffset => Singleton<ApplicationContainer>.Instance.GlobalConst.MIN_CHAPTER_SWIPE_OFFSET;
        private float m_ipadAspectRatio => Singleton<ApplicationContainer>.Instance.GlobalConst.IPAD_ASPECT_RATIO;
        private float m_hdAspectRatio => Singleton<ApplicationContainer>.Instance.GlobalConst.HD_ASPECT_RATIO;
        private float m_aspectRatio16x10 => Singleton<ApplicationContainer>.Instance.GlobalConst.ASPECT_RATIO_16X10;
        private Vector2Int m_iphone5Resolution => Singleton<ApplicationContainer>.Instance.GlobalConst.IPHONE_5_RESOLUTION;
        private Vector2Int m_iphone6Resolution => Singleton<ApplicationContainer>.Instance.GlobalConst.IPHONE_6_RESOLUTION;

        private SwipeComponent m_swipeComponent;

        /// <summary>
        /// Although serialized, this is replaced in Initialize by the SpriteRenderer on this same
        /// GameObject before being passed to the swipe component.
        /// </summary>
        [SerializeField] private SpriteRenderer
        m_bgItem;

        /// <summary>
        /// The scale is set before the map elements are initialized, and isActiveAfterPuzzle is
        /// passed unchanged to every element.
        /// </summary>
        public void Initialize(bool isActiveAfterPuzzle = false)
        {
            SetMapScale();

            foreach (var element in m_levelsObj)
            {
                element.Initialize(isActiveAfterPuzzle);
            }

            InitEvents();

            // Инициализация компонентов свайпа на главном уровне
            m_bgItem = gameObject.GetComponent<SpriteRenderer>();
            m_swipeComponent = gameObject.AddComponent<SwipeComponent>();
            m_swipeComponent.Initialize(m_bgItem);

            // The preload request receives the next chapter number: for m_chapter 3 it gets 4.
            Singleton<ApplicationContainer>.Instance.EventHolder.PreloadNeighbourChapters(m_chapter + 1);
        }

        public void OnDestroy()
        {
            UnInitEvents();
        }

        /// <summary>
        /// The checks run in turn, and a later match overwrites the scale set by an earlier one, so
        /// the result depends on this order. For example, a ratio at or below both the HD and the
        /// 16x10 limits ends at 0.67, not 0.75. The side-line filter is switched on first and
        /// hidden only by the iPad branch. The fixed resolutions below force the HD scale last,
        /// even when the iPad branch has already hidden the side lines.
        /// </summary>
        private void SetMapScale()
        {
            m_filterSideLinesHolder.SetActive(true);

            if (Singleton<ApplicationContainer>.Instance.AspectRatio <= m_hdAspectRatio)
            {
                m_mainObject.transform.localScale = MAP_WAY_HD_SCREEN_SCALE;
                m_mapWaysHolder.localScale = MAP_WAY_HD_SCREEN_SCALE;
            }
            if (Singleton<ApplicationContainer>.Instance.AspectRatio <= m_aspectRatio16x10)
            {
                m_mainObject.transform.localScale = MAP_WAY_16x10_SCREEN_SCALE;
                m_mapWaysHolder.localScale = MAP_WAY_16x10_SCREEN_SCALE;
            }
            if (Singleton<ApplicationContainer>.Instance.AspectRatio <= m_ipadAspectRatio)
            {
                m_mainObject.transform.localScale = MAP_WAY_4x3_SCREEN_SCALE;
                m_mapWaysHolder.localScale = MAP_WAY_4x3_SCREEN_SCALE;
                m_filterSideLinesHolder.SetActive(false);
            }
            // Two sizes are literal pixel values and two come from the global constants; width and
            // height must both match exactly.
            if ((Screen.width == 1366 && Screen.height == 768)
                || (Screen.width == 1280 && Screen.height == 720)
                || (Screen.width == m_iphone6Resolution.x && Screen.height == m_iphone6Resolution.y)
                || (Screen.width == m_iphone5Resolution.x && Screen.height == m_iphone5Resolution.y))
            {
                m_mainObject.transform.localScale = MAP_WAY_HD_SCREEN_SCALE;
                m_mapWaysHolder.localScale = MAP_WAY_HD_SCREEN_SCALE;
            }
        }

        private void InitEvents()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchObjectsForTutorialEvent += SwitchTutorialObjects;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadingScreenFinishEvent += OnLoadingFinish;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChapterSwitchAnimationFinishEvent += OnChapterSwitchAnimationFinish;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnInitializeCurrentChapterElementsEvent += ReturnCurrentMapElements;
        }

        /// <summary>
        /// If the container instance is already null, no handler is removed, since the event holder
        /// can't be reached.
        /// </summary>
        private void UnInitEvents()
        {
            if (Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchObjectsForTutorialEvent -= SwitchTutorialObjects;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadingScreenFinishEvent -= OnLoadingFinish;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChapterSwitchAnimationFinishEvent -= OnChapterSwitchAnimationFinish;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnInitializeCurrentChapterElementsEvent -= ReturnCurrentMapElements;
        }

        /// <summary>
        /// Answers the request for the current chapter's map elements with the serialized list
        /// itself, not a copy, so callers work on the same list.
        /// </summary>
        private List<MapElement> ReturnCurrentMapElements()
        {
            return m_levelsObj;
        }

        /// <summary>
        /// isAnimated is not read, so loading finish and chapter-switch finish take the same path.
        /// The first-level check runs first, so any activation it makes is in place before
        /// ActivateCurrentSequence queries the same handler. The crystal button setup and the
        /// personal offer check run only after the sequence has been chosen.
        /// </summary>
        private void OnLoadingFinish(bool isAnimated)
        {
            CheckForFirstLevelSequence();
            ActivateCurrentSequence();

            // Проверка кристального оффера для первого уровня только после умалчивания
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetupFreeCrystalButtonIngamePanel();
            Singleton<ApplicationContainer>.Instance.EventHolder.PersonalOfferCheckIdleCooldown();
        }

        // Проверить, если последовательность для первого уровня на данном чаптере
        private void CheckForFirstLevelSequence()
        {
            // Whenever this crown bar key is present in the game state, the check stops here.
            var key = Singleton<ApplicationContainer>.Instance.GlobalConst.ANIM_CROWN_BAR_PLAYED;

            // Если первая последовательность была проведена распоряжается закрыться
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(key))
            {
                return;
            }

            var levelCompleteCount = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete();
            var firstLevelCompleteSequenceHandler = Singleton<ApplicationContainer>.Instance.InGameSequenceHub.GetSequence<FirstEnterLevelCompleteSequenceHandler>();

            // The handler is activated only when at least one level is complete and it can't be
            // started yet; with zero completed levels nothing happens.
            if (levelCompleteCount > 0 && !firstLevelCompleteSequenceHandler.IsSequenceCanBeStarted())
            {
                firstLevelCompleteSequenceHandler.ActivateSequence();
            }
        }

        /// <summary>
        /// Checks in priority order: forced history, then first level, then level complete. The
        /// first one that can start runs, and the rest are skipped. Only when none can start does
        /// the chapter-loaded sequence run, and even then not while it or the level-complete
        /// sequence is already active.
        /// </summary>
        private void ActivateCurrentSequence()
        {
            var sequence = Singleton<ApplicationContainer>.Instance.InGameSequenceHub.GetSequence<ForcedHistorySequenceHandler>();
            var firstLevelSequence = Singleton<ApplicationContainer>.Instance.InGameSequenceHub.GetSequence<FirstEnterLevelCompleteSequenceHandler>();
            var levelCompleteSequence = Singleton<ApplicationContainer>.Instance.InGameSequenceHub.GetSequence<LevelCompleteSequenceHandler>();
            var chapterLoadedSequence = Singleton<ApplicationContainer>.Instance.InGameSequenceHub.GetSequence<ChapterLoadedSequenceHandler>();

            if (sequence.IsSequenceCanBeStarted())
            {
                sequence.RunSequence();
            }
            else
            {
                if (firstLevelSequence.IsSequenceCanBeStarted())
                {
                    firstLevelSequence.RunSequence();
                }
                else
                {
                    if (levelCompleteSequence.IsSequenceCanBeStarted())
                    {
                        levelCompleteSequence.RunSequence();
                    }
                    else
                    {
                        if (!levelCompleteSequence.IsSequenceActive() &&
                            !chapterLoadedSequence.IsSequenceActive())
                        {
                            chapterLoadedSequence.RunSequence();
                        }

                        // Extra popups are considered only in this fallback branch, so they never
                        // open in a call that started a higher-priority sequence.
                        ShowExtraPopupsIfNeeded();
                    }
                }
            }
        }

        private void OnChapterSwitchAnimationFinish()
        {
            OnLoadingFinish(isAnimated: true);
        }

        /// <summary>
        /// Every action needs isActive. The game-start and first-level tutorial keys act only at
        /// step 0, highlighting the first map element and pointing an arrow at it. The next-chapter
        /// key highlights that element at step 0 and removes the highlight at step 1. m_levelsObj
        /// must hold at least one element whenever a matching key arrives.
        /// </summary>
        private void SwitchTutorialObjects(string name, int index, bool isActive)
        {
            if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_GAMESTART || name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_FIRSTLEVEL)
            {
                if (index == 0 /*wait on click*/)
                {
                    if (isActive)
                    {
                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>()
                        {
                            m_levelsObj[0].gameObject
                        });
                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>()
                        {
                            m_levelsObj[0].gameObject
                        });
                    }
                }
            }

            if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_GOTO_NEXT_CHAPTER)
            {
                if (index == 0 /*wait on click*/)
                {
                    if (isActive)
                    {
                        m_levelsObj[0].HighlightMapElementForTutorial();
                    }
                }
                if (index == 1/*navigation end*/)
                {
                    if (isActive)
                    {
                        m_levelsObj[0].UnHighlightMapElementForTutorial();
                    }
                }
            }
        }

        /// <summary>
        /// Nothing is shown until the popup queue reports that it has executed.
        /// </summary>
        private void ShowExtraPopupsIfNeeded()
        {
            if (!Singleton<ApplicationContainer>.Instance.PopupQueueController.IsPopupsExecuted)
            {
                return;
            }

            var levelCount = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete();

            // The crystal popup needs all five conditions at once: the feature is enabled, the
            // completed count equals the configured level, no tutorial is active, the first
            // crystal offer is not recorded yet, and the first out-to-map tutorial key is
            // recorded.
            if (Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.EnableCrystalPopupAfterTutorial &&
                levelCount == Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.CrystalPopupLevelNumber &&
                !Singleton<ApplicationContainer>.Instance.TutorialController.IsActive &&
                !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.CRYSTAL_OFFER_WAS_SHOWN_FIRST) &&
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OUT_TO_MAP_FIRST))
            {
                Singleton<ApplicationContainer>.Instance.PopupShowController.ShowPopup(PopupType.Crystal);
            }

            var waterfallPopupWasShown = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.WATERFALL_POPUP_EXTRA_SHOWN_KEY);
            var isWaterfallOfferAvailable = Singleton<ApplicationContainer>.Instance.WaterfallController.IsOfferAvailable();
            var waterfallStartCondition = levelCount == Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.WFOStartAfterLevel;

            // The waterfall offer opens only at the exact configured level count. Showing it
            // returns early, so the shown key is not written in this call, and the crystal popup
            // may already have been requested above.
            if (isWaterfallOfferAvailable
                && !waterfallPopupWasShown
                && waterfallStartCondition)
            {
                Singleton<ApplicationContainer>.Instance.PopupShowController.ShowPopup(PopupType.WaterfallOffer);
                return;
            }

            // Past the start level, the extra waterfall popup is marked as shown without opening
            // it. With WFOStartAfterLevel 5, a count of 6 stores the key as 1, and later calls
            // skip the offer.
            if (levelCount > Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.WFOStartAfterLevel)
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.WATERFALL_POPUP_EXTRA_SHOWN_KEY, 1);
            }
        }

        /// <summary>
        /// Editor context-menu helper that repositions the stars of every map element.
        /// </summary>
        [ContextMenu("Set Stars Position")]
        private void SetStarsParentPosition()
        {
            foreach (var item in m_levelsObj)
            {
                item.SetStarsParentPosition();
            }
        }

        /// <summary>
        /// Numbers each level as chapter * 12 plus its position in the list: in chapter 2, the
        /// element at i = 3 gets 27.
        /// </summary>
        [ContextMenu("Set Level Number")]
        private void SetLevelNumber()
        {
            for (int i = 0; i < m_levelsObj.Count; i++)
            {
                m_levelsObj[i].SetLevelNumber((m_chapter * 12) + i);
            }
        }
    }
}
