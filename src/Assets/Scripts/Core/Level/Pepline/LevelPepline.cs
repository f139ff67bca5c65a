/*
 * Runs a pipe-rotation puzzle level. A PeplineBuilder fills the item lists from the level model,
 * and the level then reacts to EventHolder events. A click raises the blocker, and the start of a
 * rotation clears every item's trace state. The end of a rotation recolours the field after a
 * short delay, tracing from the start items and then from active mix items. Each trace reports
 * finish items through CheckFinish, which ends the level once every entry of m_fishItems is true,
 * and OnComplete then scores it. A timer runs alongside: a countdown in timed modes, a plain timer
 * otherwise, and it drives time loss, the time bonus and the tutorial pauses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.Core.Level.Builders;
using Assets.Scripts.System.Tools;

namespace Assets.Scripts.Core.Level.Pepline
{
   public class LevelPepline : LevelBase
    {
        [SerializeField]
        private GameObject m_fieldParent;

        [SerializeField]
        private List<Sprite> m_spritesBack;

        /// <summary>
        /// Input blocker raised by clicks, the tutorial and a win. Its active state is meant to
        /// match m_isBlockerShowed.
        /// </summary>
        [SerializeField]
        private GameObject m_blocker;

        [SerializeField]
        private List<GameObject> m_peplitesObject;

        /// <summary>
        /// Filled by the builder; each start item is the root of a colour trace in CheckItems.
        /// </summary>
        [SerializeField]
        private List<PeplineItem> m_startItems;

        /// <summary>
        /// One flag per finish item, true when the latest trace reached it with a matching colour;
        /// CheckItems resets every flag to false before tracing.
        /// </summary>
        [SerializeField]
        private Dictionary<PeplineItem, bool> m_fishItems;

        /// <summary>
        /// Mix items that CheckItems traces a second time, after the start items.
        /// </summary>
        [SerializeField]
        private List<PeplineItem> m_CheckItems;

        private bool m_isBlockerShowed;

        private float[,] m_fild;

        /// <summary>
        /// Every item the builder placed, start and finish items included.
        /// </summary>
        [SerializeField]
        private List<PeplineItem> m_fildLogic;

        private PeplineBuilder m_builder;

        private Timer m_timer;

        /// <summary>
        /// Used only as the 0.2 second delay inside CheckItems.
        /// </summary>
        private Timer m_timNOP;

        /// <summary>
        /// Set by OnComplete so CheckItems leaves the blocker up after a win; OnRestart clears it.
        /// </summary>
        private bool m_isWin;

        /// <summary>
        /// The lists are created before Build because Build fills them, and mix items can only be
        /// collected once Build has populated m_fildLogic.
        /// </summary>
        internal override void Initialize(LevelModel levelModel, List<NonConsumableLevelBoostType> boost)
        {
            m_currentLevelModel = levelModel;

            ApplicationContainer.Instance.AudioController.PlayRandomMusic();

            m_fildLogic = new List<PeplineItem>();
            m_startItems = new List<PeplineItem>();
            m_fishItems = new Dictionary<PeplineItem, bool>();

            m_fild = new float[ApplicationContainer.Instance.GlobalConst.SIZE_PEPLINE_FIELD.x,
                               ApplicationContainer.Instance.GlobalConst.SIZE_PEPLINE_FIELD.y];

            m_builder = new PeplineBuilder();
            // GetSprite is passed so the builder can pick a random background sprite per item.
            m_builder.Build(levelModel, m_peplitesObject, m_fieldParent.transform, m_fildLogic, m_startItems, m_fishItems, GetSprite);

            m_timer = AddTimer();
            m_timNOP = AddTimer();

            base.Initialize(levelModel, boost);

            InitEvents();
            BuildLevelComplit();

            // Mix items are traced again after the start items, because they can take more than
            // one colour. OnRestart clears m_CheckItems before it is refilled from the new build.
            foreach (PeplineItem item in m_fildLogic)
                if (item.IsMix)
                    m_CheckItems.Add(item);

            // Starts the pass that turns neighbours away from start items, so the field does not
            // begin already connected.
            StartCoroutine(Check());

            if (m_timer == null)
                m_timer = AddTimer();
            else
            {
                // Detaching the handler here, before the re-add at the end, keeps ChangeLevelTime
                // from being subscribed twice.
                m_timer.OnChangeTimEvent -= ChangeLevelTime;
                m_timer.Pause();
            }
            // Mode 0 starts the timer with no limit and no loss callback, so time cannot end the
            // level.
            if (ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode > 0)
            {
                // Mode 1 gets the full level time; higher modes lose a share set by
                // HARD_MOD_COOFICIENT. For example, Time 120 with a coefficient of 0.25 gives 120
                // - 30 = 90 seconds, and when that runs out LoseLevel shows the time-over message.
                float currentTime = (ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode == 1) ? m_currentLevelModel.Time : (m_currentLevelModel.Time - (m_currentLevelModel.Time * ApplicationContainer.Instance.GlobalConst.HARD_MOD_COOFICIENT));
                m_timer.Initialize(currentTime, delegate { LoseLevel(I2.Loc.LocalizationManager.GetTranslation("common/ho_time_over")); });
            }
            else
                m_timer.Initialize();

            m_timer.OnChangeTimEvent += ChangeLevelTime;
        }

        /// <summary>
        /// Rebuilds the field from the stored level model in place. It mirrors Initialize but skips
        /// the music and InitEvents, because the handlers from the first Initialize are still
        /// subscribed and adding them again would fire each one twice.
        /// </summary>
        public override void OnRestart()
        {
            ApplicationContainer.Instance.EventHolder.ShowLoadingScreen();
            ApplicationContainer.Instance.EventHolder.OnDestroyItem();

            m_fildLogic = new List<PeplineItem>();
            m_startItems = new List<PeplineItem>();
            m_fishItems = new Dictionary<PeplineItem, bool>();

            m_fild = new float[ApplicationContainer.Instance.GlobalConst.SIZE_PEPLINE_FIELD.x,
                               ApplicationContainer.Instance.GlobalConst.SIZE_PEPLINE_FIELD.y];

           
            m_builder = new PeplineBuilder();
            m_builder.Build(m_currentLevelModel, m_peplitesObject, m_fieldParent.transform, m_fildLogic, m_startItems, m_fishItems, GetSprite);

            BuildLevelComplit();

            m_isWin = false;
            m_CheckItems.Clear();
            foreach (PeplineItem item in m_fildLogic)
                if (item.IsMix)
                    m_CheckItems.Add(item);

            StartCoroutine(Check());

            if (m_timer == null)
                m_timer = AddTimer();
            else
            {
                m_timer.OnChangeTimEvent -= ChangeLevelTime;
                m_timer.Pause();
            }
            if (ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode > 0)
            {
                float currentTime = (ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode == 1) ? m_currentLevelModel.Time : (m_currentLevelModel.Time - (m_currentLevelModel.Time * ApplicationContainer.Instance.GlobalConst.HARD_MOD_COOFICIENT));
                m_timer.Initialize(currentTime, delegate { LoseLevel(I2.Loc.LocalizationManager.GetTranslation("common/ho_time_over")); });
            }
            else
                m_timer.Initialize();

            m_timer.OnChangeTimEvent += ChangeLevelTime;

            base.OnRestart();
        }

        private void ChangeLevelTime(float currentTime)
        {
            // Shows whole seconds as m:ss; 125.7 seconds becomes "2:05".
            ApplicationContainer.Instance.EventHolder.OnChangeTimInIngamePanel(String.Format("{0}:{1:00}", (int)currentTime / 60, (int)currentTime % 60));
        }

        /// <summary>
        /// While the first element of a start item's first segment touches a neighbour, that
        /// neighbour's item turns 90 degrees clockwise and the link is cleared. The 0.1 second wait
        /// lets the trigger callback set the link again if the new orientation still touches, which
        /// keeps the loop going.
        /// </summary>
        private IEnumerator Check()
        {
            yield return new WaitForSeconds(0.1f);
            foreach (PeplineItem item in m_startItems)
                while (item.Elements[0].Elements[0].triggerPeplet != null)
                {
                    var trigger = item.Elements[0].Elements[0].triggerPeplet;
                    item.Elements[0].Elements[0].triggerPeplet = null;
                    trigger.MyItem.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, trigger.MyItem.transform.localRotation.eulerAngles.z - 90));
                    yield return new WaitForSeconds(0.1f);
                }
        }

        /// <summary>
        /// Called once from Initialize; UnInitEvent removes each of these handlers again.
        /// </summary>
        private void InitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnRotatePepletEvent += CheckItems;
            ApplicationContainer.Instance.EventHolder.OnPepletClickEvent += ShowBlock;
            ApplicationContainer.Instance.EventHolder.OnRotatePepletStartEvent += InitDefaults;
            ApplicationContainer.Instance.EventHolder.OnCheckFinishEvent += CheckFinish;
            ApplicationContainer.Instance.EventHolder.OnReloadButtonClickEvent += OnRestart;
            ApplicationContainer.Instance.EventHolder.OnSetTutorialStepEvent += ShowTurorial;
            ApplicationContainer.Instance.EventHolder.OnResumePipelineTimerEvent += ResumeTimer;
            ApplicationContainer.Instance.EventHolder.OnConsumableLevelBoostInvokeEvent += InvokeConsumableBoost;
        }

        private Sprite GetSprite()
        {
            // Random.Range with int arguments excludes the upper bound, so every index is valid;
            // an empty m_spritesBack would throw.
            return m_spritesBack[UnityEngine.Random.Range(0, m_spritesBack.Count)];
        }

        private void DisableRotate()
        {
            foreach (PeplineItem c in m_fildLogic)
            {
                c.ScipRotate();
            }
        }

        private void AddCheckedElenet(PeplineItem item)
        {
            m_CheckItems.Add(item);
        }

        /// <summary>
        /// Runs when a rotation starts. Middle items lose their BoxCollider until the delayed step
        /// in CheckItems turns it back on, and every item drops its trace state so the next trace
        /// starts from scratch.
        /// </summary>
        private void InitDefaults()
        {
            foreach (PeplineItem item in m_fildLogic)
            {
                if (!item.IsStart && !item.IsFinish)
                    item.GetComponent<BoxCollider>().enabled = false;

                item.InitDefaults();
                item.IsCheck = false;
            }
        }

        private void CheckItems()
        {
            // This key is checked on every level. The first rotation ever made records tutorial
            // step 51 and resumes the timer that the step-51 branch of ShowTurorial left paused.
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER+ 51))
            {
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 51, 1);
                m_timer.Resume();
            }

            // Only middle items lose their colour; start and finish items keep theirs, since the
            // trace takes colours from start items and compares against finish items.
            foreach (PeplineItem item in m_fildLogic)
            {
                if (!item.IsStart && !item.IsFinish)
                    item.ResetColor();
            }

            foreach (var item in m_fildLogic)
            {
                item.TurnOnColliders();
            }
            float time = 0.2f;
            // The 0.2 second wait lets physics steps pass, during which OnTriggerEnter2D refills
            // the triggerPeplet links that InitDefaults cleared, before the trace reads them.
            m_timNOP.Initialize(time, delegate {
                
                // Copying only the keys into a new dictionary sets every finish flag to false, so
                // a finish counts only if this trace reaches it with a matching colour.
                Dictionary<PeplineItem, bool> resetItems = new Dictionary<PeplineItem, bool>();
                foreach (var item in m_fishItems)
                {
                    resetItems.Add(item.Key, false);
                }
                m_fishItems = resetItems;

                foreach (PeplineItem item in m_startItems)
                {
                    item.ChekElements(item);
                }


                // A mix item is traced again only if its first segment was reached and activated
                // by the start-item pass.
                foreach (PeplineItem item in m_CheckItems)
                    if (item.Elements[0].isActive)
                        item.ChekElements(item);

                foreach (PeplineItem item in m_fildLogic)
                {
                    if (!item.IsStart && !item.IsFinish)
                    {
                        item.SetFluidColor();
                        item.GetComponent<BoxCollider>().enabled = true;
                    }
                }

                // After a win the blocker stays up until the level closes.
                if (!m_isWin)
                {
                    m_isBlockerShowed = false;
                    m_blocker.SetActive(false);

                }
            }
            );
        }

        /// <summary>
        /// Any false flag returns early, so the level ends only when every finish item's latest
        /// report is true. A later report for the same finish overwrites an earlier one from the
        /// same trace.
        /// </summary>
        private void CheckFinish(PeplineItem item, bool flag)
        {
            m_fishItems[item] = flag;
            foreach (var item1 in m_fishItems)
            {
                if (!item1.Value)
                    return;
            }
            
            // Pausing first freezes the time values that OnComplete reads for the bonus.
            m_timer.Pause();
            ApplicationContainer.Instance.AudioController.PlaySound("pipeline/win");
            OnComplete();
        }

        public override void OnComplete()
        {
            
            m_isWin = true;
            ShowBlock();

            float timeBonus = 0;
            // The base score is the level's TotalScore scaled by the one-star constant.
            float mainScore = m_currentLevelModel.TotalScore * ApplicationContainer.Instance.GlobalConst.NEEDE_SCORE_FOR_ONE_STAR;

            if (ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode > 0)
            {
                // In timed modes the bonus is the level time minus the timer's FullTime, scaled,
                // plus a fixed extra-time amount, clamped so it never goes below zero.
                timeBonus = Mathf.Clamp((m_currentLevelModel.Time - m_timer.FullTime) * ApplicationContainer.Instance.GlobalConst.BASE_TIME_SCORE_MULTIPLIER + ApplicationContainer.Instance.GlobalConst.LEVEL_EXTRA_TIME * ApplicationContainer.Instance.GlobalConst.EXTRA_TIME_SCORE_MULTIPLIER, 0, float.PositiveInfinity);
            }
            else
            {
                // In untimed mode the unspent level time earns 80 points a second. For example,
                // Time 100 and CurrentTime 30 give 70 * 80 = 5600; the clamp keeps the result
                // between 0 and Time * 80.
                timeBonus = Mathf.Clamp(m_currentLevelModel.Time - m_timer.CurrentTime, 0, m_currentLevelModel.Time) * 80;
            }

            m_score = mainScore + timeBonus;

            // The thresholds are TotalScore times the two- and three-star constants, compared with
            // a strict greater-than; a score equal to a threshold gets the lower count, and any
            // score gets at least one star.
            int starCount = ((m_currentLevelModel.TotalScore * ApplicationContainer.Instance.GlobalConst.NEEDE_SCORE_FOR_THREE_STAR < m_score) ? 3 : (m_currentLevelModel.TotalScore * ApplicationContainer.Instance.GlobalConst.NEEDE_SCORE_FOR_TWO_STAR < m_score) ? 2 : 1);


            // Only the total is rounded to an int; the two parts are stored as floats.
            m_levelData.Score = Mathf.RoundToInt(m_score);
            m_levelData.TimeScore = timeBonus;
            m_levelData.BaseScore = mainScore;
            m_levelData.LevelNumber = m_currentLevelModel.LevelNumber;
            m_levelData.StarCount = starCount;

            m_levelData.EnabledNonconsumableBoosts = m_nonConsumableLevelBoosts;

            // base.OnComplete runs 1.4 seconds later, through WaitFor.
            DoOnCompleteAnimations(delegate
            {
                base.OnComplete();
            });
         }

        /// <summary>
        /// Closing the dialog leaves the level through OnExitToMap.
        /// </summary>
        private void LoseLevel(string message)
        {
            ApplicationContainer.Instance.UIController.ShowMessageDialog(message, callback: new Action(OnExitToMap));
        }

        /// <summary>
        /// Skipped during app teardown, when the container is already gone.
        /// </summary>
        private void UnInitEvent()
        {
            if (ApplicationContainer.Instance == null)
                return;
            ApplicationContainer.Instance.EventHolder.OnRotatePepletEvent -= CheckItems;
            ApplicationContainer.Instance.EventHolder.OnPepletClickEvent -= ShowBlock;
            ApplicationContainer.Instance.EventHolder.OnRotatePepletStartEvent -= InitDefaults;
            ApplicationContainer.Instance.EventHolder.OnReloadButtonClickEvent -= OnRestart;
            ApplicationContainer.Instance.EventHolder.OnCheckFinishEvent -= CheckFinish;
            ApplicationContainer.Instance.EventHolder.OnConsumableLevelBoostInvokeEvent -= InvokeConsumableBoost;
            ApplicationContainer.Instance.EventHolder.OnSetTutorialStepEvent -= ShowTurorial;
            ApplicationContainer.Instance.EventHolder.OnResumePipelineTimerEvent -= ResumeTimer;
        }

        /// <summary>
        /// OnDestroyItem is raised before the handlers are removed, matching the order OnRestart
        /// uses before a rebuild.
        /// </summary>
        public override void UnloadData()
        {
            ApplicationContainer.Instance.EventHolder.OnDestroyItem();
            UnInitEvent();
            base.UnloadData();
        }

        /// <summary>
        /// The flag makes repeated clicks a no-op. Code that lowers the blocker also clears the
        /// flag, since a flag left true would keep ShowBlock from raising it again.
        /// </summary>
        private void ShowBlock()
        {
            if (m_isBlockerShowed)
                return;
            m_isBlockerShowed = true;
            m_blocker.SetActive(true);
        }

        /// <summary>
        /// With no loading screen, OnLevelLoadingComplete is not called from here, so the blocker,
        /// timer and tutorial are left as they are.
        /// </summary>
        private void BuildLevelComplit()
        {
            if (ApplicationContainer.Instance.UIController.Loadingscreen != null)
            {
                ApplicationContainer.Instance.UIController.Loadingscreen.FinalizeLoading(OnLevelLoadingComplete);
            }
        }
        private void OnLevelLoadingComplete()
        {
            m_blocker.SetActive(false);
            m_timer.Resume();
            ShowTurorial();
        }

        private void DoOnCompleteAnimations(Action onFinish)
        {
            this.StartCoroutine(WaitFor(1.4f, onFinish));
        }

        /// <summary>
        /// Only level 4 has a tutorial. Step 50 is a text panel with an OK button, shown with input
        /// blocked and the timer paused. Step 51 points an arrow at an item and keeps the timer
        /// paused until CheckItems records the first rotation. Every other case lowers the blocker
        /// and resumes the timer.
        /// </summary>
        private void ShowTurorial()
        {
            if (m_currentLevelModel.LevelNumber == 4)
            {
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 50))
                {
                    ShowBlock();
                    m_timer.Pause();
                    var data = new DataTools.TutorialData();
                    data.objects = null;
                    data.Indexes = null;
                    data.Text = I2.Loc.LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 50));
                    data.Z = ApplicationContainer.Instance.GlobalConst.TUTORIAL_OBJECT_Z;
                    data.Step = 50;
                    data.NeedOkBtn = true;
                    ApplicationContainer.Instance.EventHolder.OnShowTutorial(data);

                }
                else if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 51))
                {
                    m_isBlockerShowed = false;
                    m_blocker.SetActive(false);
                    List<GameObject> prelist = new List<GameObject>();
                    // The arrow targets the second item the builder placed, so level 4 needs at
                    // least two items in m_fildLogic.
                    prelist.Add(m_fildLogic[1].gameObject);
                    var data = new DataTools.TutorialData();
                    data.objects = prelist.ToArray();
                    data.Indexes = null;
                    data.Text = I2.Loc.LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 51));
                    data.Z = ApplicationContainer.Instance.GlobalConst.TUTORIAL_OBJECT_Z;
                    data.Step = 51;
                    data.IsArrow = true;
                    ApplicationContainer.Instance.EventHolder.OnShowTutorial(data);
                }
                else
                {
                    m_isBlockerShowed = false;
                    m_blocker.SetActive(false);
                    m_timer.Resume();
                }
            }
            else
            {
                m_isBlockerShowed = false;
                m_blocker.SetActive(false);
                m_timer.Resume();
            }


        }

        private void ResumeTimer()
        {
            m_timer.Resume();
        }

        
        /// <summary>
        /// Only FreezeTime has an effect; any other boost type falls through the switch and does
        /// nothing.
        /// </summary>
        private void InvokeConsumableBoost(ConsumableLevelBoostType type, bool spentFromInventory = true)
        {
            switch (type)
            {
                case ConsumableLevelBoostType.FreezeTime:
                    FreezeTime();
                    break;
            }
        }

        private void FreezeTime()
        {
            m_timer.Pause();

            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.WaitFor(ApplicationContainer.Instance.GlobalConst.FREEZINGTIME_BOOST_DURATION,
                            delegate
                            {
                                // The timer resumes only while the level is still in progress, so
                                // a level that ended during the freeze keeps its timer stopped.
                                if(m_currentState == GameState.InProgress)
                                    m_timer.Resume();
                            }));
        }

        private IEnumerator WaitFor(float seconds, Action onFinish)
        {
            yield return new WaitForSeconds(seconds);

            // A null callback is allowed and is simply skipped.
            if (onFinish != null)
                onFinish();
        }
    }
}
