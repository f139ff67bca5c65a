/*
 * Runs a painting level in which the player picks a brush colour and taps items to recolour them.
 * Whenever the unmatched items include every sprite-and-colour entry of one active objective,
 * those items are marked matched and that objective slot is refilled from a queue. StartLevel has
 * PaintingBuilder create the items and the objective list, then moves the first five objectives
 * into the active slots. Item taps, brush picks, the random-move timer and the hint all read the
 * same three collections: unmatched items, queued objectives and active slots. A phase counter,
 * advanced by brush picks and taps, walks the player through a one-time tutorial.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using I2.Loc;
using UnityEngine;
using UnityEngine.U2D;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Core.Level.Painting
{
    class LevelPainting : LevelHOBase
    {
        [SerializeField]
        private SpriteAtlas m_toolsAtlas;
        [SerializeField]
        private List<Sprite> m_spriteCristal;
        [SerializeField]
        private Sprite m_dinamitSprite;
        [SerializeField]
        private GameObject m_commonPrefab;
        [SerializeField]
        private GameObject m_leavesPrefab;
        [SerializeField]
        private List<Texture2D> m_cursorTextures;
        [SerializeField]
        private Vector2 m_cursorHotspot = Vector2.zero;

        /// <summary>
        /// Filled from the tools atlas in Initialize and handed to the builder, so it must be
        /// filled before StartLevel runs.
        /// </summary>
        private Sprite[] m_toolArr;

        /// <summary>
        /// Items not yet used in a match; matched items are removed, and random moves, hints and
        /// tutorial lookups only search this list.
        /// </summary>
        private List<PaintingElement> m_instants;
        /// <summary>
        /// Objectives waiting to be shown; each array holds two or three sprite-and-colour entries,
        /// and the head is taken whenever an active slot is solved.
        /// </summary>
        private List<KeyValuePair<Sprite, Color>[]> m_objectives;
        /// <summary>
        /// The five visible objectives; a null slot means it was solved after the queue ran dry.
        /// </summary>
        private List<KeyValuePair<Sprite, Color>[]> m_currentObjectives;

        protected PaintingBuilder m_builder;

        private List<Sprite> m_objectiveSprite;
        /// <summary>
        /// Colour applied to the next tapped item; StartLevel resets it to white.
        /// </summary>
        private Color m_currentBrush = Vector4.zero;

        private BotController m_botController;
        private int m_playerScore;
        private int m_botScore;
        private int m_aimScoreForBot;

        private bool m_isSiluetCalculationBlocked;
        private bool m_levelComplete;

        /// <summary>
        /// -1 means no tutorial; 0 to 4 track the tutorial steps in order.
        /// </summary>
        private int m_tutorPhase = -1;

        /// <summary>
        /// The atlas sprites must be copied before StartLevel, because the builder receives
        /// m_toolArr.
        /// </summary>
        internal override void Initialize(LevelModel levelModel, List<NonConsumableLevelBoostType> boost, List<LevelController.AreaRect> areas)
        {
            base.Initialize(levelModel, boost, areas);
            // GetSprites fills a caller-supplied array, so it is sized to the atlas sprite count
            // first.
            m_toolArr = new Sprite[m_toolsAtlas.spriteCount];
            m_toolsAtlas.GetSprites(m_toolArr);
            InitEvents();

            var audioControll = ApplicationContainer.Instance.AudioController;
            List<string> trackList = new List<string>();
            trackList.Add(MusicTrackList.ho_play_1.ToString());
            trackList.Add(MusicTrackList.ho_play_2.ToString());
            trackList.Add(MusicTrackList.ho_play_3.ToString());
            audioControll.PlaySelectedRandomLevelMusic(trackList);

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
            
            m_levelComplete = false;
            m_loseLevelLocked = false;
            m_builder = new PaintingBuilder();
            m_builder.Build(m_currentLevelModel, m_toolArr, m_levelItemObj, transform, out m_instants, out m_objectives,
                GetCristalSprite, m_commonPrefab, m_leavesPrefab, m_dinamitSprite,
               ref m_leavesList, ref m_leavesGrid, m_areas);

            // The builder must produce at least five objectives, otherwise GetRange throws; the
            // five are removed from the queue so none is shown twice.
            m_currentObjectives = m_objectives.GetRange(0, 5);
            m_objectives.RemoveRange(0, 5);
            // Must follow the slot setup, because PrepareForTutorial reads m_currentObjectives[0].
            BuildLevelComplete();
            ApplicationContainer.Instance.EventHolder.OnChangePairInIngamePanel(m_hitCount);
            m_currentBrush = Color.white;
            ApplicationContainer.Instance.SetDefaultCursor();

            InitTimers();

            if (m_hasBot)
            {
                ApplicationContainer.Instance.EventHolder.OnBotStop();
                m_playerScore = 0;
                m_botScore = 0;
                // Integer division of the total objective count minus one, e.g. 5+4+3 = 12 gives
                // 11/2 = 5, and 13 gives 6.
                m_aimScoreForBot = (m_currentLevelModel.PairCount + m_currentLevelModel.SecondPairCount + m_currentLevelModel.ThirdPairCount - 1) / 2;
                ApplicationContainer.Instance.EventHolder.SetBotUI(m_playerScore, m_botScore, m_aimScoreForBot);
            }
        }

        /// <summary>
        /// Clears the objective sprites and destroys current items through the event, then rebuilds
        /// everything via StartLevel.
        /// </summary>
        public override void OnRestart()
        {
            base.OnRestart();
            m_objectiveSprite = null;
            ApplicationContainer.Instance.EventHolder.OnDestroyItem();
            ApplicationContainer.Instance.EventHolder.OnLevelStart(m_currentLevelModel);
            ApplicationContainer.Instance.EventHolder.ShowLoadingScreen(null);
            StartLevel();
        }

        protected override void BuildLevelComplete()
        {
            base.BuildLevelComplete();
            // The key is TUTORIAL_STEP_NUMBER followed by "140"; it is only stored after the last
            // tutorial tap, so the tutorial is prepared again until then.
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 140.ToString()))
            {
                PrepareForTutorial();
            }
        }

        /// <summary>
        /// In phase 0 this opens tutorial step 140 before the timer runs, then shows the
        /// first-visit hint and starts random movement.
        /// </summary>
        protected override void OnLevelLoadingComplete()
        {
            if (m_tutorPhase == 0)
            {
                TutorialStep(140);
            }
            m_timer.Resume();
            ShowHintHelp(m_currentLevelModel.Type);
            RestartRandomMove();
        }

        /// <summary>
        /// Blocked items ignore taps; otherwise the item takes the brush colour, the tutorial may
        /// advance, and one match search runs according to whether the builder made triples.
        /// </summary>
        protected override void OnItemActive(LevelItem item)
        {
            if (!item.IsBlocked)
            {
                item.SpriteRenderer.color = m_currentBrush;
                if (m_tutorPhase == 2)
                {
                    ApplicationContainer.Instance.EventHolder.OnCloseStepTutorial();
                    TutorialStep(142);
                }
                if (m_tutorPhase == 4)
                {
                    // Phase 4 is the last tutorial tap; storing the key stops BuildLevelComplete
                    // from preparing the tutorial on later starts.
                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 140.ToString(), 1);
                }
                if (m_builder.Tripples)
                    FindCombinationTripple();
                else
                    FindCombination();
            }
        }

        /// <summary>
        /// The index selects both the builder colour and the cursor texture, so COLORS and
        /// m_cursorTextures must use the same order. In phases 1 and 3 a brush pick closes the
        /// current tutorial step and opens the next one.
        /// </summary>
        private void SetBrushColor(int index)
        {
            m_currentBrush = m_builder.COLORS[index];
            ApplicationContainer.Instance.SetCursorTexture(m_cursorTextures[index], m_cursorHotspot);
            if (m_tutorPhase == 1)
            {
                ApplicationContainer.Instance.EventHolder.OnCloseStepTutorial();
                TutorialStep(141);
            }
            if (m_tutorPhase == 3)
            {
                ApplicationContainer.Instance.EventHolder.OnCloseStepTutorial();
                TutorialStep(143);
            }
        }

        /// <summary>
        /// Scans active slots in order and, for each one, looks for an unmatched item with the
        /// sprite's hash code and the exact wanted colour for both entries. It returns after the
        /// first solved slot, so one tap solves at most one objective. The solved slot takes the
        /// queue head, or null when the queue is empty.
        /// </summary>
        private void FindCombination()
        {
            for (var i = 0; i < m_currentObjectives.Count; i++)
            {
                if (m_currentObjectives[i] != null)
                {
                    var firsthit = m_instants.Find(x => x.Hash == m_currentObjectives[i][0].Key.GetHashCode() && x.Color == m_currentObjectives[i][0].Value);
                    var secondhit = m_instants.Find(x => x.Hash == m_currentObjectives[i][1].Key.GetHashCode() && x.Color == m_currentObjectives[i][1].Value);
                    if (firsthit != null && secondhit != null)
                    {
                        m_hitCount++;
                        // Set on each match and cleared again in CheckComplete.
                        m_loseLevelLocked = true;
                        if (m_objectives.Count > 0)
                        {
                            m_currentObjectives[i] = m_objectives[0];
                            m_objectives.RemoveAt(0);
                        }
                        else
                        {
                            m_currentObjectives[i] = null;
                        }
                        // Removing the matched items stops them from satisfying another objective
                        // and excludes them from random moves.
                        m_instants.Remove(firsthit);
                        m_instants.Remove(secondhit);
                        firsthit.IsMatchItem = true;
                        secondhit.IsMatchItem = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Same search as FindCombination, but every one of the three entries must have a matching
        /// item before the slot is solved.
        /// </summary>
        private void FindCombinationTripple()
        {
            for (var i = 0; i < m_currentObjectives.Count; i++)
            {
                if (m_currentObjectives[i] != null)
                {
                    var firsthit = m_instants.Find(x => x.Hash == m_currentObjectives[i][0].Key.GetHashCode() && x.Color == m_currentObjectives[i][0].Value);
                    var secondhit = m_instants.Find(x => x.Hash == m_currentObjectives[i][1].Key.GetHashCode() && x.Color == m_currentObjectives[i][1].Value);
                    var thirdhit = m_instants.Find(x => x.Hash == m_currentObjectives[i][2].Key.GetHashCode() && x.Color == m_currentObjectives[i][2].Value);
                    if (firsthit != null && secondhit != null && thirdhit != null)
                    {
                        m_hitCount++;
                        m_loseLevelLocked = true;
                        if (m_objectives.Count > 0)
                        {
                            m_currentObjectives[i] = m_objectives[0];
                            m_objectives.RemoveAt(0);
                        }
                        else
                        {
                            m_currentObjectives[i] = null;
                        }
                        m_instants.Remove(firsthit);
                        m_instants.Remove(secondhit);
                        m_instants.Remove(thirdhit);
                        firsthit.IsMatchItem = true;
                        secondhit.IsMatchItem = true;
                        thirdhit.IsMatchItem = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Hints only the first non-null slot, because both branches break, and returns the
        /// transforms to highlight. The list is empty when every slot is null.
        /// </summary>
        protected override List<Transform> OnHint()
        {
            var hintTransforms = new List<Transform>();
            for (int i = 0; i < m_currentObjectives.Count; i++)
            {
                if (m_currentObjectives[i] != null)
                {
                    if (m_currentObjectives[i].Length == 3)
                    {
                        // For triples, items are looked up only by the sprite of the first entry.
                        var itItems = m_instants.FindAll(x => x.Hash == m_currentObjectives[i][0].Key.GetHashCode());
                        var itList = new List<KeyValuePair<Sprite, Color>>(m_currentObjectives[i]);
                        // Walking backwards lets RemoveAt run safely. An item already painted with
                        // a still-needed colour is dropped together with that colour. For example,
                        // with entries red, blue and green and items A red, B white and C white, A
                        // and red are dropped, then B is hinted blue and C green.
                        for (int j = itItems.Count - 1; j >= 0; j--)
                        {
                            hintTransforms.Add(itItems[j].transform);
                            if (itList.Contains(new KeyValuePair<Sprite, Color>(itItems[j].SpriteRenderer.sprite, itItems[j].Color)))
                            {
                                itList.Remove(new KeyValuePair<Sprite, Color>(itItems[j].SpriteRenderer.sprite, itItems[j].Color));
                                itItems.RemoveAt(j);
                            }
                        }
                        for (int j = 0; j < itItems.Count; j++)
                        {
                            var it = itItems[j];
                            var col = itList[j];
                            it.HighliteByColor(col.Value, 3f);
                        }
                        break;
                    }
                    else
                    {
                        var itemsHash = m_instants.FindAll(x =>
                        x.Hash == m_currentObjectives[i][0].Key.GetHashCode()
                        || x.Hash == m_currentObjectives[i][1].Key.GetHashCode());

                        // For pairs, this assumes at least two objects carry one of the two
                        // sprites, and the first object found for each sprite is highlighted.
                        var firstItem = itemsHash.Find(x => x.Hash == m_currentObjectives[i][0].Key.GetHashCode());
                        var secondItem = itemsHash.Find(x => x != firstItem && x.Hash == m_currentObjectives[i][1].Key.GetHashCode());
                        firstItem.HighliteByColor(m_currentObjectives[i][0].Value, 3f);
                        secondItem.HighliteByColor(m_currentObjectives[i][1].Value, 3f);
                        hintTransforms.Add(firstItem.transform);
                        hintTransforms.Add(secondItem.transform);
                        break;
                    }

                }
            }
            return hintTransforms;
        }

        /// <summary>
        /// Shows the hint circle only on the first visit for each combination of level type, bot
        /// and silhouette. The stored key is FIRST_LEVEL_ENTER plus the type and the suffixes;
        /// chainStr stays empty.
        /// </summary>
        private void ShowHintHelp(string type)
        {
            string botStr = string.Empty;
            string siluetStr = string.Empty;
            string chainStr = string.Empty;
            if (m_hasBot)
            {
                botStr = "_bot";
            }
            if (m_hasSiluet)
            {
                siluetStr = "_siluet";
            }
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.FIRST_LEVEL_ENTER + type + botStr + siluetStr + chainStr))
            {
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.FIRST_LEVEL_ENTER + type + botStr + siluetStr + chainStr, 1);
                ShowHintCircleWithoutAnim();
            }
        }

        /// <summary>
        /// Places the first two items that carry either sprite of slot 0 at fixed local positions.
        /// It forces that slot's colours to COLORS[2] and COLORS[0], so the tutorial text can
        /// describe a known solution. The two items come in list order, not in objective-entry
        /// order.
        /// </summary>
        private void PrepareForTutorial()
        {
            m_tutorPhase = 0;
            var itItems = m_instants.FindAll(x => x.Hash == m_currentObjectives[0][0].Key.GetHashCode() || x.Hash == m_currentObjectives[0][1].Key.GetHashCode());
            itItems[0].transform.localPosition = new Vector3(-3f, 1f, itItems[0].transform.localPosition.z);
            itItems[1].transform.localPosition = new Vector3(2f, 0f, itItems[1].transform.localPosition.z);
            m_currentObjectives[0][0] = new KeyValuePair<Sprite, Color>(m_currentObjectives[0][0].Key, m_builder.COLORS[2]);
            m_currentObjectives[0][1] = new KeyValuePair<Sprite, Color>(m_currentObjectives[0][1].Key, m_builder.COLORS[0]);
        }

        /// <summary>
        /// Step 140 is shown on load, 141 after the first brush pick, 142 after the first tap and
        /// 143 after the second brush pick. Each step sets the phase that the next trigger checks.
        /// </summary>
        private void TutorialStep(int step)
        {
            switch (step)
            {
                case 140:
                    var itItems = m_instants.FindAll(x => x.Hash == m_currentObjectives[0][0].Key.GetHashCode() || x.Hash == m_currentObjectives[0][1].Key.GetHashCode());
                    var data = new TutorialData();
                    data.objects = new GameObject[] { itItems[0].gameObject, itItems[1].gameObject };
                    data.IsArrow = false;
                    data.Step = 140;
                    data.Z = 220f;
                    data.NeedOkBtn = false;
                    // The localisation key has the form "Tutorial/Tutorial_step_140".
                    data.Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 140));
                    ApplicationContainer.Instance.EventHolder.OnShowTutorial(data);
                    m_timer.Pause();
                    m_tutorPhase = 1;
                    break;
                case 141:
                    var itItems141 = m_instants.FindAll(x => x.Hash == m_currentObjectives[0][0].Key.GetHashCode() || x.Hash == m_currentObjectives[0][1].Key.GetHashCode());
                    // Marks the first tutorial item, which the player paints in phase 2.
                    HighliteByHintCircle(itItems141[0].gameObject.transform);
                    var data141 = new TutorialData();
                    data141.objects = new GameObject[] { itItems141[0].gameObject };
                    data141.IsArrow = false;
                    data141.Step = 141;
                    data141.Z = 220f;
                    data141.NeedOkBtn = false;
                    data141.Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 141));
                    ApplicationContainer.Instance.EventHolder.OnShowTutorial(data141);
                    m_tutorPhase = 2;
                    break;
                case 142:
                    var data142 = new TutorialData();
                    data142.objects = new GameObject[] { };
                    data142.IsArrow = false;
                    data142.Step = 142;
                    data142.Z = 220f;
                    data142.NeedOkBtn = false;
                    data142.Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 142));
                    ApplicationContainer.Instance.EventHolder.OnShowTutorial(data142);
                    m_tutorPhase = 3;
                    break;
                case 143:
                    var itItems143 = m_instants.FindAll(x => x.Hash == m_currentObjectives[0][0].Key.GetHashCode() || x.Hash == m_currentObjectives[0][1].Key.GetHashCode());
                    // Marks the second tutorial item, which is painted in phase 4.
                    HighliteByHintCircle(itItems143[1].gameObject.transform);
                    var data143 = new TutorialData();
                    data143.objects = new GameObject[] { itItems143[1].gameObject };
                    data143.IsArrow = false;
                    data143.Step = 143;
                    data143.Z = 220f;
                    data143.NeedOkBtn = false;
                    data143.Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 143));
                    ApplicationContainer.Instance.EventHolder.OnShowTutorial(data143);
                    m_tutorPhase = 4;
                    break;
            }

        }

        /// <summary>
        /// Called when the constraint-close event fires. The level is won when the queue is empty
        /// and no slot is non-null; otherwise it is lost once the timer reads zero. The lock set by
        /// a match is cleared in every case.
        /// </summary>
        protected override void CheckComplete()
        {
            if (m_objectives.Count == 0 && !m_currentObjectives.Exists(x => x != null))
            {
                OnComplete();
            }
            else
            {
                if (m_timer.CurrentTime == 0)
                {
                    LoseLevel(false);
                    m_isTimeOver = true;
                }
            }
            m_loseLevelLocked = false;
        }

        /// <summary>
        /// Restores the normal cursor and records whether a bot played before the base completion
        /// runs.
        /// </summary>
        public override void OnComplete()
        {
            ApplicationContainer.Instance.SetDefaultCursor();
            m_levelData.IsBot = m_hasBot;
            base.OnComplete();
        }

        protected override void OnResum()
        {
            m_timer.Resume();
        }

        /// <summary>
        /// Creates the move timer only for moving levels; an existing timer is paused and re-armed.
        /// Because of this, a bomb event or a load never leaves two move loops running.
        /// </summary>
        private void RestartRandomMove()
        {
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
        /// Arms a one-unit timer; when it fires, a random unmatched item moves to a random position
        /// at its own depth, then the timer is re-armed. Items that are active are skipped and a
        /// new pick is scheduled. The loop stops once no unmatched items remain.
        /// </summary>
        private void RandomMoveItem()
        {
            if (m_instants.Count == 0)
                return;
            m_timeRundomMove.Initialize(1, () =>
            {
                if (m_instants.Count == 0)
                    return;

                LevelItem currentElement = null;
                // The integer overload excludes the upper bound, so any index from 0 to Count-1
                // can be picked.
                var rand = Random.Range(0, m_instants.Count);
                currentElement = m_instants[rand];
                var pos = m_builder.GetRandomPosition(currentElement.transform.localPosition.z);

                if (currentElement.IsActive)
                {
                    m_timeRundomMove.Pause();
                    RandomMoveItem();
                    return;
                }
                currentElement.SinusMoveTo(pos, 1f, () =>
                {
                    m_timeRundomMove.Pause();
                    RandomMoveItem();
                });
            });
        }

        /// <summary>
        /// Passed to the builder as the crystal sprite source; the list needs at least one sprite
        /// for the index to be valid.
        /// </summary>
        private Sprite GetCristalSprite()
        {
            return m_spriteCristal[Random.Range(0, m_spriteCristal.Count)];
        }

        /// <summary>
        /// Unsubscribes from the events before base teardown, so no handlers run on the unloaded
        /// level.
        /// </summary>
        public override void UnloadData()
        {
            ApplicationContainer.Instance.EventHolder.OnDestroyItem();
            ApplicationContainer.Instance.SetDefaultCursor();
            UninitEvents();
            base.UnloadData();
        }
    }
}
