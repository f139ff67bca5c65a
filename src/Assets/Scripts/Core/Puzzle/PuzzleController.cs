/*
 * Loads the current chapter's puzzle map through the resource service, hosts it under this object,
 * and decides whether a tap on the map continues the core loop. Initialize takes the chapter from
 * the saved puzzle index, instantiates the map, and passes it the collected count and two
 * callbacks. It then adds a swipe component and a background. Shared events raised by the map and
 * other code drive tap gating, unloading, and switching swipe off while a piece is dragged. The
 * pointer handlers tell taps from swipes by the horizontal drag summed between pointer-ups.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Puzzle;
using Assets.Scripts.Core.SwipeVisuals;
using Assets.Scripts.DataTools;
using Assets.Scripts.ModelsData.DataModelsResource;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Handler.Implementation;
using Zenject;
using I2.Loc;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.U2D;

namespace Assets.Scripts.Core.Puzzle
{
    public class PuzzleController : MonoBehaviour, IPointerUpHandler, IDragHandler
    {
        [SerializeField]
        private List<GameObject>    m_mapPuzzlesObject;

        [SerializeField]
        private BoxCollider2D       m_button;

        private MapPuzzles          m_mapPuzzles;
        private Action              m_activateChapterItemEvent;
        /// <summary>
        /// Stays -1 until Initialize reads the current puzzle index.
        /// </summary>
        private int                 m_currentPuzzle = -1;
        private bool                m_dragEnabled   = true;
        private bool                m_clickEnabled  = true;
        /// <summary>
        /// Set when OnPuzzleFinishedEvent arrives; the next pointer-up is then used to clear it
        /// instead of counting as a tap.
        /// </summary>
        private bool                m_clickByPuzzlePiece;
        /// <summary>
        /// Net horizontal drag since the last pointer-up; a nonzero value means the gesture was a
        /// swipe.
        /// </summary>
        private float               m_dragLength;
        /// <summary>
        /// These properties read GlobalConst on each access.
        /// </summary>
        private float               m_freeSwipeOffset                   { get { return Singleton<ApplicationContainer>.Instance.GlobalConst.FREE_PUZZLE_SWIPE_OFFSET;  } }
        private float               m_minPuzzleSwipeOffset              { get { return Singleton<ApplicationContainer>.Instance.GlobalConst.MIN_PUZZLE_SWIPE_OFFSET;   } }
        private string              m_coreloopClickSound                { get { return Singleton<ApplicationContainer>.Instance.GlobalConst.CORELOOP_SOUND;             } }
        private float               m_fullHDAspectRatio                 { get { return Singleton<ApplicationContainer>.Instance.GlobalConst.FULL_HD_ASPECT_RATIO;       } }

        private SwipeComponent      m_swipeComponent;
        private SpriteRenderer      m_bgItem;
        private GameObject          m_blackBackground;
        
        private IResourceService    m_resourceService;
        private DataModelsResource.PazzleBundl m_dataModelResource;

        [Zenject.Inject]
        private void Construct(IResourceService resourceService, DataModelsResource.PazzleBundl dataModelsResource, MysteryBalloonHandler mysteryBalloonHandler)
        {
            m_resourceService = resourceService;
            m_dataModelResource = dataModelsResource;
        }
        
        void Start()
        {
            Initialize();
        }

        /// <summary>
        /// Because this is async void, Start does not wait for it, and the events are subscribed
        /// only at the end, after the map has loaded. The resource name is the model name plus the
        /// one-based chapter, so index 0 loads Name + "1".
        /// </summary>
        public async void Initialize()
        {
            m_currentPuzzle                                                                 = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex(); 
            // The session stores the chapter one-based.
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentMapChapter = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() + 1;
            
            var puzzlesCollected                                                                 = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetPuzzlesCollectedCount(m_currentPuzzle);
            // Chapters below the season's last chapter load and report the puzzle as active.
            // Season 2's last chapter also loads but reports the puzzle as inactive. Any other
            // index leaves the map null.
            if (m_currentPuzzle < Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_CHAPTER[Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason])
            {
                var puzzle = await m_resourceService.GetResorce(m_dataModelResource.Name + (m_currentPuzzle + 1));
                m_mapPuzzles                                                                = Instantiate(puzzle, transform).GetComponent<MapPuzzles>();
                m_mapPuzzles.Initialize(m_currentPuzzle, puzzlesCollected, OnAllPuzzlesPlaced, OnFadeFinish);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnPuzzleActive(true);
            }
            else if(Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason == 2
                    && m_currentPuzzle == Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_CHAPTER[Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason])
            {
                var puzzle = await m_resourceService.GetResorce(m_dataModelResource.Name + (m_currentPuzzle + 1));
                m_mapPuzzles                                                                = Instantiate(puzzle, transform).GetComponent<MapPuzzles>();
                m_mapPuzzles.Initialize(m_currentPuzzle, puzzlesCollected, OnAllPuzzlesPlaced, OnFadeFinish);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnPuzzleActive(false);
            }
            // Without a map, nothing else is set up: no swipe component, background or event
            // subscriptions.
            if (m_mapPuzzles == null)
            {
                return;
            }
            m_bgItem                                                                        = m_mapPuzzles.gameObject.GetComponent<SpriteRenderer>();
            m_swipeComponent                                                                = gameObject.AddComponent<SwipeComponent>();
            m_swipeComponent.Initialize(m_bgItem);
            // The background prefab is parented here and moved to the map sprite's position, so it
            // is destroyed along with this object.
            var bg                                                                          = (GameObject)Resources.Load("Prefabs/Application/Levels/Puzzles/PuzzleSwipePrefabs/BackgroundPrefab");
            m_blackBackground = Instantiate(bg);
            m_blackBackground.transform.parent = transform;
            m_blackBackground.transform.position = m_bgItem.transform.position;

            // The skip button is enabled only when every piece has been collected.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetActiveSkipPuzzleButton(
                puzzlesCollected == Singleton<ApplicationContainer>.Instance.GlobalConst.TOTAL_PUZZLE_PIECES);
            // Sets the initial gate: taps continue the loop only if all collected pieces are
            // already placed.
            OnPuzzleCoreLoopClickActivate(false);
            InitEvents();
        }

        private void InitEvents()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnPuzzleFinishedEvent += OnPuzzleCoreLoopClickActivate;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnUnloadPuzzleEvent += OnFadeFinish;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnStartPuzzleDragEvent += DisableDrag;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnEndPuzzleDragEvent += EnableDrag;
        }

        private void UninitEvents()
        {
            if (Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }
            Singleton<ApplicationContainer>.Instance.EventHolder.OnPuzzleFinishedEvent -= OnPuzzleCoreLoopClickActivate;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnUnloadPuzzleEvent -= OnFadeFinish;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnStartPuzzleDragEvent -= DisableDrag;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnEndPuzzleDragEvent -= EnableDrag;
        }

        /// <summary>
        /// Raises the core-loop click without the tutorial, gate or sound handling of OnPointerUp.
        /// </summary>
        public void OnPuzzleCoreLoopClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnPuzzleButtonCoreLoopClick();
        }

        /// <summary>
        /// The default of true comes from OnPuzzleFinishedEvent. Taps are enabled when the map's
        /// placed count equals this chapter's collected count; for example, 4 of 4 placed enables
        /// them and 3 of 4 does not.
        /// </summary>
        private void OnPuzzleCoreLoopClickActivate(bool clickByPuzzle = true)
        {
            m_clickEnabled              = m_mapPuzzles.GetPlacedPuzzles() == Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetPuzzlesCollectedCount(m_currentPuzzle);
            m_clickByPuzzlePiece        = clickByPuzzle;
        }

        /// <summary>
        /// MapPuzzles calls this once the piece total is reached. It saves the puzzle as complete,
        /// stops the music, swaps the puzzle panel for the map loading panel, and marks three
        /// puzzle tutorials complete.
        /// </summary>
        private void OnAllPuzzlesPlaced()
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.SetPuzzleAsComplete(m_currentPuzzle);
            Singleton<ApplicationContainer>.Instance.AudioController.StopMusic();
            Singleton<ApplicationContainer>.Instance.EventHolder.DiasablePuzzlePanel();
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowLoadingMapPanel();
            Singleton<ApplicationContainer>.Instance.TutorialController.SetAsComplete(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_NOTCOMPLETEPUZZLE);
            Singleton<ApplicationContainer>.Instance.TutorialController.SetAsComplete(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_HALFCOMPLETEPUZZLE);
            Singleton<ApplicationContainer>.Instance.TutorialController.SetAsComplete(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_SBALLTASKCOMPLETE);

        }

        /// <summary>
        /// Runs on OnUnloadPuzzleEvent. The null check covers chapters for which no map was loaded.
        /// </summary>
        private void OnFadeFinish()
        {
            if (m_mapPuzzles != null)
            {
                Destroy(m_mapPuzzles.gameObject);
            }
        }

        private void OnDestroy()
        {
            UninitEvents();
        }
        
      
        /// <summary>
        /// Only horizontal movement is added to the total.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            m_dragLength += eventData.delta.x;
        }
      
        /// <summary>
        /// A drag whose summed x is nonzero is a swipe and only resets the total. A drag that
        /// returns exactly to its start sums to 0 and counts as a tap. A tap continues the loop
        /// only outside the tutorial, with taps enabled and no pending piece-finish. Otherwise a
        /// pending piece-finish flag is cleared by re-evaluating the gate with false.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (m_dragLength != 0)
            {
                m_dragLength = 0;
                return;
            }
            
            if (!Singleton<ApplicationContainer>.Instance.TutorialController.IsActive && m_clickEnabled && !m_clickByPuzzlePiece)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnPuzzleButtonCoreLoopClick();
                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound(m_coreloopClickSound);
            }
            else if (m_clickByPuzzlePiece)
            {
                OnPuzzleCoreLoopClickActivate(false);
            }
        }

        /// <summary>
        /// Raised when a piece starts being dragged, so the map does not swipe under it; EnableDrag
        /// restores swiping when the drag ends.
        /// </summary>
        private void DisableDrag()
        {
            m_swipeComponent.SetDragEnabled(false);
            m_dragEnabled   = false;
        }

        private void EnableDrag()
        {
            m_swipeComponent.SetDragEnabled(true);
            m_dragEnabled   = true;
        }
    }
}
