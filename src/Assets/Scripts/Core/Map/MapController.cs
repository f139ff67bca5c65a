/*
 * Keeps one map chapter on screen at a time. It picks the starting chapter from session data and
 * level progress, then loads that chapter's prefab through the resource service, or a locked
 * placeholder, under this transform. Global events drive the rest: stepping to a neighbouring
 * chapter with a slide animation, showing door and puzzle state, and reporting the current chapter
 * number. m_currentChapterNumber and SessionData.CurrentMapChapter are kept in step by most paths.
 * Injection must supply the resource service before Start, and the event subscriptions made in
 * Initialize are removed in OnDestroy.
 */
using System.Collections.Generic;
using Assets.Scripts.ModelsData.DataModelsResource;
using Assets.Scripts.System.Application;
using Cysharp.Threading.Tasks;
using Zenject;
using UnityEngine;

namespace Assets.Scripts.Core.Map
{
    public class MapController : MonoBehaviour
    {
        #region Const

        [SerializeField] private List<GameObject> m_chaptersObject;
        /// <summary>
        /// Slide offset for chapter swaps. It is multiplied by a direction of +1 or -1, so the
        /// incoming chapter starts at shift*direction and the outgoing one leaves toward
        /// -shift*direction.
        /// </summary>
        [SerializeField] private Vector3 m_shift;
        /// <summary>
        /// Instantiated instead of a real chapter prefab when the requested chapter lies beyond the
        /// current puzzle index; it is never given Initialize.
        /// </summary>
        [SerializeField] private GameObject m_ChapterLockedDummy;

        #endregion

        #region Fields

        private Chapter m_currentChapterObject;
        /// <summary>
        /// Holds the outgoing chapter between NextChapter and the end of the slide, so
        /// UnloadPrevChapter can destroy it.
        /// </summary>
        private GameObject m_prevChapterObject;
        private int m_currentChapterNumber;
        
        private IResourceService m_resourceService;
        /// <summary>
        /// Its Name is the prefix of the resource key: chapter n loads Name + (n + 1), so chapter 0
        /// loads Name + "1".
        /// </summary>
        private DataModelsResource.MapBandle m_dataModelResource;

        #endregion

        #region Properties
        /// <summary>
        /// Read from the global constants on every access, not cached.
        /// </summary>
        private float m_chapterSwipeSpeed => ApplicationContainer.Instance.GlobalConst.CHAPTER_SWIPE_SPEED;

        #endregion
        
        #region Construct

        /// <summary>
        /// Zenject calls this during injection; InitChapterAsync depends on both references.
        /// </summary>
        [Inject]
        private void Construct(IResourceService resourceService, DataModelsResource.MapBandle dataModelsResource)
        {
            m_resourceService = resourceService;
            m_dataModelResource = dataModelsResource;
        }
        
        #endregion
        
        #region MonoBehaviour callbacks

        
        
        private void Start()
        {
            Initialize();
        }

        private void OnDestroy()
        {
            // Unsubscribing stops the global events from calling into a destroyed instance.
            UnInitEvent();
        }

        #endregion

        public void Initialize()
        {
            InitEvent();
            // A value of -1 means no chapter has been chosen this session. The start is then the
            // lower of the puzzle and map indices, e.g. puzzle 2 and map 3 give chapter 2.
            if(ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentMapChapter == -1)
            {
                m_currentChapterNumber = Mathf.Min(ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex(), ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex());
                ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentMapChapter = m_currentChapterNumber;
            }
            else if (ApplicationContainer.Instance.DataBaseHolder.SessionData.LoadFromPazzle || ApplicationContainer.Instance.DataBaseHolder.SessionData.LoadFromLevel)
            {
                // Both return flags are cleared so that only the first map load after a puzzle or
                // level reuses the stored chapter.
                ApplicationContainer.Instance.DataBaseHolder.SessionData.LoadFromPazzle = false;
                ApplicationContainer.Instance.DataBaseHolder.SessionData.LoadFromLevel = false;
                m_currentChapterNumber = ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentMapChapter;

            }
            else
            {
                if (m_currentChapterNumber > ApplicationContainer.Instance.GlobalConst.LAST_CHAPTER[ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentSeason])
                {
                    m_currentChapterNumber = ApplicationContainer.Instance.GlobalConst.LAST_CHAPTER[ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentSeason];
                }

                m_currentChapterNumber = Mathf.Min(ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex(), ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex());
                ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentMapChapter = m_currentChapterNumber;
            }
            // Completed count minus one; three completed levels give 2.
            int levelCompleteCount = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() - 1;
            bool isLevelNumberForHistoryScreen = ApplicationContainer.Instance.GlobalConst.LEVEL_CHAPTER_NUMBERS_FOR_HISTORY_SCREEN.Contains(levelCompleteCount);
            // The history is treated as seen when GameState holds HISTORY_END plus the chapter of
            // that level.
            bool histpryComplete = ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.HISTORY_END + ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetChapterByLevelNumber(levelCompleteCount));
            if (isLevelNumberForHistoryScreen && histpryComplete == false)
            { 
                // Rounds up by groups of 12 and subtracts one: 24 gives ceil(2) - 1 = 1, and 25
                // gives ceil(2.08) - 1 = 2.
                m_currentChapterNumber = Mathf.CeilToInt(levelCompleteCount / 12f) - 1;
            }
            // InitChapter is async void, so Initialize returns before the chapter prefab has
            // loaded.
            InitChapter(m_currentChapterNumber);
        }

