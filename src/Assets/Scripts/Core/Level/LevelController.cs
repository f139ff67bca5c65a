/*
 * Picks and spawns the gameplay level for the current session and keeps it as the one active
 * level. Initialize, called from Start, subscribes to two EventHolder events. It reads the level
 * number, bonus flag and boosts from ApplicationController, fetches the LevelModel and routes its
 * TypeGP and Type strings through LoadForType to one Init method. Each Init method instantiates a
 * prefab under this transform only when no level exists yet, then hands it the model, the boosts
 * and usually the serialized area rectangles. OnDestroy unloads the level and unsubscribes, and
 * AreaRect turns inspector-set bounds into world-space min and max points from the screen size.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Level.Associations;
using Assets.Scripts.Core.Level.AssociativeSeries;
using Assets.Scripts.Core.Level.Cardspot;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.Core.Level.Ice;
using Assets.Scripts.Core.Level.MatchThree;
using Assets.Scripts.Core.Level.Memory;
using Assets.Scripts.Core.Level.Outsider;
using Assets.Scripts.Core.Level.Painting;
using Assets.Scripts.Core.Level.Pepline;
using Assets.Scripts.Core.Level.Sorting;
using Assets.Scripts.Core.Level.Stack;
using Assets.Scripts.Core.Level.Tossing;
using Assets.Scripts.Core.Level.Train;
using Assets.Scripts.Core.Level.Transformation;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using UnityEngine;
using Console = Assets.Scripts.System.Application.Console;

namespace Assets.Scripts.Core.Level
{
    public class LevelController : MonoBehaviour
    {
        /// <summary>
        /// Prefabs, one per level kind, each instantiated by its Init method; a prefab must carry
        /// the matching level component, or GetComponent returns null and the following Initialize
        /// call throws.
        /// </summary>
        [SerializeField] private GameObject m_levelHONewobj;
        [SerializeField] private GameObject m_levelAssociationsObj;
        [SerializeField] private GameObject m_levelAssociativeSeriesObj;
        [SerializeField] private GameObject m_levelPaintingObj;
        [SerializeField] private GameObject m_levelTrainObj;
        [SerializeField] private GameObject m_levelIceObj;
        [SerializeField] private GameObject m_levelStackObj;
        [SerializeField] private GameObject m_levelTossingObj;
        [SerializeField] private GameObject m_levelMemoryObj;
        [SerializeField] private GameObject m_leveMatchThreeObject;
        [SerializeField] private GameObject m_peplineLevelObject;
        [SerializeField] private GameObject m_outsiderLevelObject;
        [SerializeField] private GameObject m_levelTransformationobj;
        [SerializeField] private GameObject m_levelCardspotobj;
        [SerializeField] private GameObject m_levelCardspotBotobj;
        [SerializeField] private GameObject m_levelSortingobj;
        /// <summary>
        /// The active level. Because it is serialized, a level already assigned in the inspector is
        /// reused by the first Init call instead of a prefab being spawned; UnloadLevel clears it.
        /// </summary>
        [SerializeField] private LevelBase m_currentLevel;
        /// <summary>
        /// Area rectangles passed unchanged to every level whose Initialize takes three arguments;
        /// the two-argument Initialize calls never receive them.
        /// </summary>
        [SerializeField] private List<AreaRect> m_itemsAreaShape;

        public LevelBase CurrentLevel => m_currentLevel;

        /// <summary>
        /// Model of the loaded level, or of the chosen sub-level in bonus play; it is set before
        /// LoadForType runs because both the dispatch and every Init method read it.
        /// </summary>
        private LevelModel m_currentLevelModel;
        public LevelModel CurrentLevelModel => m_currentLevelModel;

        private void Start()
        {
            Initialize();
        }

        /// <summary>
        /// Unloads first, then unsubscribes; UnloadLevel returns at once when no level is loaded.
        /// </summary>
        private void OnDestroy()
        {
            UnloadLevel();
            UnInitEvents();
        }
        /// <summary>
        /// Each call runs InitEvents, and C# delegates keep duplicate subscriptions, so calling
        /// this a second time without UnInitEvents in between makes both handlers run twice per
        /// event.
        /// </summary>
        public void Initialize()
        {
            InitEvents();
            // The bonus branch loads the sub-level of LevelNumber picked by BonusLevelIndex; the
            // normal branch loads LevelNumber itself.
            if (ApplicationContainer.Instance.ApplicationController.IsBonus)
            {
                LoadBonuseLevel(ApplicationContainer.Instance.ApplicationController.LevelNumber,
                    ApplicationContainer.Instance.ApplicationController.BonusLevelIndex,
                    ApplicationContainer.Instance.ApplicationController.Boosts);
            }
            else
            {
                LoadLevel(ApplicationContainer.Instance.ApplicationController.LevelNumber,
                    ApplicationContainer.Instance.ApplicationController.Boosts);
            }

        }
        private void InitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnEraseButtonClickEvent += EraseButtonClickAction;
            // This handler returns a Vector2, so the event's delegate type carries a return value
            // that callers of the event receive.
            ApplicationContainer.Instance.EventHolder.OnGetLevelAreaSafePositionEvent += GetLevelAreaSafePosition;
        }
        private void UnInitEvents()
        {
            // Skips unsubscription when the container is already gone, since objects can be
            // destroyed in any order during scene teardown.
            if (ApplicationContainer.Instance == null) return;
            ApplicationContainer.Instance.EventHolder.OnEraseButtonClickEvent -= EraseButtonClickAction;
            ApplicationContainer.Instance.EventHolder.OnGetLevelAreaSafePositionEvent -= GetLevelAreaSafePosition;
        }
        private void LoadLevel(int levelNumber, List<NonConsumableLevelBoostType> boost)
        {
            // Raises the map-unload event before the level model is fetched and the level spawned.
            ApplicationContainer.Instance.EventHolder.OnUnloadMap();
            m_currentLevelModel = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelModel(levelNumber);
            LoadForType(m_currentLevelModel.TypeGP, boost);
        }

        private void LoadBonuseLevel(int levelNumber, int index, List<NonConsumableLevelBoostType> boost)
        {
            ApplicationContainer.Instance.EventHolder.OnUnloadMap();
            // index must address an existing sub-level of the fetched model; that sub-level's own
            // TypeGP and Type then drive the dispatch.
            m_currentLevelModel = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelModel(levelNumber).GetSubLevels()[index];
            LoadForType(m_currentLevelModel.TypeGP, boost);
        }

        /// <summary>
        /// Dispatches on two strings: type, the model's TypeGP, picks the family and the model's
        /// Type picks the level within it. A TypeGP that matches no case does nothing and leaves no
        /// level loaded, while an unknown Type inside the HiddenObject family is only logged.
        /// </summary>
        private void LoadForType(string type, List<NonConsumableLevelBoostType> boost)
        {
            switch (type)
            {
                case "HiddenObject":
                    switch (m_currentLevelModel.Type)
                    {
                        case "ice": InitIce(boost); break;
                        case "associations": InitAssociations(boost); break;
                        case "associativeSeries": InitAssociativeSeries(boost); break;
                        case "painting":
                        case "paintingTripples": InitPainting(boost); break;
                        case "train":
                        case "trainHalf": InitTrain(boost); break;
                        case "stack":
                        case "stackTripples":
                        case "stackTripplespairs":
                        case "stackHalves": InitStack(boost); break;
                        case "tossing":
                        case "tossingHalves": InitTossing(boost); break;
                        case "pairs":
                        case "tripples":
                        case "tripplespairs":

                            // Pair and triple levels become sorting levels when the model lists
                            // boxes; for example, Type "pairs" with two boxes goes to InitSorting
                            // and with no boxes goes to InitHONew.
                            if (m_currentLevelModel.Boxes.Count > 0)
                            {
                                InitSorting(boost);
                            }
                            else
                            {
                                InitHONew(boost);
                            }

                            break;
                        case "transformation":
                        case "transformationTripples":
                        case "transformationTripplespairs": InitTransformation(boost); break;
                        case "halves":
                        case "bigsmall": InitHONew(boost); break;
                        case "cardspot":
                            // A positive BotSpeed selects the versus-bot cardspot prefab; zero or
                            // a negative value selects the solo one.
                            if (m_currentLevelModel.BotSpeed > 0)
                            {
                                InitCardspotBot(boost);
                            }
                            else
                            {
                                InitCardspot(boost);
                            }

                            break;
                        default:
                            Console.LOG("Try to load unknown leveltype");
                            break;
                    }
                    break;
                // Only logs an error; no level is spawned for this family.
                case "MatchThree":
                    
                    //Отключение мода
                    Debug.LogError($"Matchtree mode permanently disabled");
                    
                    break;
                // Each Type is tested by its own if rather than else-if. The memory, pepline and
                // matchthree types only log, and only the three outsider types spawn a level.
                case "All":
                    if (m_currentLevelModel.Type == "memory")
                    {
                        //Отключение мода
                        Debug.LogError($"Memory mode permanently disabled");
                    }

                    if (m_currentLevelModel.Type == "pepline")
                    {
                        //Отключение мода
                        Debug.LogError($"Pepline mode permanently disabled");
                    }
                        
                    if (m_currentLevelModel.Type == "matchthree")
                    {
                        //Отключение мода
                        Debug.LogError($"Matchtree mode permanently disabled");
                    }
                        
                    if (m_currentLevelModel.Type == "outsiderEasy" ||
                        m_currentLevelModel.Type == "outsider" ||
                        m_currentLevelModel.Type == "outsiderHard")
                        InitOutsider(boost);
                    
                    break;
            }
        }

        /// <summary>
        /// Reuses m_currentLevel when it is set, so it must already be a LevelHONew. The as-cast
        /// gives null for any other type and the Initialize call would then throw. The same rule
        /// holds for every Init method below.
        /// </summary>
        private void InitHONew(List<NonConsumableLevelBoostType> boost)
        {
            if (m_currentLevel == null)
                m_currentLevel = Instantiate(m_levelHONewobj, transform).GetComponent<LevelHONew>();
            (m_currentLevel as LevelHONew).Initialize(m_currentLevelModel, boost, m_itemsAreaShape);
        }

        private void InitAssociations(List<NonConsumableLevelBoostType> boost)
        {
            if (m_currentLevel == null)
                m_currentLevel = Instantiate(m_levelAssociationsObj, transform).GetComponent<LevelAssociations>();
            (m_currentLevel as LevelAssociations).Initialize(m_currentLevelModel, boost, m_itemsAreaShape);
        }

        private void InitAssociativeSeries(List<NonConsumableLevelBoostType> boost)
        {
            if (m_currentLevel == null)
                m_currentLevel = Instantiate(m_levelAssociativeSeriesObj, transform).GetComponent<LevelAssociativeSeries>();
            (m_currentLevel as LevelAssociativeSeries).Initialize(m_currentLevelModel, boost, m_itemsAreaShape);
        }

        private void InitPainting(List<NonConsumableLevelBoostType> boost)
        {
            if (m_currentLevel == null)
                m_currentLevel = Instantiate(m_levelPaintingObj, transform).GetComponent<LevelPainting>();
            (m_currentLevel as LevelPainting).Initialize(m_currentLevelModel, boost, m_itemsAreaShape);
        }

        private void InitTrain(List<NonConsumableLevelBoostType> boost)
        {
            if (m_currentLevel == null)
                m_currentLevel = Instantiate(m_levelTrainObj, transform).GetComponent<LevelTrain>();
            (m_currentLevel as LevelTrain).Initialize(m_currentLevelModel, boost, m_itemsAreaShape);
        }

        private void InitIce(List<NonConsumableLevelBoostType> boost)
        {
            if (m_currentLevel == null)
                m_currentLevel = Instantiate(m_levelIceObj, transform).GetComponent<LevelIce>();
            (m_currentLevel as LevelIce).Initialize(m_currentLevelModel, boost, m_itemsAreaShape);
        }

        private void InitStack(List<NonConsumableLevelBoostType> boost)
        {
            if (m_currentLevel == null)
                m_currentLevel = Instantiate(m_levelStackObj, transform).GetComponent<LevelStack>();
            (m_currentLevel as LevelStack).Initialize(m_currentLevelModel, boost, m_itemsAreaShape);
        }

        private void InitTossing(List<NonConsumableLevelBoostType> boost)
        {
            if (m_currentLevel == null)
                m_currentLevel = Instantiate(m_levelTossingObj, transform).GetComponent<LevelTossing>();
            (m_currentLevel as LevelTossing).Initialize(m_currentLevelModel, boost, m_itemsAreaShape);
        }

        private void InitTransformation(List<NonConsumableLevelBoostType> boost)
        {
            if (m_currentLevel == null)
                m_currentLevel = Instantiate(m_levelTransformationobj, transform).GetComponent<LevelTransformation>();
            (m_currentLevel as LevelTransformation).Initialize(m_currentLevelModel, boost, m_itemsAreaShape);
        }

        private void InitCardspot(List<NonConsumableLevelBoostType> boost)
        {
            if (m_currentLevel == null)
                m_currentLevel = Instantiate(m_levelCardspotobj, transform).GetComponent<LevelCardspot>();
            (m_currentLevel as LevelCardspot).Initialize(m_currentLevelModel, boost, m_itemsAreaShape);
        }

        private void InitCardspotBot(List<NonConsumableLevelBoostType> boost)
        {
            if (m_currentLevel == null)
                m_currentLevel = Instantiate(m_levelCardspotBotobj, transform).GetComponent<LevelCardspotVSBot>();
            (m_currentLevel as LevelCardspotVSBot).Initialize(m_currentLevelModel, boost, m_itemsAreaShape);
        }

        private void InitSorting(List<NonConsumableLevelBoostType> boost)
        {
            if (m_currentLevel == null)
                m_currentLevel = Instantiate(m_levelSortingobj, transform).GetComponent<LevelSorting>();
            (m_currentLevel as LevelSorting).Initialize(m_currentLevelModel, boost, m_itemsAreaShape);
        }

        private void InitMatchThree(List<NonConsumableLevelBoostType> boost)
        {
            if (m_currentLevel == null)
                m_currentLevel = Instantiate(m_leveMatchThreeObject, transform).GetComponent<LevelMatchThree>();
            // Calls the two-argument Initialize declared on LevelBase, so no cast is made and no
            // area rectangles are passed; the memory and pepline methods below do the same.
            m_currentLevel.Initialize(m_currentLevelModel, boost);
        }

        private void InitMemory(List<NonConsumableLevelBoostType> boost)
        {
            if (m_currentLevel == null)
                m_currentLevel = Instantiate(m_levelMemoryObj, transform).GetComponent<LevelMemory>();
            m_currentLevel.Initialize(m_currentLevelModel, boost);
        }

        private void InitPepline(List<NonConsumableLevelBoostType> boost)
        {
            if (m_currentLevel == null)
                m_currentLevel = Instantiate(m_peplineLevelObject, transform).GetComponent<LevelPepline>();
            m_currentLevel.Initialize(m_currentLevelModel, boost);
        }

        private void InitOutsider(List<NonConsumableLevelBoostType> boost)
        {
            if (m_currentLevel == null)
                m_currentLevel = Instantiate(m_outsiderLevelObject, transform).GetComponent<LevelOutsider>();
            (m_currentLevel as LevelOutsider).Initialize(m_currentLevelModel, boost, m_itemsAreaShape);
        }

        /// <summary>
        /// Handler for the erase button; a level must be loaded, since m_currentLevel is
        /// dereferenced without a null check.
        /// </summary>
        private void EraseButtonClickAction()
        {
            // When the level refuses erase, only the no_hint sound plays and no erase event is
            // raised.
            if (m_currentLevel.CanUseErase())
            {
                // The game-state key is the tutorial step prefix with "114" appended. Once the key
                // is stored, later presses go straight to OnEraseActivate, so the tutorial events
                // fire only on the first accepted press.
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 114.ToString()))
                {
                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 114.ToString(), 1);
                    ApplicationContainer.Instance.EventHolder.OnCloseStepTutorial();
                    ApplicationContainer.Instance.EventHolder.OnShowMatchThreeTutorial();
                }
                ApplicationContainer.Instance.EventHolder.OnEraseActivate();
            }
            else
                ApplicationContainer.Instance.AudioController.PlaySound("no_hint");
        }

        /// <summary>
        /// Repeat calls return at the guard, because the first call nulls m_currentLevel.
        /// UnloadData runs while the level object still exists, and Destroy then removes it at the
        /// end of the frame. Both references are cleared so the next Init call spawns a fresh
        /// prefab.
        /// </summary>
        public void UnloadLevel()
        {
            if (m_currentLevel == null) return;
            m_currentLevel.UnloadData();
            Destroy(m_currentLevel.gameObject);
            m_currentLevel = null;
            m_currentLevelModel = null;
        }

        /// <summary>
        /// Only hidden-object family levels (LevelHOBase) can answer. With any other level, or
        /// none, since is yields false for null, the caller gets Vector2.zero, which it cannot tell
        /// apart from a real position at the origin.
        /// </summary>
        private Vector2 GetLevelAreaSafePosition(LevelItem element)
        {
            if (m_currentLevel is LevelHOBase hoLevel)
            {
                return hoLevel.GetAreaSafePosition(element);
            }

            return Vector2.zero;
        }

        /// <summary>
        /// Serializable so the inspector can edit the private fields; the usable bounds are those
        /// in m_minPointReal and m_maxPointReal after UpdateCashe has run.
        /// </summary>
        [global::System.Serializable]
        internal class AreaRect
        {
            /// <summary>
            /// Inspector-set bounds: on a screen-relative axis they are offsets from the screen
            /// edge, otherwise absolute world coordinates.
            /// </summary>
            [SerializeField] private Vector2 m_minPoint;
            [SerializeField] private Vector2 m_maxPoint;
            /// <summary>
            /// Replacement bounds for both axes, used instead of the computed ones when X is
            /// screen-relative and the aspect ratio is at or below IPAD_ASPECT_RATIO.
            /// </summary>
            [SerializeField] private Vector2 m_ipadMinPoint;
            [SerializeField] private Vector2 m_ipadMaxPoint;
            [SerializeField] private bool m_screenRelativeX;
            [SerializeField] private bool m_screenRelativeY;
            [SerializeField] private bool m_optinalDisabled;
            /// <summary>
            /// When set, a screen-relative X range is narrowed by IPHONE_X_PIXEL_AREA_OFFSET on
            /// each side, on screens at least IPHONE_X_RESOLUTION.x pixels wide.
            /// </summary>
            [SerializeField] private bool m_extramargin;

            public bool OptianalDisabled
            {
                get => m_optinalDisabled;
                set => m_optinalDisabled = value;
            }

            /// <summary>
            /// World-space screen edges, recomputed on each UpdateCashe call and used only there.
            /// </summary>
            private Vector2 m_screenMinPoint;
            private Vector2 m_screenMaxPoint;

            private Vector2 m_minPointReal;
            public Vector2 MinPoint => m_minPointReal;

            private Vector2 m_maxPointReal;
            public Vector2 MaxPoint => m_maxPointReal;

            /// <summary>
            /// Min and max of one axis packed into a Vector2, with x holding the lower bound and y
            /// the upper.
            /// </summary>
            public Vector2 BoundX => new Vector2(m_minPointReal.x, m_maxPointReal.x);
            public Vector2 BoundY => new Vector2(m_minPointReal.y, m_maxPointReal.y);

            /// <summary>
            /// These read ApplicationContainer on every access, so the container must exist
            /// whenever UpdateCashe runs.
            /// </summary>
            private float m_currentAspectRatio => ApplicationContainer.Instance.AspectRatio;
            private float m_ipadAspectRatio => ApplicationContainer.Instance.GlobalConst.IPAD_ASPECT_RATIO;

            private float m_iphoneXPixelOffset => ApplicationContainer.Instance.GlobalConst.IPHONE_X_PIXEL_AREA_OFFSET;
            private float m_iphoneXWidth => ApplicationContainer.Instance.GlobalConst.IPHONE_X_RESOLUTION.x;

            /// <summary>
            /// Runs UpdateCashe with the screen size at construction time, so the result reflects
            /// whatever field values the object holds at that moment.
            /// </summary>
            public AreaRect()
            {
                UpdateCashe(new Vector2(Screen.width, Screen.height));
            }

            public void UpdateCashe(Vector2 screen)
            {
                // The half-height is fixed at 5.4 and the half-width scales with the
                // width-to-height ratio. For a 1920 by 1080 screen, x spans -9.6 to 9.6 and y
                // spans -5.4 to 5.4.
                m_screenMinPoint = new Vector2(screen.x / screen.y * -5.4f, -5.4f);
                m_screenMaxPoint = new Vector2(screen.x / screen.y * 5.4f, 5.4f);

                float pointX = 0;
                if (m_screenRelativeX)
                {
                    // Offset from the left edge; in the 1920 by 1080 example with m_minPoint.x of
                    // 1, pointX becomes -8.6.
                    pointX = m_screenMinPoint.x + m_minPoint.x;

                    // This check reads Screen.width directly, not the screen argument, and adds
                    // the margin only when m_extramargin is set.
                    if (Screen.width >= m_iphoneXWidth && m_extramargin)
                    {
                        pointX += m_iphoneXPixelOffset;
                    }
                }
                else
                    pointX = m_minPoint.x;

                float pointY = 0;
                if (m_screenRelativeY)
                    pointY = m_screenMinPoint.y + m_minPoint.y;
                else
                    pointY = m_minPoint.y;

                m_minPointReal = new Vector2(pointX, pointY);

                if (m_screenRelativeX)
                {
                    // Mirror of the min side: an offset from the right edge. The extra margin is
                    // subtracted here, so both edges move inward by the same amount.
                    pointX = m_screenMaxPoint.x + m_maxPoint.x;

                    if (Screen.width >= m_iphoneXWidth && m_extramargin)
                    {

                        pointX -= m_iphoneXPixelOffset;
                    }
                }
                else
                    pointX = m_maxPoint.x;

                // Same rule as the min side: an offset from the bottom or top edge only when Y is
                // screen-relative.
                if (m_screenRelativeY)
                    pointY = m_screenMaxPoint.y + m_maxPoint.y;
                else
                    pointY = m_maxPoint.y;
                m_maxPointReal = new Vector2(pointX, pointY);

                // Replaces both axes, Y included, with the iPad points, discarding everything
                // computed above. When X is not screen-relative, the computed bounds stay even at
                // an iPad-like ratio.
                if (m_screenRelativeX && m_currentAspectRatio <= m_ipadAspectRatio)
                {
                    m_minPointReal = m_ipadMinPoint;
                    m_maxPointReal = m_ipadMaxPoint;
                }
            }
        }
    }
}
