/*
 * Runs a train-themed hidden-object level in which carriages loop between two end markers, each
 * carrying one element of a pair while its partner lies in the scene. Initialize loads the sprite
 * sets and calls StartLevel. StartLevel has TrainBuilder create every pair, loads the first six
 * onto carriages and queues the rest in m_instants. A click on an element of a pair whose carried
 * half is on the train matches that pair, and the emptied carriage takes the next queued pair when
 * its run ends. CheckComplete runs after each match animation and from an event, and decides
 * between a win and a timeout loss.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using UnityEngine;
using UnityEngine.U2D;

namespace Assets.Scripts.Core.Level.Train
{
    internal class LevelTrain : LevelHOBase
    {
        private readonly float m_trainSpeedNormal = 1f;
        /// <summary>
        /// Counts carriage 0 too; only the other six (indices 1 to 6) carry cargo, so m_trainLength
        /// - 1 pairs are on the train at once.
        /// </summary>
        private readonly int m_trainLength = 7;
        /// <summary>
        /// When false, a replacement pair is attached through the carriage's OnIterationEnd
        /// callback instead of at once.
        /// </summary>
        private readonly bool m_setNewItemInstantly = false;

        [SerializeField]
        private List<SpriteAtlas> m_toolsAtlas;
        [SerializeField]
        private SpriteAtlas m_halvesAtlas;
        [SerializeField]
        private List<Sprite> m_spriteCristal;
        [SerializeField]
        private Sprite m_dinamitSprite;
        [SerializeField]
        private GameObject m_commonPrefab;
        [SerializeField]
        private GameObject m_leavesPrefab;
        [SerializeField]
        private List<TrainCarriage> m_carriages;
        [SerializeField]
        private Transform m_leftEnd;
        [SerializeField]
        private Transform m_rightEnd;

        private Sprite[] m_toolArr;
        private List<Sprite> m_toolHalvesList;
        /// <summary>
        /// Pairs not yet on the train, in build order; index 1 of each array is the element placed
        /// on a carriage and index 0 is its partner, which stays in the scene.
        /// </summary>
        private List<HO_Element[]> m_instants;
        /// <summary>
        /// One slot per cargo carriage: slot i belongs to m_carriages[i + 1]; a slot becomes null
        /// once matched with nothing left in the queue to replace it.
        /// </summary>
        private List<HO_Element[]> m_currentObjectives;
        protected TrainBuilder m_builder;
        private BotController m_botController;

        private int m_playerScore;
        private int m_botScore;
        private int m_aimScoreForBot;

        private bool m_isSiluetCalculationBlocked;
        private bool m_levelComplete = false;

        private float borderLeft;
        private float borderRight;

        internal override void Initialize(
            LevelModel levelModel,
            List<NonConsumableLevelBoostType> boost,
            List<LevelController.AreaRect> areas
            )
        {
            base.Initialize(levelModel, boost, areas);

            // Groups[0] selects the tool atlas, clamped so an out-of-range group falls back to the
            // first or last atlas, e.g. group 5 with three atlases uses index 2.
            int toolsIndex = Mathf.Clamp(levelModel.Groups[0], 0, m_toolsAtlas.Count - 1);

            m_toolArr = new Sprite[m_toolsAtlas[toolsIndex].spriteCount];
            m_toolsAtlas[toolsIndex].GetSprites(m_toolArr);

            Sprite[] holvesArr = new Sprite[m_halvesAtlas.spriteCount];
            m_halvesAtlas.GetSprites(holvesArr);
            m_toolHalvesList = new List<Sprite>(holvesArr);
            // Sorted by sprite name so the order handed to the builder does not depend on the
            // order GetSprites returns.
            m_toolHalvesList.Sort(ApplicationContainer.Instance.Utility.SpriteByNameComparer);

            var audio = ApplicationContainer.Instance.AudioController;

            var levelMusicSelection = new List<string>
            {
                MusicTrackList.ho_play_1.ToString(),
                MusicTrackList.ho_play_2.ToString(),
                MusicTrackList.ho_play_3.ToString()
            };

            audio.PlaySelectedRandomLevelMusic(levelMusicSelection);


            // StartLevel runs only after both sprite sets exist, since it passes them to the
            // builder.
            StartLevel();
        }

        protected override void InitEvents()
        {
            base.InitEvents();
            ApplicationContainer.Instance.EventHolder.OnCristalFaundEvent += OnCristalFound;
            ApplicationContainer.Instance.EventHolder.OnBombDoneEvent += RestartRandomMove;
            ApplicationContainer.Instance.EventHolder.OnCardLevelCompleteEvent += OnComplete;
            ApplicationContainer.Instance.EventHolder.OnConstraintCloseEvent += CheckComplete;
        }

        protected override void UninitEvents()
        {
            // When the container is already gone, this returns before base.UninitEvents as well,
            // so nothing is unsubscribed.
            if (ApplicationContainer.Instance == null)
                return;
            base.UninitEvents();
            ApplicationContainer.Instance.EventHolder.OnCristalFaundEvent -= OnCristalFound;
            ApplicationContainer.Instance.EventHolder.OnBombDoneEvent -= RestartRandomMove;
            ApplicationContainer.Instance.EventHolder.OnCardLevelCompleteEvent -= OnComplete;
            ApplicationContainer.Instance.EventHolder.OnConstraintCloseEvent -= CheckComplete;
        }

        protected override void StartLevel()
        {
            base.StartLevel();
            // Reset here because StartLevel also runs again on restart.
            m_levelComplete = false;
            m_loseLevelLocked = false;

            m_builder = new TrainBuilder();

            // "trainHalf" levels use the name-sorted halves; every other type uses the full tool
            // sprites.
            if (m_currentLevelModel.Type == "trainHalf")
            {
                m_builder.Build(
                                m_currentLevelModel,
                                m_toolHalvesList,
                                m_levelItemObj,
                                transform,
                                out m_instants,
                                GetCristalSprite,
                                m_commonPrefab,
                                m_leavesPrefab,
                                m_dinamitSprite,
                                ref m_leavesList,
                                ref m_leavesGrid, m_areas
                               );
            }
            else
            {
                m_builder.Build(
                                m_currentLevelModel,
                                m_toolArr,
                                m_levelItemObj,
                                transform,
                                out m_instants,
                                GetCristalSprite,
                                m_commonPrefab,
                                m_leavesPrefab,
                                m_dinamitSprite,
                                ref m_leavesList,
                                ref m_leavesGrid, m_areas
                               );
            }

            BuildLevelComplete();

            // Moves the first six pairs from the queue onto the carriages; GetRange throws if the
            // builder produced fewer than six pairs.
            m_currentObjectives = m_instants.GetRange(0, m_trainLength - 1);
            m_instants.RemoveRange(0, m_trainLength - 1);

            TrainSetUp(m_currentObjectives);

            ApplicationContainer.Instance.EventHolder.OnChangePairInIngamePanel(m_hitCount);

            InitTimers();

            if (m_hasBot)
            {
                ApplicationContainer.Instance.EventHolder.OnBotStop();
                m_playerScore = 0;
                m_botScore = 0;
                // Integer division: PairCount 10 gives (10 - 1) / 2 = 4, and PairCount 9 also
                // gives 4.
                m_aimScoreForBot = (m_currentLevelModel.PairCount - 1) / 2;
                ApplicationContainer.Instance.EventHolder.SetBotUI(m_playerScore, m_botScore, m_aimScoreForBot);
            }
        }

        public override void OnRestart()
        {
            base.OnRestart();
            ApplicationContainer.Instance.EventHolder.OnDestroyItem();
            ApplicationContainer.Instance.EventHolder.OnLevelStart(m_currentLevelModel);
            // The rebuild is handed to the loading screen as a callback rather than called here.
            ApplicationContainer.Instance.EventHolder.ShowLoadingScreen(StartLevel);
        }

        protected override void OnLevelLoadingComplete()
        {
            m_timer.Resume();
            ShowHintHelp(m_currentLevelModel.Type);
            // The random move chain starts only once loading has finished.
            RestartRandomMove();
        }

        protected override void OnItemActive(LevelItem item)
        {
            base.OnItemActive(item);

            // Only HO_Element items can match, and only while time remains and the item is not
            // blocked.
            if (!m_isTimeOver && !item.IsBlocked && item as HO_Element)
            {
                // Finds the slot by the clicked item's KeyPair; if none matches, tempHolder is
                // null and its index -1, and the guard below skips the match.
                HO_Element[] tempHolder = m_currentObjectives.Find(x => x != null && x[0].KeyPair == (item as HO_Element).KeyPair);
                int tempHolderIndex = m_currentObjectives.IndexOf(tempHolder);
                if (tempHolder != null && tempHolder[0].IsActive && tempHolder[1].IsActive)
                {
                    m_hitCount++;
                    // Keeps the lose check off until CheckComplete, run from the match animation's
                    // callback, clears it.
                    m_loseLevelLocked = true;

                    // Only the first element's animation calls CheckComplete, so completion is
                    // checked once per match.
                    tempHolder[0].MatchItem(new Vector2(0, ApplicationContainer.Instance.ScrenMinPoint.y - 3), Vector2.one, CheckComplete);
                    // Reparents the carried element to its partner's parent so it leaves the
                    // moving carriage before both fly to 3 units below the screen's lowest point.
                    tempHolder[1].transform.parent = tempHolder[0].transform.parent;
                    tempHolder[1].MatchItem(new Vector2(0, ApplicationContainer.Instance.ScrenMinPoint.y - 3), Vector2.one);
                    if (m_instants.Count > 0)
                    {
                        m_currentObjectives[tempHolderIndex] = m_instants[0];
                        if (m_setNewItemInstantly)
                        {
                            SetNewCargo(m_currentObjectives[tempHolderIndex], tempHolderIndex, false);
                        }
                        else
                        {
                            // The closure captures the slot index and reads m_currentObjectives
                            // when it runs; the new pair is attached when carriage index + 1 ends
                            // its run.
                            m_carriages[tempHolderIndex + 1].OnIterationEnd = () => SetNewCargo(m_currentObjectives[tempHolderIndex], tempHolderIndex, false);
                        }
                        m_instants.RemoveAt(0);
                    }
                    else
                    {
                        m_currentObjectives[tempHolderIndex] = null;
                    }
                    CalculateScore();

                    ApplicationContainer.Instance.AudioController.PlaySound("ho/pair_find_1");

                    // The hint is active only while some slot's carried element is active and
                    // enabled.
                    if (OneIsActiveAndEnabled(m_currentObjectives))
                    {
                        ApplicationContainer.Instance.EventHolder.SetHintActive(true);
                    }
                    else
                    {
                        ApplicationContainer.Instance.EventHolder.SetHintActive(false);
                    }
                }
            }

            // Every click is counted, whether it matched or not.
            CountClick(item);
        }

        public List<Transform> OnHint()
        {
            List<Transform> items = new List<Transform>();


            // Returns the transforms of the first slot whose carried element is active and
            // enabled, scene element first; the list is empty when no slot qualifies.
            for (int i = 0; i < m_currentObjectives.Count; i++)
            {
                if (m_currentObjectives[i] != null && m_currentObjectives[i][1].isActiveAndEnabled)
                {
                    items.Add(m_currentObjectives[i][0].transform);
                    items.Add(m_currentObjectives[i][1].transform);
                    break;
                }
            }

            return items;
        }

        private bool OneIsActiveAndEnabled(List<HO_Element[]> list)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null && list[i][1].isActiveAndEnabled)
                {
                    return true;
                }
            }
            return false;
        }

        private void ShowHintHelp(string type)
        {
            string subType = string.Empty;
            string subType2 = string.Empty;
            string subType3 = string.Empty;

            // The key is built from the level type, so the hint circle shows only the first time a
            // level of that type is entered; the stored state is 1.
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.FIRST_LEVEL_ENTER + type + subType + subType2 + subType3))
            {
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.FIRST_LEVEL_ENTER + type + subType + subType2 + subType3,
                                                                                1);
                ShowHintCircleWithoutAnim();
            }

        }

        protected override void CheckComplete()
        {
            bool newCargoExist = m_instants.Count != 0;
            // A win needs an empty queue and every slot null; otherwise a timer at exactly 0 means
            // a loss, and m_isTimeOver then blocks further matches in OnItemActive.
            if (newCargoExist == false && m_currentObjectives.Exists(x => x != null) == false)
            {
                OnComplete();
            }
            else if (m_timer.CurrentTime == 0)
            {
                m_currentState = GameState.Lose;
                LoseLevel(false);
                m_isTimeOver = true;
            }

            // Cleared on every path, including the call from a match animation.
            m_loseLevelLocked = false;
        }

        public override void OnComplete()
        {
            StopTrain();
            m_levelData.IsBot = m_hasBot;
            base.OnComplete();
        }

        protected override void OnResum()
        {
            m_timer.Resume();
        }

        private void RestartRandomMove()
        {
            // Creates the timer on the first call only for moving levels; later calls, including
            // the bomb event, pause and rearm it; a non-moving level without a timer does nothing.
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

        private void RandomMoveItem()
        {
            // The chain ends once every queued pair has boarded the train.
            if (m_instants.Count == 0)
            {
                return;
            }

            // After one second, picks a random queued pair and moves its scene element to a random
            // position at the same depth over one second; the move's callback rearms the timer, so
            // moves repeat until the queue is empty.
            m_timeRundomMove.Initialize(1f, () =>
            {
                if (m_instants.Count == 0)
                {
                    return;
                }

                LevelItem item = null;
                int index = UnityEngine.Random.Range(0, m_instants.Count);

                item = m_instants[index][0];

                Vector3 randomPos = m_builder.GetRandomPosition(item.transform.localPosition.z);

                // Active items are not moved; the timer is just rearmed.
                if (item.IsActive)
                {
                    m_timeRundomMove.Pause();
                    RandomMoveItem();
                    return;
                }

                item.SinusMoveTo(randomPos, 1f, () =>
                {
                    m_timeRundomMove.Pause();
                    RandomMoveItem();
                });
            });
        }

        private Sprite GetCristalSprite()
        {
            // Random.Range with int arguments excludes the upper bound, so every crystal sprite
            // can be picked.
            return m_spriteCristal[UnityEngine.Random.Range(0, m_spriteCristal.Count)];
        }

        public override void UnloadData()
        {
            ApplicationContainer.Instance.EventHolder.OnDestroyItem();
            ApplicationContainer.Instance.SetDefaultCursor();
            UninitEvents();
            base.UnloadData();
        }

        private void TrainSetUp(List<HO_Element[]> cargo)
        {
            // Scales the train by screen aspect relative to 16:9: 1920x1080 gives 1, 2560x1080
            // gives about 1.33.
            m_carriages[0].transform.parent.localScale = Vector3.one * (float)Screen.width / Screen.height / (16f / 9f);

            for (int i = 0; i < cargo.Count; i++)
            {
                // Cargo carriages start first and get their cargo placed instantly; carriage 0
                // starts last and never carries cargo.
                m_carriages[i + 1].Run(m_leftEnd.transform.localPosition.x, m_rightEnd.transform.localPosition.x, m_trainSpeedNormal);

                SetNewCargo(cargo[i], i, true);
            }

            m_carriages[0].Run(m_leftEnd.transform.localPosition.x, m_rightEnd.transform.localPosition.x, m_trainSpeedNormal);
        }

        private void StopTrain()
        {
            foreach (var trainCarriage in m_carriages)
            {
                trainCarriage.Stop();
            }
        }

        private void SetNewCargo(HO_Element[] cargo, int index, bool instantly)
        {
            float scale;
            if (m_currentLevelModel.Type == "trainHalf")
            {
                scale = 0.6f;
            }
            else
            {
                scale = 0.45f;
            }


            // Parenting to the carriage makes the carried element travel with it.
            cargo[1].transform.parent = m_carriages[index + 1].transform;
            cargo[1].gameObject.SetActive(true);

            // A temporary polygon collider yields the sprite's outline; its lowest y is used to
            // rest the sprite on the carriage, and the collider is then destroyed.
            var collider2D = cargo[1].SpriteRenderer.gameObject.AddComponent<PolygonCollider2D>();
            float minimalPoint = float.MaxValue;
            foreach (var point in collider2D.points)
            {
                if (point.y < minimalPoint)
                {
                    minimalPoint = point.y;
                }
            }
            UnityEngine.Object.Destroy(collider2D);

            // Puts the lowest outline point 0.2 above the carriage origin: a minimal y of -1.5 at
            // scale 0.45 gives 0.2 + 0.675 = 0.875.
            cargo[1].transform.localPosition = new Vector3(0, 0.2f + (-minimalPoint) * scale, -0.5f);

            // Replacement cargo grows from zero to full scale over one second; cargo loaded at
            // level start appears at full scale immediately.
            if (!instantly)
            {
                cargo[1].transform.localScale = Vector3.zero;
                StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusScale(cargo[1].transform,
                                                                                                   Vector3.zero,
                                                                                                   Vector3.one * scale,
                                                                                                   1f));
            }
            else
            {
                cargo[1].transform.localScale = Vector3.one * scale;
            }


            // The scene partner becomes clickable only once its carried element is on the train.
            cargo[0].IsBlocked = false;
            ApplicationContainer.Instance.EventHolder.SetHintActive(OneIsActiveAndEnabled(m_currentObjectives));
        }
    }
}
