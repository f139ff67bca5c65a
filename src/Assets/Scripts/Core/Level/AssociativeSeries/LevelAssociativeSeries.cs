/*
 * Runs an associative-series level: each pooled series gets its sprites looked up by name in the
 * atlases, a builder lays out the board and the objective list, and a series is cleared when two
 * active elements share its out-of-line sprite. The current objective comes from the last entry of
 * m_objectives; a match removes it, flies one element into its silhouette card, pushes the series'
 * remaining elements outward and destroys them, then advances the panels, score and completion
 * check. m_instants, the elements still in play, is shared by matching, hints, the tutorial and a
 * timer loop that slides random idle elements on moving levels.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Level.Associations;
using Assets.Scripts.Core.Level.Builders;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using I2.Loc;

using UnityEngine;
using UnityEngine.U2D;

namespace Assets.Scripts.Core.Level.AssociativeSeries
{
    class LevelAssociativeSeries : LevelHOBase
    {
        /// <summary>
        /// Series definitions, indexed by the ints in m_objectives; LoadSprites attaches to each
        /// series the sprites for its SerieNames.
        /// </summary>
        [SerializeField] private List<AssociativeSeriesObjective> m_seriesPool;
        [SerializeField] private List<SpriteAtlas> m_atlasCommonGroup;
        [SerializeField] private SpriteAtlas m_atlasColor, m_atlasSorting;
        [SerializeField] private List<Sprite> m_spriteCristal;
        [SerializeField] private Sprite m_dinamitSprite;
        [SerializeField] private GameObject m_commonPrefab;
        [SerializeField] private GameObject m_leavesPrefab;

        /// <summary>
        /// Elements still in play. Matched and dropped elements are taken out at once, before their
        /// animations end, so hints, matching and random moves ignore them.
        /// </summary>
        private List<Associations_Element> m_instants;
        /// <summary>
        /// Remaining objectives, as indices into m_seriesPool. The last entry becomes the current
        /// objective, and matches remove entries by value.
        /// </summary>
        private List<int> m_objectives;
        /// <summary>
        /// Stays -1 until SetSiluet reads the first objective after the board is built.
        /// </summary>
        private int m_currentObjective = -1;
        protected AssociativeSeriesBuilder m_builder;
        private List<Sprite> m_objectiveSprite;

        private BotController m_botController;
        private int m_playerScore;
        private int m_botScore;
        private int m_aimScoreForBot;

        private bool m_isSiluetCalculationBlocked;
        bool m_levelComplete;
        bool m_tutorialActive;
        public bool IsSiluet
        {
            get
            {
                return m_hasSiluet;
            }
        }

        /// <summary>
        /// The order matters: LoadSprites must fill in the series sprites before StartLevel builds
        /// the board and shows silhouettes from them.
        /// </summary>
        internal override void Initialize(LevelModel model, List<NonConsumableLevelBoostType> boost, List<LevelController.AreaRect> areas)
        {
            base.Initialize(model, boost, areas);
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySelectedRandomLevelMusic(
                new List<string>
                {
                    MusicTrackList.ho_play_1.ToString(),
                    MusicTrackList.ho_play_2.ToString(),
                    MusicTrackList.ho_play_3.ToString()
                }
            );
            LoadSprites();
            StartLevel();
        }

        /// <summary>
        /// Pools every sprite of the common atlases and the colour atlas, then looks up one sprite
        /// per name in each series' SerieNames. SpriteAtlas.GetSprites returns copies whose names
        /// end in "(Clone)", which is why that suffix is added to the search name. When nothing
        /// matches, Find yields null and the null is still added, so the list stays aligned with
        /// SerieNames.
        /// </summary>
        private void LoadSprites()
        {
            List<Sprite> atlasBackground = new List<Sprite>();

            Sprite[] returnedSprites;
            foreach (SpriteAtlas atlas in m_atlasCommonGroup)
            {
                returnedSprites = new Sprite[atlas.spriteCount];
                atlas.GetSprites(returnedSprites);
                atlasBackground.AddRange(returnedSprites);
            }
            returnedSprites = new Sprite[m_atlasColor.spriteCount];
            m_atlasColor.GetSprites(returnedSprites);
            atlasBackground.AddRange(returnedSprites);
            
            foreach (AssociativeSeriesObjective objective in m_seriesPool)
            {
                List<Sprite> serieSprite = new List<Sprite>();

                foreach (string name in objective.SerieNames)
                {
                    serieSprite.Add(atlasBackground.Find(x => x.name.Contains(name + "(Clone)")));
                }
                objective.SetSerieSprites(serieSprite);
            }

            
        }

        /// <summary>
        /// Each subscription made here is undone in UninitEvents.
        /// </summary>
        protected override void InitEvents()
        {
            base.InitEvents();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCristalFaundEvent += OnCristalFound;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnBombDoneEvent += RestartRandomMove;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCardLevelCompleteEvent += OnComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnConstraintCloseEvent += CheckComplete;
            
        }

        protected override void UninitEvents()
        {
            // If the application container is already gone, nothing is unsubscribed, and that
            // includes the base handlers.
            if (Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }
            base.UninitEvents();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCristalFaundEvent -= OnCristalFound;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnBombDoneEvent -= RestartRandomMove;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCardLevelCompleteEvent -= OnComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnConstraintCloseEvent -= CheckComplete;
            
        }

        /// <summary>
        /// Rebuilds the board from scratch; it is also the loading-screen callback of OnRestart.
        /// The builder fills m_instants, m_objectives and the leaves list and grid, so SetSiluet
        /// and the tutorial setup in BuildLevelComplete must come after it.
        /// </summary>
        protected override void StartLevel()
        {
            base.StartLevel();
            m_levelComplete = false;
            m_loseLevelLocked = false;
            m_hitCount = 0;
            m_builder = new AssociativeSeriesBuilder();
            m_builder.Build(m_currentLevelModel, m_seriesPool, m_levelItemObj, transform,
                out m_instants, out m_objectives, GetCristalSprite, 
                m_commonPrefab, m_leavesPrefab, m_dinamitSprite,
                ref m_leavesList, ref m_leavesGrid, m_areas);
            SetSiluet();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangePairInIngamePanel(m_hitCount);
            BuildLevelComplete();
            
            InitTimers();
            // The first start of a moving level creates the random-move timer. On later starts an
            // existing timer is paused and rearmed, so only one move loop runs. A level that is
            // not moving and has no timer gets no random moves.
            if(m_timeRundomMove == null && m_currentLevelModel.IsMoving)
            {
                m_timeRundomMove = AddTimer();
                RandomMoveItem();
            }
            else if(m_timeRundomMove != null)
            {
                m_timeRundomMove.Pause();
                RandomMoveItem();
            }
        }

        /// <summary>
        /// Clears the cached objective sprites and tells listeners to destroy items and that the
        /// level starts. It then rebuilds through StartLevel once the loading screen calls back.
        /// </summary>
        public override void OnRestart()
        {
            base.OnRestart();
            m_objectiveSprite = null;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItem();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelStart(m_currentLevelModel);
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowLoadingScreen(StartLevel);
        }

        protected override void BuildLevelComplete()
        {
            base.BuildLevelComplete();
            // The tutorial is staged only while the game state has no key for the
            // associative-series step; TryMatchItem writes that key on the tutorial match.
            if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + (int)TutorialSteps.ASSOCIATIVE_SERIES))
            {
                PrepareForTutorial();
            }
        }

        /// <summary>
        /// Hints the current objective only when exactly two elements show its out-of-line sprite.
        /// Otherwise the returned list is empty and no leaves move.
        /// </summary>
        protected override List<Transform> OnHint()
        {
            List<Transform> output = new List<Transform>();
            List<Associations_Element> activeSerieInstant = m_instants.FindAll(x => x.SpriteRenderer.sprite == m_seriesPool[m_currentObjective].GetOutOfLineSprite());

            if (activeSerieInstant.Count == 2)
            {
                output.Add(activeSerieInstant[0].transform);
                output.Add(activeSerieInstant[1].transform);
            }
            
            if (m_leavesList != null && m_leavesList.Count > 0)
            {
                List<LeavesHO> fullHint = new List<LeavesHO>();
                for (int i = 0; i < output.Count; i++)
                {
                    for (int j = 0; j < m_leavesList.Count; j++)
                    {
                        // A leaf counts as covering a hinted element when its x and y lie within
                        // 2.5 units of it; z is ignored.
                        if (Vector2.Distance(output[i].position, new Vector2(m_leavesList[j].gameObject.transform.position.x, m_leavesList[j].gameObject.transform.position.y)) < 2.5f)
                        {
                            fullHint.Add(m_leavesList[j]);
                        }
                    }
                }
                // The candidate destinations are the empty grid cells, minus any within 2.5 units
                // of a hinted element, so a moved leaf does not cover it again.
                List<Vector2> freeCell = new List<Vector2>();
                foreach (CellLeaves item in m_leavesGrid)
                {
                    if (item.IsEmpty)
                    {
                        freeCell.Add(item.PosCell);
                    }
                }
                for (int i = 0; i < output.Count; i++)
                {
                    freeCell.RemoveAll(x => Vector2.Distance(output[i].position, x) < 2.5f);
                }
                // Leaves are paired with free cells in order. With 3 covering leaves and 2 free
                // cells, the first two leaves move and the third stays.
                int num = 0;
                foreach (LeavesHO item in fullHint)
                {
                    if (num >= freeCell.Count) break;
                    Vector2 pos = freeCell[num];
                    Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/leaves_move_" + Random.Range(1, 2));
                    item.SinusMove(new Vector3(pos.x, pos.y, item.transform.localPosition.z), Singleton<ApplicationContainer>.Instance.GlobalConst.LEAVES_MOVE_DURATION, null);
                    num++;
                }
            }

            return output;
        }

        public List<LevelItem> OnHintForBot()
        {
            List<LevelItem> output = new List<LevelItem>();

            return output;
        }

        /// <summary>
        /// With no objectives left, the level completes before the base check runs. The match flow
        /// calls this after each removal, and it also handles the constraint-close event.
        /// </summary>
        protected override void CheckComplete()
        {
            if (m_objectives.Count == 0)
                OnComplete();
            base.CheckComplete();
        }

        /// <summary>
        /// Requires at least one objective from the builder; the panels are filled with the sprites
        /// of the last objective's series.
        /// </summary>
        private void SetSiluet() 
        {
            m_objectiveSprite = new List<Sprite>();
            m_currentObjective = m_objectives[m_objectives.Count - 1];
            m_objectiveSprite = m_seriesPool[m_currentObjective].SerieSprites;
            Singleton<ApplicationContainer>.Instance.EventHolder.FillSiluetPanels(m_objectiveSprite);
        }

        /// <summary>
        /// Runs after a match animation. m_objectives no longer holds the matched entry, so this
        /// moves to the new last objective and replaces each panel sprite by index. With no
        /// objectives left, the panels stay as they are.
        /// </summary>
        private void ChangeSiluet()
        {
            if (m_objectives.Count > 0)
            {
                m_currentObjective = m_objectives[m_objectives.Count - 1];
                m_objectiveSprite = m_seriesPool[m_currentObjective].SerieSprites;
                for (int i = 0; i < m_objectiveSprite.Count; i++)
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.ChangeSiluetPanel(m_objectiveSprite[i], i);
                }
            }
        }

        /// <summary>
        /// Blocked items never match. When a player click gives no match, every other active
        /// non-bot element is deactivated, so a failed pair leaves only the latest click selected:
        /// A, then a non-matching B, leaves B active. Bot selections are not cleared here.
        /// </summary>
        protected override void OnItemActive(LevelItem item)
        {
            base.OnItemActive(item);

            bool matched = false;

            if (!item.IsBlocked)
            {
                matched = TryMatchItem(item.IsActiveByBot);
            }

            if (!matched && !item.IsActiveByBot)
            {
                var actives = m_instants.FindAll(x => x.IsActive == true);
                if (actives.Count > 1)
                {
                    foreach (var active in actives)
                    {
                        if (active != item && !active.IsActiveByBot)
                        {
                            active.DeactivateItem();
                        }
                    }
                }
            }


            CountClick(item);
        }

        /// <summary>
        /// Player and bot selections are checked separately, so a player element never pairs with a
        /// bot element. A match needs exactly two active elements on that side with the same
        /// sprite, and that sprite must be the current series' out-of-line sprite.
        /// </summary>
        bool TryMatchItem(bool isActiveByBot)
        {
            List<Associations_Element> activeItems;
            if (isActiveByBot)
            {
                activeItems = m_instants.FindAll(x => x.IsActive == true && x.IsActiveByBot);
            } else
            {
                activeItems = m_instants.FindAll(x => x.IsActive == true && !x.IsActiveByBot);
            }
            
            if (activeItems.Count == 2 && activeItems[0].SpriteRenderer.sprite == activeItems[1].SpriteRenderer.sprite &&
                m_seriesPool[m_currentObjective].IsOutOfLine(activeItems[0].SpriteRenderer.sprite))
            {
                m_loseLevelLocked = true;
                // A match during the tutorial marks the step done, closes the tutorial and resumes
                // the timer that TutorialStep paused.
                if (m_tutorialActive == true)
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + (int)TutorialSteps.ASSOCIATIVE_SERIES, 1);
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();
                    m_tutorialActive = false;
                    m_timer.Resume();
                }
                // List<int>.Remove removes by value, not by index.
                m_objectives.Remove(m_currentObjective);
                // The first element flies to the silhouette card keyed by its sprite while
                // shrinking to half size. Only when that move ends are the hit count, silhouettes,
                // score, completion and random moves updated. DropItems runs inside the combine
                // callback, while m_currentObjective still names the matched series, because
                // ChangeSiluet advances it only after the move.
                activeItems[0].Combine(() =>
                {
                    Vector3 targetPosition = Singleton<ApplicationContainer>.Instance.UIController.SiluetsInCard.Find(it => it.Key == activeItems[0].SpriteRenderer.sprite).Value.position;
                    activeItems[0].SpriteRenderer.sortingOrder = (int)SortingLayerType.Bomb;
                    activeItems[0].ScaleTo(Vector3.one * .5f, Singleton<ApplicationContainer>.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION, null);
                    activeItems[0].MoveTo(targetPosition, Singleton<ApplicationContainer>.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION, () =>
                    {
                        activeItems[0].DestroySelf();
                        m_hitCount++;
                        ChangeSiluet();
                        CalculateScore(false);
                        CheckComplete();
                        RestartRandomMove();
                    }
                    );
                    DropItems();
                }, false);

                activeItems[1].Combine(null, true);
                // Both elements leave m_instants now, while their animations still run, so nothing
                // else selects them.
                m_instants.Remove(activeItems[0]);
                m_instants.Remove(activeItems[1]);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Collects the elements showing any sprite of the current series and slides each one to
        /// its local position with x and y tripled, e.g. (1, -2, z) to (3, -6, z), pushing it away
        /// from the parent origin. Only the first element's move callback destroys the whole group.
        /// At least one such element must exist, since the first is read without a check.
        /// </summary>
        private void DropItems()
        {
            List<Associations_Element> serieInstants = new List<Associations_Element>();
            for (int i = 0; i < m_seriesPool[m_currentObjective].SerieSprites.Count; i++)
            {
                serieInstants.AddRange(m_instants.FindAll(x => x.SpriteRenderer.sprite == m_seriesPool[m_currentObjective].SerieSprites[i]));
            }
            Vector3 targetPosition = new Vector3(serieInstants[0].transform.localPosition.x * 3, serieInstants[0].transform.localPosition.y * 3, serieInstants[0].transform.localPosition.z);
            serieInstants[0].IsMatchItem = true;
            serieInstants[0].MoveTo(targetPosition, Singleton<ApplicationContainer>.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION, 
            () =>
            {
                DestroyItems(serieInstants);
            });
            m_instants.Remove(serieInstants[0]);

            for (int i = 1; i < serieInstants.Count; i++)
            {
                targetPosition = new Vector3(serieInstants[i].transform.localPosition.x * 3, serieInstants[i].transform.localPosition.y * 3, serieInstants[i].transform.localPosition.z);
                serieInstants[i].IsMatchItem = true;
                serieInstants[i].MoveTo(targetPosition, Singleton<ApplicationContainer>.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION);
                m_instants.Remove(serieInstants[i]);
            }
        }

        private void DestroyItems(List<Associations_Element> items)
        {
            foreach (Associations_Element item in items)
            {
                item.DestroySelf();
            }

        }

        /// <summary>
        /// Arms the timer with 1f and a callback that picks a random element in play. An active
        /// element is skipped by rearming at once; otherwise the element slides to a builder-chosen
        /// position, keeping its z, and the loop rearms when that slide ends. Nothing is armed once
        /// m_instants is empty.
        /// </summary>
        private void RandomMoveItem()
        {
            if (m_instants.Count == 0)
                return;

            m_timeRundomMove.Initialize(1f, () =>
            {
                LevelItem item = null;
                int index = Random.Range(0, m_instants.Count);
                item = m_instants[index];
                Vector3 pos = m_builder.GetRandomPosition(item.transform.localPosition.z);
                if (item.IsActive == true)
                {
                    m_timeRundomMove.Pause();
                    RandomMoveItem();
                    return;
                }
                item.SinusMoveTo(pos, 1f, () =>
                {
                    m_timeRundomMove.Pause();
                    RandomMoveItem();
                });
            });
        }

        /// <summary>
        /// Tells listeners to destroy items and drops this level's subscriptions before the base
        /// unload.
        /// </summary>
        public override void UnloadData()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItem();
            UninitEvents();
            base.UnloadData();
        }

        /// <summary>
        /// Starts the level timer once loading ends; the tutorial may pause it again straight away.
        /// </summary>
        protected override void OnLevelLoadingComplete()
        {
            m_timer.Resume();
            TutorialStep();
        }

        protected override void LoseLevel(bool loseByBot)
        {
            if (m_timer != null)
                m_timer.Pause();
            base.LoseLevel(loseByBot);
        }

        void LoseLevelBot()
        {
            LoseLevel(true);
        }

        private int CalculateCount()
        {
            return m_objectives.Count;
        }

        /// <summary>
        /// For the tutorial, places the current series' two out-of-line elements at local (0, -1)
        /// and (2, 1), keeping their z. Requires at least two such elements.
        /// </summary>
        void PrepareForTutorial()
        {
            m_tutorialActive = true;
            List<Associations_Element> instant = m_instants.FindAll(x => x.SpriteRenderer.sprite == m_seriesPool[m_currentObjective].GetOutOfLineSprite());
            instant[0].transform.localPosition = new Vector3(0, -1f, instant[0].transform.localPosition.z);
            instant[1].transform.localPosition = new Vector3(2f, 1f, instant[1].transform.localPosition.z);
        }

        /// <summary>
        /// Shows the tutorial text for this step and pauses the level timer until the tutorial
        /// match in TryMatchItem resumes it.
        /// </summary>
        void TutorialStep()
        {
            if (m_tutorialActive)
            {
                TutorialData td = new TutorialData();
                List<Associations_Element> instant = m_instants.FindAll(x => m_seriesPool[m_currentObjective].SerieSprites.Contains(x.SpriteRenderer.sprite));
                td.IsArrow = false;
                td.Step = (int)TutorialSteps.ASSOCIATIVE_SERIES;
                td.Z = 220f;
                td.NeedOkBtn = false;
                td.Text = LocalizationManager.GetTranslation($"Tutorial/Tutorial_step_{(int)TutorialSteps.ASSOCIATIVE_SERIES}");
                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowTutorial(td);
                m_timer.Pause();
            }
        }

        protected override void OnResum()
        {
            m_timer.Resume();
        }

        private void NeedShowAutoHint()
        {
            ShowHintHelp(m_currentLevelModel.Type);
        }

        /// <summary>
        /// The key joins FIRST_LEVEL_ENTER, the level type and "_siluet" when the level has
        /// silhouettes; the shadow and time parts are empty here. The key is stored before the hint
        /// circle appears, so later calls with the same key skip it.
        /// </summary>
        private void ShowHintHelp(string type)
        {
            string shadow = string.Empty;
            string siluet = string.Empty;
            string time = string.Empty;
            if (m_hasSiluet)
            {
                siluet = "_siluet";
            }

            if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_LEVEL_ENTER + type + shadow + siluet + time))
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_LEVEL_ENTER + type + shadow + siluet + time, 1);
                ShowHintCircleWithoutAnim();
            }
        }

        


        /// <summary>
        /// Uses the same branching as the end of StartLevel. It runs after each match and when a
        /// bomb finishes, rearming the move loop over the reduced m_instants.
        /// </summary>
        private void RestartRandomMove() 
        {
            if(m_timeRundomMove == null && m_currentLevelModel.IsMoving)
            {
                m_timeRundomMove = AddTimer();
                RandomMoveItem();
            } 
            else if(m_timeRundomMove != null)
            {
                m_timeRundomMove.Pause();
                RandomMoveItem();
            }
        }

        public override Vector2 GetAreaSafePosition(LevelItem element)
        {
            return m_builder.GetCheckedPosition(element);
        }

        /// <summary>
        /// Returns true when every item of second is somewhere in first. An empty second gives
        /// true, and repeats are not counted, so [a, a] is contained in [a].
        /// </summary>
        bool ContainsSublist<T>(List<T> first, List<T> second)
        {
            foreach (T item in second)
            {
                if (!first.Contains(item))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Passed to the builder as a delegate. Random.Range with int bounds excludes the upper
        /// bound, so any index from 0 to Count - 1 can come out.
        /// </summary>
        private Sprite GetCristalSprite()
        {
            return m_spriteCristal[Random.Range(0, m_spriteCristal.Count)];
        }

    }
}
