/*
 * Runs a pair-matching level with ice blocks, ammo pickups and a cannon on top of LevelHOBase.
 * Initialize picks the tool sprites, starts music and calls StartLevel, which builds the board
 * through IceBuilder, resets the shot state and creates the reusable effect objects. Clicks arrive
 * in OnItemActive: ammo raises m_ammoCount, a shot at ice while aiming spends three, and any other
 * element is matched once every member of its group in m_currentObjectives is active. A match
 * removes the group and then runs scoring and CheckComplete, which wins when no objectives remain
 * and loses when the timer reads zero. A tutorial advances through m_tutorPhase as ammo and aiming
 * reach set counts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.Core.Level.Ice
{
    internal class LevelIce : LevelHOBase
    {
        #region variables

        [SerializeField]
        private Transform m_toolParent = null;
        [SerializeField]
        private List<SpriteAtlas> m_toolsAtlas = null;
        [SerializeField]
        private SpriteAtlas m_colorAtlas = null;
        [SerializeField]
        private GameObject m_icePrefab = null;
        [SerializeField]
        private GameObject m_ammoPrefab = null;
        [SerializeField]
        private List<Sprite> m_spriteCristal = null;
        [SerializeField]
        private Sprite m_dinamitSprite = null;

        [SerializeField]
        private GameObject m_commonPrefab = null;
        [SerializeField]
        private GameObject m_leavesPrefab = null;

        [SerializeField]
        private Texture2D m_aimRed = null;
        [SerializeField]
        private Texture2D m_aimGreen = null;

        [SerializeField]
        private GameObject m_icebreackEffect = null;
        [SerializeField]
        private GameObject m_icebreackCannonProjectile = null;

        [SerializeField]
        private AudioClip m_ammoTakeSound = null;
        [SerializeField]
        private AudioClip m_cannonLoadSound = null;
        [SerializeField]
        private AudioClip m_cannonShotSound = null;

        /// <summary>
        /// Sprites of the single atlas chosen by the level's first group; used for non-color
        /// builds.
        /// </summary>
        private Sprite[] m_toolArr;
        /// <summary>
        /// Color sprites sorted by name; used instead of m_toolArr when the level IsColor.
        /// </summary>
        private List<Sprite> m_toolColorList;

        /// <summary>
        /// Filled by the builder as an out value, then emptied in BuildIce; CheckComplete needs it
        /// empty to win.
        /// </summary>
        private List<HO_Element[]> m_instants;
        /// <summary>
        /// Each array is one group of elements sharing a KeyPair. A matched group is removed here,
        /// and hints, bot hints and random moves read only what is left.
        /// </summary>
        private List<HO_Element[]> m_currentObjectives;
        private List<IceElement> m_iceInstants;
        /// <summary>
        /// Collected ammo is removed here when its flight ends; the tutorial addresses entries 0 to
        /// 2 by index.
        /// </summary>
        private List<AmmoElement> m_ammoInstants;

        private IceBuilder m_builder;
        private BotController m_botController;

        private int m_playerScore;
        private int m_botScore;
        private int m_aimScoreForBot;

        private bool m_isSiluetCalculationBlocked = false;

        /// <summary>
        /// -1 means no tutorial, 0 means prepared, and 1 to 4 are set by TutorialStep as each step
        /// is shown.
        /// </summary>
        private int m_tutorPhase = -1;

        private bool m_levelComplete = false;

        private bool m_animationInProgress = false;

        private float borderLeft;
        private float borderRight;

        private bool m_aimMode = false;

        /// <summary>
        /// Goes up by one for each pickup and down by three for each cannon shot; the value 3
        /// triggers the load sound and the tutorial checks.
        /// </summary>
        private int m_ammoCount = 0;
        /// <summary>
        /// Changes only while aiming, following the cursor entering or leaving an ice element.
        /// </summary>
        private bool m_aimIce = false;
        private bool m_shootInProgress = false;

        /// <summary>
        /// Stopped in OnRestart so a running shot sequence does not outlive the board it was
        /// started on.
        /// </summary>
        private Coroutine m_shootAnimationSequence = null;

        /// <summary>
        /// Created once and reused across restarts; StartLevel hides both objects each time.
        /// </summary>
        private GameObject m_iceEffectInst = null;
        private GameObject m_cannonProjectileInst = null;

        #endregion

        #region methods

        internal override void Initialize(LevelModel levelModel, List<NonConsumableLevelBoostType> boost, List<LevelController.AreaRect> areas)
        {
            base.Initialize(levelModel, boost, areas);

            // Example: Groups[0] = 5 with three atlases gives index 2, and a negative group gives
            // index 0.
            int atlasIndex = Mathf.Clamp(levelModel.Groups[0], 0, m_toolsAtlas.Count - 1);
            m_toolArr = new Sprite[m_toolsAtlas[atlasIndex].spriteCount];
            m_toolsAtlas[atlasIndex].GetSprites(m_toolArr);

            Sprite[] arr = new Sprite[m_colorAtlas.spriteCount];
            m_colorAtlas.GetSprites(arr);
            m_toolColorList = new List<Sprite>(arr);
            // Sorting by name fixes the list order regardless of the order in which GetSprites
            // returns the sprites.
            m_toolColorList.Sort(Singleton<ApplicationContainer>.Instance.Utility.SpriteByNameComparer);

            AudioController ac = Singleton<ApplicationContainer>.Instance.AudioController;
            List <string> tracks = new List<string>();
            tracks.Add(MusicTrackList.ho_play_1.ToString());
            tracks.Add(MusicTrackList.ho_play_2.ToString());
            tracks.Add(MusicTrackList.ho_play_3.ToString());
            ac.PlaySelectedRandomLevelMusic(tracks);

            // The state must be InProgress before StartLevel, because CheckComplete ignores every
            // other state.
            m_currentState = LevelBase.GameState.InProgress;
            StartLevel();
        }

        /// <summary>
        /// Every handler added here is removed again in UninitEvents. A finished bomb restarts
        /// random movement, a closed constraint re-runs the completion check, and a closed tutorial
        /// step resumes the timer.
        /// </summary>
        protected override void InitEvents()
        {
            base.InitEvents();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCristalFaundEvent += OnCristalFound;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnBombDoneEvent += RestartRandomMove;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCardLevelCompleteEvent += OnComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnConstraintCloseEvent += CheckComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnIceElementMouceEnterEvent += OnIceElementMouseEnter;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnIceElementMouceExitEvent += OnIceElementMouseExit;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorialEvent += ResumeTime;
        }

        protected override void UninitEvents()
        {
            // If the singleton is already gone, nothing is unsubscribed, and that includes the
            // base class events.
            if (Singleton<ApplicationContainer>.Instance == null) return;

            base.UninitEvents();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCristalFaundEvent -= OnCristalFound;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnBombDoneEvent -= RestartRandomMove;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCardLevelCompleteEvent -= OnComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnConstraintCloseEvent -= CheckComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnIceElementMouceEnterEvent -= OnIceElementMouseEnter;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnIceElementMouceExitEvent -= OnIceElementMouseExit;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorialEvent -= ResumeTime;
        }

        /// <summary>
        /// Also reached from OnRestart through the loading screen callback, so every per-run flag
        /// is reset before the board is rebuilt.
        /// </summary>
        protected override void StartLevel()
        {
            base.StartLevel();

            m_levelComplete = false;
            m_aimMode = false;
            m_shootInProgress = false;
            m_loseLevelLocked = false;

            m_ammoCount = 0;

            // A fresh builder per run keeps GetRandomPosition and GetCheckedPosition tied to the
            // current board.
            m_builder = new IceBuilder();
            BuildIce();
            // Must follow BuildIce, because the tutorial preparation indexes the newly built ammo
            // and ice lists.
            BuildLevelComplete();

            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangePairInIngamePanel(m_hitCount);

            // The effect objects are instantiated only once under m_toolParent and are reused
            // after that.
            if (m_iceEffectInst == null)
            {
                m_iceEffectInst = Instantiate(m_icebreackEffect, Vector3.zero, Quaternion.identity, m_toolParent);
            }
            m_iceEffectInst.SetActive(false);

            if (m_cannonProjectileInst == null)
            {
                m_cannonProjectileInst = Instantiate(m_icebreackCannonProjectile, Vector3.zero, Quaternion.identity, m_toolParent);
            }
            m_cannonProjectileInst.SetActive(false);

            InitTimers();
        }

        private void BuildIce()
        {
            // BuildIce fills m_instants with pairs, moves them all into m_currentObjectives, then
            // clears m_instants. After this, m_instants stays empty for the completion check;
            // random moves pick from m_currentObjectives.
            m_currentObjectives = new List<HO_Element[]>();
            // Both builder calls fill the same out lists and update the leaves list and grid by
            // ref; only the sprite source differs.
            if (m_currentLevelModel.IsColor)
            {
                m_builder.BuildIceColor(m_currentLevelModel, m_toolColorList, m_levelItemObj, m_icePrefab, m_ammoPrefab, m_toolParent, out m_instants, out m_iceInstants, out m_ammoInstants, GetCristalSprite, m_commonPrefab, m_leavesPrefab, m_dinamitSprite, ref m_leavesList, ref m_leavesGrid, m_areas);
            }
            else
            {
                m_builder.BuildIce(m_currentLevelModel, m_toolArr, m_levelItemObj, m_icePrefab, m_ammoPrefab, m_toolParent, out m_instants, out m_iceInstants, out m_ammoInstants, GetCristalSprite, m_commonPrefab, m_leavesPrefab, m_dinamitSprite, ref m_leavesList, ref m_leavesGrid, m_areas);
            }

            m_currentObjectives.AddRange(m_instants);
            foreach (HO_Element[] list in m_currentObjectives)
            {
                foreach (HO_Element item in list)
                {
                    // Every objective element starts unblocked, whatever state the builder left it
                    // in.
                    item.IsBlocked = false;
                }
            }
            m_instants.Clear();
        }

        /// <summary>
        /// The order matters: stop the shot coroutine, clear the items and cursor, announce the
        /// level start, set InProgress, and only then rebuild through the loading screen.
        /// </summary>
        public override void OnRestart()
        {
            base.OnRestart();

            if (m_shootAnimationSequence != null) StopCoroutine(m_shootAnimationSequence);

            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItem();
            Singleton<ApplicationContainer>.Instance.SetDefaultCursor();

            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelStart(m_currentLevelModel);
            m_currentState = LevelBase.GameState.InProgress;
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowLoadingScreen(StartLevel);
        }

        protected override void BuildLevelComplete()
        {
            base.BuildLevelComplete();
            // The key is TUTORIAL_STEP_NUMBER followed by "145". It is stored only at step 148, so
            // the tutorial is prepared on every run until it has been finished once.
            if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 145.ToString()))
            {
                PrepareForTutorial();
            }
        }

        protected override void OnLevelLoadingComplete()
        {
            m_timer.Resume();
            // Step 145 pauses the timer again right after the resume above.
            if (m_tutorPhase == 0)
            {
                TutorialStep(145);
            }
            ShowHintHelp(m_currentLevelModel.Type);
        }

        /// <summary>
        /// Three paths: a cannon shot on ice, an ammo pickup, or a normal pair click through the
        /// base class. CountClick runs for each of them.
        /// </summary>
        protected override void OnItemActive(LevelItem item)
        {
            if (item.CurrentType == ElementType.Ice)
            {
                // A shot needs aim mode, the cursor over ice, and no shot already running.
                if (m_aimMode && m_aimIce && !m_shootInProgress)
                {
                    m_shootAnimationSequence = StartCoroutine(IceDestroySequence(item));

                    // The tutorial check runs before the subtraction, so it still sees the count
                    // at 3.
                    if (m_tutorPhase == 3 && m_ammoCount == 3) TutorialStep(148);

                    m_ammoCount -= 3;
                    // Toggles aim mode, which turns it off after a shot and restores the default
                    // cursor.
                    OnIcebreakCannonClick();
                }
            }
            else if (item.CurrentType == ElementType.Ammo)
            {
                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound(m_ammoTakeSound);

                m_ammoCount++;
                // Prevents the same ammo from being collected twice while it flies away.
                item.IsAvailableForClick = false;
                item.IsMatchItem = true;

                // Flies the ammo to the bottom-right screen corner, keeping its own z.
                item.SinusMoveTo(new Vector3(Singleton<ApplicationContainer>.Instance.ScrenMaxPoint.x, Singleton<ApplicationContainer>.Instance.ScrenMinPoint.y, item.transform.localPosition.z), Singleton<ApplicationContainer>.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION,
                                                      () => {
                                                          // The count is read when the flight ends, not at
                                                          // pickup, so later pickups during the flight can
                                                          // change what is seen here.
                                                          if (m_ammoCount == 3)
                                                          {
                                                              Singleton<ApplicationContainer>.Instance.AudioController.PlaySound(m_cannonLoadSound);
                                                          }

                                                          m_ammoInstants.Remove((AmmoElement)item);
                                                          
                                                          ((AmmoElement)item).DestroySelf();
                                                      });

                // In phase 1, collecting the third ammo advances the tutorial to step 146.
                if (m_tutorPhase == 1 && m_ammoCount == 3) TutorialStep(146);
            }
            else
            {
                base.OnItemActive(item);

                // After time runs out, clicks no longer produce matches.
                if (!m_isTimeOver && item as HO_Element)
                {
                    // The group is found by comparing its first element's KeyPair with the clicked
                    // element's KeyPair.
                    HO_Element[] pair = m_currentObjectives.Find(x => x != null && x[0].KeyPair == ((HO_Element)item).KeyPair);
                    if (pair != null)
                    {
                        int index = m_currentObjectives.IndexOf(pair);
                        // Example: for a group of two, the first click leaves one member inactive,
                        // so there is no match; once both report IsActive, the match runs.
                        if (AllIsActive(pair))
                        {
                            // Stays set until CheckComplete clears it at the end of its run.
                            m_loseLevelLocked = true;

                            // Matched elements fly to x 0, three units below the bottom edge of
                            // the screen.
                            Vector2 rand = new Vector2(0, Singleton<ApplicationContainer>.Instance.ScrenMinPoint.y - 3f);
                            Vector3 ballScale = Vector3.one;

                            // AfterMatchRecalculate runs here, while the argument is evaluated, so
                            // the group leaves m_currentObjectives at click time. Only the first
                            // element carries the score and completion callback, so these run once
                            // per group.
                            pair[0].MatchItem(rand, ballScale, AfterMatchRecalculate(index, item.IsActiveByBot), true);
                            for (int i = 1; i < pair.Length; i++)
                            {
                                pair[i].MatchItem(rand, ballScale, null, true);
                            }
                            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/pair_find_1");
                        }
                    }
                }
            }

            CountClick(item);
        }

        private IEnumerator IceDestroySequence(LevelItem item)
        {
            yield return null;
        }

        /// <summary>
        /// The cursor hotspot is (100, 100) for both aim textures.
        /// </summary>
        private void OnIcebreakCannonClick()
        {
            m_aimMode = !m_aimMode;

            if (m_aimMode)
            {
                Singleton<ApplicationContainer>.Instance.SetCursorTexture(m_aimRed, new Vector2(100, 100));

                // In phase 2, turning aim on with three ammo advances the tutorial to step 147.
                if (m_tutorPhase == 2 && m_ammoCount == 3) TutorialStep(147);
            }
            else
            {
                Singleton<ApplicationContainer>.Instance.SetDefaultCursor();
            }
        }

        /// <summary>
        /// Outside aim mode, hovering over ice changes nothing.
        /// </summary>
        private void OnIceElementMouseEnter()
        {
            if(m_aimMode)
            {
                m_aimIce = true;
                Singleton<ApplicationContainer>.Instance.SetCursorTexture(m_aimGreen, new Vector2(100, 100));
            }
        }

        private void OnIceElementMouseExit()
        {
            if (m_aimMode)
            {
                m_aimIce = false;
                Singleton<ApplicationContainer>.Instance.SetCursorTexture(m_aimRed, new Vector2(100, 100));
            }
        }

        /// <summary>
        /// Returns true for an empty array.
        /// </summary>
        private bool AllIsActive(HO_Element[] pair)
        {
            foreach (HO_Element item in pair)
            {
                if (!item.IsActive)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns false for an empty array.
        /// </summary>
        private bool OneOfIsActive(HO_Element[] pair)
        {
            foreach (HO_Element item in pair)
            {
                if (item.IsActive)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The removal happens as soon as this method is called, not when the returned action runs.
        /// The index must come from IndexOf in the same call, or the wrong group is removed. The
        /// action scores first and then checks completion.
        /// </summary>
        private Action AfterMatchRecalculate(int index, bool isBot = false)
        {
            m_currentObjectives.RemoveAt(index);
            Action onMatch = null;
            onMatch += () => CalculateScore(isBot);
            onMatch += () => CheckComplete();
            return onMatch;
        }

        /// <summary>
        /// Uses the first group whose second element is active and enabled. The first element
        /// slides to one unit inside the left edge and the second element slides to one unit inside
        /// the right edge, both at z -100. If the second element is not draggable, its parent is
        /// moved instead. Only one group is hinted, and the transforms moved are returned.
        /// </summary>
        protected override List<Transform> OnHint()
        {
            List<Transform> objects = new List<Transform>();

            for (int i = 0; i < m_currentObjectives.Count; i++)
            {
                if (m_currentObjectives[i] != null && m_currentObjectives[i][1].isActiveAndEnabled)
                {
                    Vector3 pos = new Vector3(MinPoint.x + 1, 0, -100f);
                    objects.Add(m_currentObjectives[i][0].transform);
                    StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.SinusMove(m_currentObjectives[i][0].transform, m_currentObjectives[i][0].transform.localPosition, pos, .3f, null));
                    if (m_currentObjectives[i][1].IsDruggable)
                    {
                        pos = new Vector3(MaxPoint.x - 1, 0, -100f);
                        objects.Add(m_currentObjectives[i][1].transform);
                        StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.SinusMove(m_currentObjectives[i][1].transform, m_currentObjectives[i][1].transform.localPosition, pos, .3f, null));
                    }
                    else
                    {
                        pos = new Vector3(MaxPoint.x - 1, 0, -100f);
                        objects.Add(m_currentObjectives[i][1].transform);
                        StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.SinusMove(m_currentObjectives[i][1].transform.parent, m_currentObjectives[i][1].transform.parent.localPosition, pos, .3f, null));
                        break;
                    }
                    break;
                }
            }
            return objects;
        }

        /// <summary>
        /// Returns every member of the first group whose second element is active and enabled, or
        /// an empty list if there is none.
        /// </summary>
        public List<LevelItem> OnHintForBot()
        {
            List<LevelItem> objects = new List<LevelItem>();

            for (int i = 0; i < m_currentObjectives.Count; i++)
            {
                if (m_currentObjectives[i] != null && m_currentObjectives[i][1].isActiveAndEnabled)
                {
                    objects.AddRange(m_currentObjectives[i]);
                    break;
                }
            }
            return objects;
        }

        /// <summary>
        /// Stores a first-entry flag of 1 under a key built from FIRST_LEVEL_ENTER and the level
        /// type, only if that key is absent.
        /// </summary>
        private void ShowHintHelp(string type)
        {
            string currentThemeName = string.Empty;
            string currentThemeGroup = string.Empty;
            string clickType = string.Empty;
            
            if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_LEVEL_ENTER + type + currentThemeName + currentThemeGroup + clickType))
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_LEVEL_ENTER + type + currentThemeName + currentThemeGroup + clickType, 1);
            }
        }
        protected override void CheckComplete()
        {
            if (m_currentState == LevelBase.GameState.InProgress)
            {
                // A win needs m_instants empty and no non-null group left in m_currentObjectives.
                if (m_instants.Count == 0 && !m_currentObjectives.Exists(x => x != null))
                {
                    OnComplete();
                }
                else if (m_timer.CurrentTime == 0)
                {
                    // The state is set to Lose before LoseLevel runs, so further checks skip both
                    // branches.
                    m_currentState = LevelBase.GameState.Lose;
                    LoseLevel(false);
                    m_isTimeOver = true;
                    
                }

                // Runs after both outcomes and also when neither applies, releasing the lock set
                // by a match.
                m_loseLevelLocked = false;
            }
        }

        protected override void OnResum()
        {
            m_timer.Resume();
        }

        /// <summary>
        /// Requires at least three ammo and one ice element. It sets their z to -30 and -25, and
        /// locks dragging on all ice until step 148.
        /// </summary>
        private void PrepareForTutorial()
        {
            m_tutorPhase = 0;

            m_ammoInstants[0].transform.localPosition = new Vector3(m_ammoInstants[0].transform.localPosition.x, m_ammoInstants[0].transform.localPosition.y, -30f);
            m_ammoInstants[1].transform.localPosition = new Vector3(m_ammoInstants[1].transform.localPosition.x, m_ammoInstants[1].transform.localPosition.y, -30f);
            m_ammoInstants[2].transform.localPosition = new Vector3(m_ammoInstants[2].transform.localPosition.x, m_ammoInstants[2].transform.localPosition.y, -30f);

            m_iceInstants[0].transform.localPosition = new Vector3(m_iceInstants[0].transform.localPosition.x, m_iceInstants[0].transform.localPosition.y, -25f);

            foreach (var item in m_iceInstants)
            {
                item.IsDruggable = false;
            }
        }

        /// <summary>
        /// Closes the open step first. Each step shows its localized text, pauses the timer and
        /// advances m_tutorPhase: 145 gives 1, 146 gives 2, 147 gives 3 and 148 gives 4. Only step
        /// 148 has an OK button, restores ice dragging and stores the completion key. The
        /// ResumeTime handler resumes the timer when a step closes.
        /// </summary>
        private void TutorialStep(int step)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();

            switch (step)
            {
                case 145:
                    var first_data = new TutorialData();
                    first_data.objects = new GameObject[3];
                    first_data.objects[0] = m_ammoInstants[0].gameObject;
                    first_data.objects[1] = m_ammoInstants[1].gameObject;
                    first_data.objects[2] = m_ammoInstants[2].gameObject;
                    first_data.IsArrow = false;
                    first_data.Step = 145;
                    first_data.Z = 220f;
                    first_data.NeedOkBtn = false;
                    first_data.Text = I2.Loc.LocalizationManager.GetTranslation("Tutorial/Tutorial_step_" + 145, true, 0, true, false, null, null);
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnShowTutorial(first_data);

                    m_timer.Pause();
                    m_tutorPhase = 1;
                    break;
                case 146:
                    var second_data = new TutorialData();
                    second_data.objects = null;
                    second_data.IsArrow = false;
                    second_data.Step = 146;
                    second_data.Z = 220f;
                    second_data.NeedOkBtn = false;
                    second_data.Text = I2.Loc.LocalizationManager.GetTranslation("Tutorial/Tutorial_step_" + 146, true, 0, true, false, null, null);
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnShowTutorial(second_data);

                    m_timer.Pause();

                    m_tutorPhase = 2;
                    break;
                case 147:
                    var third_data = new TutorialData();
                    third_data.objects = new GameObject[1];
                    third_data.objects[0] = m_iceInstants[0].gameObject;
                    third_data.IsArrow = false;
                    third_data.Step = 147;
                    third_data.Z = 220f;
                    third_data.NeedOkBtn = false;
                    third_data.Text = I2.Loc.LocalizationManager.GetTranslation("Tutorial/Tutorial_step_" + 147, true, 0, true, false, null, null);
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnShowTutorial(third_data);

                    m_timer.Pause();

                    m_tutorPhase = 3;
                    break;
                
                case 148:
                    foreach (var item in m_iceInstants)
                    {
                        item.IsDruggable = true;
                    }
                    var fourth_data = new TutorialData();
                    fourth_data.objects = null;
                    fourth_data.IsArrow = false;
                    fourth_data.Step = 148;
                    fourth_data.Z = 220f;
                    fourth_data.NeedOkBtn = true;
                    fourth_data.Text = I2.Loc.LocalizationManager.GetTranslation("Tutorial/Tutorial_step_" + 148, true, 0, true, false, null, null);
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnShowTutorial(fourth_data);

                    m_timer.Pause();

                    m_tutorPhase = 4;
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 145.ToString(), 1);
                    break;
            }
        }

        private void ResumeTime()
        {
            m_timer.Resume();
        }

        private void RestartRandomMove()
        {
            // The timer is created only for levels marked IsMoving. Later calls pause the existing
            // timer and reschedule it, so a bomb restarts the cycle.
            if (m_timeRundomMove == null && m_currentLevelModel.IsMoving)
            {
                m_timeRundomMove = AddTimer();
                RandomMoveItem();
            }
            else if (m_timeRundomMove != null)
            {
                m_timeRundomMove.Pause();
                RandomMoveItem();
            }
        }

        /// <summary>
        /// Every second, picks a random group and moves its first element to a random position over
        /// one second. When the move finishes, the next move is scheduled. If the chosen element is
        /// active, the move is skipped and the cycle is rescheduled.
        /// </summary>
        private void RandomMoveItem()
        {
            if (m_currentObjectives.Count == 0) return;

            m_timeRundomMove.Initialize(1, () =>
            {
                // Checked again when the timer fires, because matches may have emptied the list in
                // the meantime.
                if (m_currentObjectives.Count == 0) return;

                LevelItem item = null;

                int index = UnityEngine.Random.Range(0, m_currentObjectives.Count);
                item = m_currentObjectives[index][0];

                // Passes the element's own z so the move keeps its depth.
                Vector3 position = m_builder.GetRandomPosition(item.transform.localPosition.z);

                if (item.IsActive)
                {
                    m_timeRundomMove.Pause();
                    RandomMoveItem();
                    return;
                }

                item.SinusMoveTo(position, 1, () =>
                {
                    m_timeRundomMove.Pause();
                    RandomMoveItem();
                });
            });
        }

        /// <summary>
        /// Handed to the builder as a factory. Range excludes its upper bound, so any index from 0
        /// to Count - 1 can be drawn.
        /// </summary>
        private Sprite GetCristalSprite()
        {
            return m_spriteCristal[UnityEngine.Random.Range(0, m_spriteCristal.Count)];
        }

        public override void UnloadData()
        {
            if(m_iceEffectInst != null)
            {
                Destroy(m_iceEffectInst);
            }
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItem();
            Singleton<ApplicationContainer>.Instance.SetDefaultCursor();
            // Events are removed before the base unload runs.
            UninitEvents();
            base.UnloadData();
        }

        /// <summary>
        /// Positions are checked against the builder created in the latest StartLevel.
        /// </summary>
        public override Vector2 GetAreaSafePosition(LevelItem element)
        {
            return m_builder.GetCheckedPosition(element);
        }
        #endregion
    }
}