        private void InitEvent()
        {
            ApplicationContainer.Instance.EventHolder.OnNextChapterEvent += NextChapter;
            ApplicationContainer.Instance.EventHolder.OnLoadMapEvent += ActiveDoors;
            // OnLoadMapEvent feeds both ActiveDoors and SetCurrentChapter, which is why both take
            // the same (int, bool) parameters.
            ApplicationContainer.Instance.EventHolder.OnLoadMapEvent += SetCurrentChapter; 
            ApplicationContainer.Instance.EventHolder.OnUnloadMapEvent += UnloadPrevChapter;
            ApplicationContainer.Instance.EventHolder.OnRequestCurrentOpenedChapterEvent += RequestChapter;
            ApplicationContainer.Instance.EventHolder.OnUnlockChapterItemAfterPuzzleEvent += ActiveMap;
            ApplicationContainer.Instance.EventHolder.OnPuzzleMapOpenCloseEvent += PuzzleOpenCloseAnimation;
        }

        private void UnInitEvent()
        {
            // Unity's null check also covers a container that has already been destroyed, for
            // example during shutdown, when there is nothing left to unsubscribe from.
            if (ApplicationContainer.Instance == null)
            {
                return;
            }
            ApplicationContainer.Instance.EventHolder.OnNextChapterEvent -= NextChapter;
            ApplicationContainer.Instance.EventHolder.OnLoadMapEvent -= ActiveDoors;
            ApplicationContainer.Instance.EventHolder.OnLoadMapEvent -= SetCurrentChapter;
            ApplicationContainer.Instance.EventHolder.OnUnloadMapEvent -= UnloadPrevChapter;
            ApplicationContainer.Instance.EventHolder.OnRequestCurrentOpenedChapterEvent -= RequestChapter;
            ApplicationContainer.Instance.EventHolder.OnUnlockChapterItemAfterPuzzleEvent -= ActiveMap;
            ApplicationContainer.Instance.EventHolder.OnPuzzleMapOpenCloseEvent -= PuzzleOpenCloseAnimation;
        }

        private async void NextChapter(int step, bool isActiveAfterPuzzle = false)
        {
            // The raycast blocker stays on until OnMapChangeAnimationFinish, so input cannot start
            // a second swap mid-slide.
            ApplicationContainer.Instance.EventHolder.OnSetRaycastBlockerActivity(true);
            
            // Captured before InitChapterAsync replaces m_currentChapterObject; otherwise the old
            // chapter would be lost and never destroyed.
            m_prevChapterObject = m_currentChapterObject.gameObject;
        
            m_currentChapterNumber += step;

            // Clamped to the current season's [min, max] pair. With bounds 0 and 5, a step of +1
            // from 5 stays at 5, yet the chapter is still reloaded and animated.
            m_currentChapterNumber = Mathf.Clamp(m_currentChapterNumber,
                ApplicationContainer.Instance.GlobalConst.CHAPTER_MIN_MAX[ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentSeason][0],
                ApplicationContainer.Instance.GlobalConst.CHAPTER_MIN_MAX[ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentSeason][1]);
            ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentMapChapter = m_currentChapterNumber;        
            
            await InitChapterAsync(m_currentChapterNumber, isActiveAfterPuzzle);
            
            // Unity's Mathf.Sign returns 1 for 0, so a step of 0 slides as if moving forward.
            MapChangeAnimation(m_prevChapterObject, m_currentChapterObject.gameObject, (int)Mathf.Sign(step));
        }

        private async void InitChapter(int numberChapter, bool isActiveAfterPuzzle = false)
        {
            await InitChapterAsync(numberChapter, isActiveAfterPuzzle);
        }

        private async UniTask InitChapterAsync(int numberChapter, bool isActiveAfterPuzzle = false)
        {   
            // The number is set in the event, the field and the session before loading, so
            // listeners see the new chapter even while the prefab is still loading.
            ApplicationContainer.Instance.EventHolder.OnSetCurrentChapterNumber(numberChapter);
            m_currentChapterNumber = numberChapter; 
            ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentMapChapter = numberChapter;
            // Chapters after the current puzzle index show the locked placeholder. With puzzle
            // index 3, chapter 4 gets the placeholder and chapter 3 loads Name + "4".
            if (m_currentChapterNumber > ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex())
            {
                m_currentChapterObject = Instantiate(m_ChapterLockedDummy, transform).GetComponent<Chapter>();
            }           
            else
            {
                GameObject obj = await m_resourceService.GetResorce(m_dataModelResource.Name + (numberChapter + 1));
                m_currentChapterObject = Instantiate(obj, transform).GetComponent<Chapter>();
                m_currentChapterObject.Initialize(isActiveAfterPuzzle);
            }
   
            // Only the chapter equal to the puzzle index reports its collected-puzzle count; every
            // other chapter reports false and 0.
            if (m_currentChapterNumber == ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex())
            {
                int puzzleCollected = ApplicationContainer.Instance.DataBaseHolder.Profiles.GetPuzzlesCollectedCount(m_currentChapterNumber);
                ApplicationContainer.Instance.EventHolder.OnCurrentPuzzleSet(true, puzzleCollected);
            }
            else
            {
                ApplicationContainer.Instance.EventHolder.OnCurrentPuzzleSet(false, 0);
            }
        
            // After a puzzle, the map-active signal comes later through
            // OnUnlockChapterItemAfterPuzzleEvent, not here.
            if (!isActiveAfterPuzzle)
            {
                ActiveMap();
            }
            ActiveDoors();

            if (ApplicationContainer.Instance.UIController.Loadingscreen != null)
            {
                // Finishes any open loading screen with an empty callback each time a chapter is
                // built.
                ApplicationContainer.Instance.UIController.Loadingscreen.FinalizeLoading(() => {});
            }
        }

        private void ActiveMap()
        {
            ApplicationContainer.Instance.EventHolder.OnMapActive();
        }

        /// <summary>
        /// Called both by OnUnloadMapEvent and after the slide. Unity's == null is true once the
        /// object is destroyed, so a second call does nothing.
        /// </summary>
        private void UnloadPrevChapter()
        {
            if (m_prevChapterObject != null)
            {
                Destroy(m_prevChapterObject.gameObject);
            }            
        }

        /// <summary>
        /// A negative chapter, including the default -1, stores the current map index instead of
        /// the argument.
        /// </summary>
        private void SetCurrentChapter(int chapter = -1, bool isActiveAfterPuzzle = false)
        {
            if (chapter < 0)
            {
                ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentMapChapter = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex();
                return;
            }
            ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentMapChapter = chapter;
        }

        /// <summary>
        /// Both parameters are ignored; the door state always reflects m_currentChapterNumber. The
        /// puzzle door opens when GameState holds PUZZLE_ASSEMBLY_COMPLETE followed by the chapter
        /// number.
        /// </summary>
        private void ActiveDoors(int coef = 0, bool isActiveAfterPuzzle = false)
        {
            ApplicationContainer.Instance.EventHolder.ActivateDoorOnMap(m_currentChapterNumber);
            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.PUZZLE_ASSEMBLY_COMPLETE + m_currentChapterNumber.ToString()))
            { 
                ApplicationContainer.Instance.EventHolder.OnActivePuzzleDoor(true);
            }
            else
            {
                ApplicationContainer.Instance.EventHolder.OnActivePuzzleDoor(false);
            }
        }

        /// <summary>
        /// Answers OnRequestCurrentOpenedChapterEvent with the number of the chapter currently
        /// built.
        /// </summary>
        private int RequestChapter()
        {
            return m_currentChapterNumber;
        }

        private void MapChangeAnimation(GameObject prev, GameObject next, int direction)
        {
            ApplicationContainer.Instance.EventHolder.IngamePanelElementsMove(true);
            // The new chapter is placed off-screen on the side it enters from before both slides
            // start.
            next.transform.localPosition = Vector3.zero + m_shift * direction;
            // Only the outgoing slide carries the finish callback, so cleanup runs when the
            // previous chapter reaches -shift*direction.
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMove(prev.transform, prev.transform.position, Vector3.zero + m_shift * -direction, m_chapterSwipeSpeed, OnMapChangeAnimationFinish));
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMove(next.transform, Vector3.zero + m_shift * direction, Vector3.zero, m_chapterSwipeSpeed));
        }

        /// <summary>
        /// Releases the input blocker, destroys the previous chapter, restores the in-game panel
        /// elements and announces that the switch is complete.
        /// </summary>
        private void OnMapChangeAnimationFinish()
        {
            ApplicationContainer.Instance.EventHolder.OnSetRaycastBlockerActivity(false);
            UnloadPrevChapter();
            ApplicationContainer.Instance.EventHolder.OnSetRaycastBlockerActivity(false);
            ApplicationContainer.Instance.EventHolder.IngamePanelElementsMove(false);
            ApplicationContainer.Instance.EventHolder.OnChapterSwitchAnimationFinish();
        }

        /// <summary>
        /// Slides the current chapter away from the origin, opposite to sign(step), when the puzzle
        /// opens, and back to the origin when it closes. No speed is passed, unlike
        /// MapChangeAnimation.
        /// </summary>
        private void PuzzleOpenCloseAnimation(int step, bool isOpen)
        {
            if (isOpen)
            {
                StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMove(m_currentChapterObject.transform, Vector3.zero, Vector3.zero + m_shift * -Mathf.Sign(step)));
            }
            else
            {
                StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMove(m_currentChapterObject.transform, Vector3.zero + m_shift * -Mathf.Sign(step), Vector3.zero));
            }
        }
    }
}
