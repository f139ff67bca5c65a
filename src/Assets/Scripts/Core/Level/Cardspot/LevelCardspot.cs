/*
 * Runs a card-matching level on top of the shared level base. On initialize it gathers item
 * sprites from sprite atlases by season, then builds the cards and the list of item pairs to find
 * through a CardspotBuilder. Clicks arrive in OnItemActive: when every item of a pair is active,
 * the pair leaves m_currentObjectives, a match animation plays, and a chained callback raises the
 * hit count, scores and checks completion. Hints only target a pair whose items sit on the top
 * cards of stacks 0 and 1, and otherwise circle the skip button. Fog levels add a dark overlay
 * whose light follows the cursor and widens with each scored match.
 */
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.Tools;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

namespace Assets.Scripts.Core.Level.Cardspot
{
    internal class LevelCardspot : LevelHOBase
    {
        /// <summary>
        /// Lerp factor applied once per frame in CursorFollow; at 1 the light lands exactly on the
        /// cursor every frame, smaller values make it trail behind.
        /// </summary>
        [SerializeField]
        private float m_darkLighterFollowSpeed = 1f;
        [SerializeField]
        private Transform m_toolParent;
        /// <summary>
        /// Every atlas here feeds m_toolList in Initialize, except that one named atlas is skipped
        /// in season 1.
        /// </summary>
        [SerializeField]
        private List<SpriteAtlas> m_toolsAtlas;
        /// <summary>
        /// In season 2 every atlas in this list is read; in any other season only the first, so the
        /// list must hold at least one entry.
        /// </summary>
        [SerializeField]
        private List<SpriteAtlas> m_halvesAtlas;
        /// <summary>
        /// Read the same way as m_halvesAtlas: all entries in season 2, only the first otherwise.
        /// </summary>
        [SerializeField]
        private List<SpriteAtlas> m_colorAtlas;
        [SerializeField]
        private SpriteRenderer m_darkLayer;
        [SerializeField]
        private SpriteRenderer m_darkCircle;
        [SerializeField]
        private Transform m_darkLighter;
        [SerializeField]
        private GameObject m_shinePrefab;
        [SerializeField]
        private GameObject m_cardPrefab;
        [SerializeField]
        private AdvansedCardController m_cardController;
        [SerializeField]
        private GameObject m_magickPrefab;
        [SerializeField]
        private Sprite m_wildCardSprite;

        /// <summary>
        /// Alpha the dark layer and circle fade up to in EnableDark and fade down from in
        /// DisableDark.
        /// </summary>
        private readonly float m_darkDensity = 0.9375f;

        /// <summary>
        /// Sprite pools filled in Initialize and handed to the builder; which pool is used depends
        /// on the level type chosen in StartLevel.
        /// </summary>
        private List<Sprite> m_toolList;
        private List<Sprite> m_toolHalvesList;
        private List<Sprite> m_toolColorList;

        /// <summary>
        /// Output slot for the builder calls; its pairs are copied into m_currentObjectives and the
        /// list is then cleared, so it is empty between builds.
        /// </summary>
        private List<HO_Element[]> m_instants;
        /// <summary>
        /// Pairs still to find. Element 0 of each array is the one animated onto element 1 on a
        /// match, and PairOnTop expects element 1 on stack 0 and element 0 on stack 1. A found pair
        /// is removed by index in AfterMatchRecalculate.
        /// </summary>
        private List<HO_Element[]> m_currentObjectives;

        private List<HO_Element> m_wildCardList;

        private CardspotBuilder m_builder;

        private bool m_wildCardEnabled = true;
        private bool m_matchFake = true;

        /// <summary>
        /// GetTop(0) is checked for null first, so an empty stack 0 reads as false rather than
        /// throwing.
        /// </summary>
        public bool FakeCardOnTop
        {
            get
            {
                return m_cardController.GetTop(0) != null && m_cardController.GetTop(0).IsFakeCard;
            }
        }

        /// <summary>
        /// Count of consecutive scored matches on fog levels, capped at 5 in CalculateScore and
        /// reset to 0 by StartLevel and ComboMissmatch; it drives ScaleDarkLight.
        /// </summary>
        protected int m_darkFactor;

        private int m_playerScore;

        private bool m_levelComplete;

        private bool m_darkEnabled;

        /// <summary>
        /// Maps an item's instance id to the shine spawned on it while it is active on a fog level.
        /// It is created in EnableDark, which only runs on fog levels once loading completes.
        /// </summary>
        private Dictionary<int, GameObject> m_itemShineDictionary;

        /// <summary>
        /// One particle object reused for every match: shown when the match animation ends, flown
        /// to the match counter, and hidden again by the after-match callback.
        /// </summary>
        private GameObject m_magickParticleInstant;

        /// <summary>
        /// Loads sprite pools, starts random level music from three tracks, marks the level in
        /// progress and builds it through StartLevel. The particle is created last, after the items
        /// exist.
        /// </summary>
        internal override void Initialize(LevelModel levelModel, List<NonConsumableLevelBoostType> boost, List<LevelController.AreaRect> areas)
        {
            base.Initialize(levelModel, boost, areas);

            m_toolList = new List<Sprite>();
            Sprite[] array;
            foreach (SpriteAtlas atlas in m_toolsAtlas)
            {
                // In season 1 the atlas with this name is left out of the tool pool; every other
                // tools atlas is added whole.
                if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason == 1 && atlas.name == "ToolsCommon_4")
                    continue;

                array = new Sprite[atlas.spriteCount];
                atlas.GetSprites(array);
                m_toolList.AddRange(array);
            }

            m_toolHalvesList = new List<Sprite>();
            m_toolColorList = new List<Sprite>();
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason == 2)
            {
                foreach (SpriteAtlas atlas in m_halvesAtlas)
                {
                    array = new Sprite[atlas.spriteCount];
                    atlas.GetSprites(array);
                    m_toolHalvesList.AddRange(array);
                }

                foreach (SpriteAtlas atlas in m_colorAtlas)
                {
                    array = new Sprite[atlas.spriteCount];
                    atlas.GetSprites(array);
                    m_toolColorList.AddRange(array);
                }
            }
            else
            {
                // Outside season 2 only the first halves and color atlases are read.
                array = new Sprite[m_halvesAtlas[0].spriteCount];
                m_halvesAtlas[0].GetSprites(array);
                m_toolHalvesList.AddRange(array);

                array = new Sprite[m_colorAtlas[0].spriteCount];
                m_colorAtlas[0].GetSprites(array);
                m_toolColorList.AddRange(array);
            }

            // Halves and color pools are ordered with the shared sprite comparer before the
            // builder reads them; the tool pool keeps atlas order.
            m_toolHalvesList.Sort(Singleton<ApplicationContainer>.Instance.Utility.SpriteByNameComparer);
            m_toolColorList.Sort(Singleton<ApplicationContainer>.Instance.Utility.SpriteByNameComparer);

            var audio = Singleton<ApplicationContainer>.Instance.AudioController;
            audio.PlaySelectedRandomLevelMusic(new List<string> { MusicTrackList.ho_play_1.ToString(), MusicTrackList.ho_play_2.ToString(), MusicTrackList.ho_play_3.ToString() });

            // State is set before StartLevel so the build runs with the level already marked in
            // progress.
            m_currentState = LevelBase.GameState.InProgress;

            StartLevel();

            // Created once per Initialize, parented to the level, and kept inactive until a match
            // needs it.
            m_magickParticleInstant = Instantiate(m_magickPrefab, transform);
            m_magickParticleInstant.gameObject.SetActive(false);
        }

        /// <summary>
        /// Each subscription here has a matching removal in UninitEvents; adding one means adding
        /// both.
        /// </summary>
        protected override void InitEvents()
        {
            base.InitEvents();

            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemDeactivateEvent += OnItemDeactivate;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCardLevelCompleteEvent += OnComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnConstraintCloseEvent += CheckComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSkipCardButtonClickEvent += OnSkipCardButtonClick;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchObjectsForTutorialEvent += SwitchTutorialObjects;
        }

        protected override void UninitEvents()
        {
            // When the application container is gone, nothing is unsubscribed, including the base
            // events.
            if (Singleton<ApplicationContainer>.Instance == null)
                return;

            base.UninitEvents();

            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemDeactivateEvent -= OnItemDeactivate;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCardLevelCompleteEvent -= OnComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnConstraintCloseEvent -= CheckComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSkipCardButtonClickEvent -= OnSkipCardButtonClick;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchObjectsForTutorialEvent -= SwitchTutorialObjects;
        }

        /// <summary>
        /// Resets per-run state, picks the builder by level type (the halves type string first,
        /// then the color flag, else simple), then calls BuildLevelComplete. That call runs
        /// PrepareTutorial, which reads m_currentObjectives, so the build must come first.
        /// </summary>
        protected override void StartLevel()
        {
            base.StartLevel();

            m_levelComplete = false;
            m_loseLevelLocked = false;
            m_hitCount = 0;
            m_builder = new CardspotBuilder();
            m_wildCardList = new List<HO_Element>();
            // The halves type is matched by exact string, so it wins even when the model also sets
            // IsColor.
            if (m_currentLevelModel.Type == "cardspotHalves")
                BuildHalvesItems();
            else if (m_currentLevelModel.IsColor)
                BuildColorItems();
            else BuildSimpleItems();

            BuildLevelComplete();
            // Reports the freshly reset hit count of 0 to the in-game panel.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangePairInIngamePanel(m_hitCount);

            InitTimers();
            m_comboScoreFactor = 1;
            m_darkFactor = 0;
            // With m_darkFactor at 0 the light is scaled back to 1 for the new run.
            if (m_currentLevelModel.IsFog)
                ScaleDarkLight(m_darkFactor);
        }

        /// <summary>
        /// The three Build methods differ only in the builder call and the sprite pool. Each copies
        /// the new pairs into a fresh objective list and unblocks every item in them so the player
        /// can click them.
        /// </summary>
        private void BuildSimpleItems()
        {
            m_currentObjectives = new List<HO_Element[]>();
            m_builder.BuildSimpleItems(m_currentLevelModel, m_toolList, m_levelItemObj, m_toolParent, out m_instants, m_cardController, m_cardPrefab);
            m_currentObjectives.AddRange(m_instants);

            foreach (HO_Element[] pair in m_currentObjectives)
                foreach (HO_Element item in pair)
                    item.IsBlocked = false;

            m_instants.Clear();
        }

        private void BuildColorItems()
        {
            m_currentObjectives = new List<HO_Element[]>();
            m_builder.BuildColorItems(m_currentLevelModel, m_toolColorList, m_levelItemObj, m_toolParent, out m_instants, m_cardController, m_cardPrefab);
            m_currentObjectives.AddRange(m_instants);

            foreach (HO_Element[] pair in m_currentObjectives)
                foreach (HO_Element item in pair)
                    item.IsBlocked = false;

            m_instants.Clear();
        }

        private void BuildHalvesItems()
        {
            m_currentObjectives = new List<HO_Element[]>();
            m_builder.BuildHalvesItems(m_currentLevelModel, m_toolHalvesList, m_levelItemObj, m_toolParent, out m_instants, m_cardController, m_cardPrefab);
            m_currentObjectives.AddRange(m_instants);

            foreach (HO_Element[] pair in m_currentObjectives)
                foreach (HO_Element item in pair)
                    item.IsBlocked = false;

            m_instants.Clear();
        }

        /// <summary>
        /// Destroys current items, fades the fog out and rebuilds the level behind the loading
        /// screen, with StartLevel running from that screen's callback.
        /// </summary>
        public override void OnRestart()
        {
            base.OnRestart();

            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItem();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelStart(m_currentLevelModel);
            if (m_currentLevelModel.IsFog)
                DisableDark();
            m_currentState = LevelBase.GameState.InProgress;
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowLoadingScreen(() => StartLevel());
        }

        protected override void BuildLevelComplete()
        {
            base.BuildLevelComplete();

            // Random.Range with int bounds excludes the upper bound, so with FAKECARD_INDEX_SHIFT
            // of 4 the shift is 1, 2 or 3. SkipCard uses it for non-fake cards, and it is
            // re-rolled on every match.
            m_skipCardShift = Random.Range(1, Singleton<ApplicationContainer>.Instance.GlobalConst.FAKECARD_INDEX_SHIFT);

            PrepareTutorial();
        }

        /// <summary>
        /// Fog fades in and the timer resumes only once loading completes. The card controller then
        /// shifts between stacks 0 and 1 with TutorialStep as the callback, and the first-entry
        /// hint is shown before the base handler runs.
        /// </summary>
        protected override void OnLevelLoadingComplete()
        {
            if (m_currentLevelModel.IsFog)
                EnableDark();
            m_timer.Resume();
            m_cardController.ShiftTopTop(0, 1, TutorialStep);
            ShowHintHelp(m_currentLevelModel.Type);
            base.OnLevelLoadingComplete();
        }

        /// <summary>
        /// Handles an activated item. While a wildcard is armed and the click is the player's, the
        /// click goes to OnActiveWildcard instead of pair matching. Otherwise the item's pair is
        /// looked up by KeyPair, and a full match runs the match path and returns before
        /// CountClick.
        /// </summary>
        protected override void OnItemActive(LevelItem item)
        {
            base.OnItemActive(item);

            // After time is over no matching or shine happens, but CountClick at the end still
            // runs.
            if (!m_isTimeOver)
                if (item as HO_Element)
                {
                    if (m_wildcardIsActive && !item.IsActiveByBot)
                        OnActiveWildcard();
                    else
                    {
                        // The pair is found by the KeyPair of its first element, so any item of
                        // the pair finds it.
                        HO_Element[] currentPair = m_currentObjectives.Find(x => x != null && x[0].KeyPair == ((HO_Element)item).KeyPair);
                        if (currentPair != null)
                        {
                            int pairIndex = m_currentObjectives.IndexOf(currentPair);

                            // AllIsActive also requires every item to share the same
                            // IsActiveByBot, so a pair opened half by a bot and half by the player
                            // does not match.
                            if (AllIsActive(currentPair, item.IsActiveByBot))
                            {
                                // Set at match time; StartLevel clears it again for the next run.
                                m_loseLevelLocked = true;

                                // Removes the pair from m_currentObjectives right away, so hints
                                // and later clicks no longer find it, and returns the chain run
                                // when the particle reaches the counter.
                                var afterMatch = AfterMatchRecalculate(pairIndex, item.IsActiveByBot);

                                // Item 0 is reparented and put at item 1's z minus 40, then
                                // animated to item 1's x and y at that same depth, with item 1's
                                // scale and rotation.
                                currentPair[0].transform.parent = m_toolParent;
                                currentPair[0].transform.position = new Vector3(currentPair[0].transform.position.x, currentPair[0].transform.position.y, currentPair[1].transform.position.z - 40);
                                Vector3 endLocalPosition = new Vector3(currentPair[1].transform.position.x, currentPair[1].transform.position.y, currentPair[1].transform.position.z - 40);
                                currentPair[0].MatchCardItem(endLocalPosition, currentPair[0].transform.localScale, currentPair[1].transform.rotation.eulerAngles, delegate
                                {
                                    // The match callback runs before afterMatch raises m_hitCount,
                                    // so the shift happens only if more pairs remain: with
                                    // PairCount 5 it runs while m_hitCount is 0 to 3 and is
                                    // skipped on the fifth find.
                                    if (m_hitCount < m_currentLevelModel.PairCount - 1)
                                        m_cardController.ShiftTopTop(0, 1, RecallHintLine);

                                    m_magickParticleInstant.gameObject.SetActive(true);
                                    Vector3 endPosition = new Vector3(Singleton<ApplicationContainer>.Instance.UIController.MatchCounterPosition.x,
                                        Singleton<ApplicationContainer>.Instance.UIController.MatchCounterPosition.y, 100);
                                    StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.
                                        ExponentMoveWorld(m_magickParticleInstant.transform, endLocalPosition, endPosition, 1f, afterMatch));
                                });
                                // Item 1 is deactivated at once while item 0 is still animating
                                // onto it.
                                currentPair[1].DeactivateItem();

                                Singleton<ApplicationContainer>.Instance.EventHolder.OnItemMatch(currentPair[1].transform.GetHashCode());
                                Singleton<ApplicationContainer>.Instance.EventHolder.DestroyHintLine();
                                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/pair_find_1");

                                return;
                            }
                        }
                    }

                    // Reached for a click that did not complete a pair on a fog level. The item
                    // moves 150 units toward negative z and gets a shine keyed by instance id;
                    // OnItemDeactivate undoes both.
                    if (m_currentLevelModel.IsFog)
                    {
                        item.transform.localPosition += Vector3.back * 150f;
                        GameObject shine = Instantiate(m_shinePrefab, item.gameObject.transform);
                        m_itemShineDictionary.Add(item.GetInstanceID(), shine);
                    }
                }

            CountClick(item);
        }

        /// <summary>
        /// Uses the first active item on the top card of stack 0, or failing that stack 1, as the
        /// wildcard's partner. If neither has an active item nothing happens and the wildcard stays
        /// armed.
        /// </summary>
        protected override void OnActiveWildcard()
        {
            LevelItem fake = m_cardController.GetTop(0).CardItems.Find(x => x != null && x.IsActive);
            if (fake == null)
                fake = m_cardController.GetTop(1).CardItems.Find(x => x != null && x.IsActive);

            if (fake != null)
            {
                m_loseLevelLocked = true;

                // Same chain as AfterMatchRecalculate, but it always scores as the player and
                // removes no pair from m_currentObjectives.
                var afterMatch = new global::System.Action(HitcountIncreace);
                afterMatch += () => CalculateScore(false);
                afterMatch += CheckComplete;
                afterMatch += () => m_magickParticleInstant.gameObject.SetActive(false);

                m_wildcardIsActive = false;
                Singleton<ApplicationContainer>.Instance.EventHolder.PlayWildcardMatchAnimation(fake.transform.position, delegate
                {
                    // Same rule as the pair match: the stacks shift only while more pairs remain
                    // after this one.
                    if (m_hitCount < m_currentLevelModel.PairCount - 1)
                        m_cardController.ShiftTopTop(0, 1, RecallHintLine);

                    m_magickParticleInstant.gameObject.SetActive(true);
                    Vector3 endPosition = new Vector3(Singleton<ApplicationContainer>.Instance.UIController.MatchCounterPosition.x, Singleton<ApplicationContainer>.Instance.UIController.MatchCounterPosition.y, 100);
                    // Unlike the pair match, this flight uses ExponentMove and starts from the
                    // matched item's position.
                    StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ExponentMove(m_magickParticleInstant.transform, fake.transform.position, endPosition, 1f, afterMatch));
                });
                ((HO_Element)fake).DeactivateItem();
                Singleton<ApplicationContainer>.Instance.EventHolder.DestroyHintLine();
                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/pair_find_1");
                OnWildcardMatch();
            }
        }

        /// <summary>
        /// Reverses the fog shine: moves the item 150 units back toward positive z and destroys its
        /// shine. Items with no entry, items that are not HO_Element, and calls after time is over
        /// are ignored.
        /// </summary>
        private void OnItemDeactivate(LevelItem item)
        {
            if (!m_isTimeOver)
                if (item as HO_Element)
                    if (m_currentLevelModel.IsFog && m_itemShineDictionary.ContainsKey(item.GetInstanceID()))
                    {
                        item.transform.localPosition += Vector3.forward * 150f;
                        Destroy(m_itemShineDictionary[item.GetInstanceID()]);
                        m_itemShineDictionary.Remove(item.GetInstanceID());
                    }
        }

        private void OnSkipCardButtonClick()
        {
            // The skip runs first; if the line hint boost is active, the next hint line is then
            // requested with false.
            SkipCard();
            if (m_isBoostInProgress[ConsumableLevelBoostType.LineHint])
                Singleton<ApplicationContainer>.Instance.EventHolder.ShowNextHintLine(false);
        }

        private bool m_skipAnimationInProgress;

        private int m_skipCardShift;

        /// <summary>
        /// m_skipAnimationInProgress blocks repeat skips until the shift callback clears it. A fake
        /// top card goes through ShiftTopBottom, any other card through ShiftTopIndex with
        /// m_skipCardShift. Each accepted skip also advances the fake-card tutorial.
        /// </summary>
        private void SkipCard()
        {
            if (!m_skipAnimationInProgress)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialCore.TutorialTriggerType.NextStep,
                        Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_CARDSPOT_FAKE, 0);

                m_skipAnimationInProgress = true;
                if (m_cardController.GetTop(0).IsFakeCard)
                    m_cardController.ShiftTopBottom(0, 0, () => m_skipAnimationInProgress = false, -1);
                else m_cardController.ShiftTopIndex(0, 0, m_skipCardShift, null, () => m_skipAnimationInProgress = false);
            }
        }

        private bool AllIsActive(HO_Element[] pair, bool activeByBot)
        {
            foreach (HO_Element item in pair)
                if (!item.IsActive || item.IsActiveByBot != activeByBot)
                    return false;
            return true;
        }

        /// <summary>
        /// Every item must be active and enabled in Unity terms, not taken by a bot, and flagged as
        /// available to the player; one failing item rejects the whole pair.
        /// </summary>
        private bool AllIsAvailableForPlayer(HO_Element[] pair)
        {
            foreach (HO_Element item in pair)
                if (!item.isActiveAndEnabled || item.IsActiveByBot || !item.IsAvailableForPlayer)
                    return false;
            return true;
        }

        /// <summary>
        /// Element 1 must be on the top card of stack 0 and element 0 on the top card of stack 1,
        /// so each pair needs at least two items.
        /// </summary>
        private bool PairOnTop(HO_Element[] pair)
        {
            return m_cardController.GetTop(0) != null && m_cardController.GetTop(0).CardItems.Contains(pair[1])
                && m_cardController.GetTop(1) != null && m_cardController.GetTop(1).CardItems.Contains(pair[0]);
        }

        /// <summary>
        /// Creates a fresh shine dictionary, shows the dark layer's parent, fades both sprites from
        /// zero to m_darkDensity alpha over 0.4 seconds and starts the cursor follow loop.
        /// </summary>
        private void EnableDark()
        {
            m_itemShineDictionary = new Dictionary<int, GameObject>();
            m_darkEnabled = true;
            m_darkLayer.transform.parent.gameObject.SetActive(true);
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ColorInterpolate(m_darkLayer, Vector4.zero, new Vector4(0, 0, 0, m_darkDensity), 0.4f));
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ColorInterpolate(m_darkCircle, Vector4.zero, new Vector4(0, 0, 0, m_darkDensity), 0.4f));
            StartCoroutine(CursorFollow());
        }

        /// <summary>
        /// Clearing m_darkEnabled ends the CursorFollow loop on its next pass. The layer's parent
        /// is hidden only when the circle's fade-out completes.
        /// </summary>
        private void DisableDark()
        {
            m_darkEnabled = false;
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ColorInterpolate(m_darkLayer, new Vector4(0, 0, 0, m_darkDensity), Vector4.zero, 0.4f));
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ColorInterpolate(m_darkCircle, new Vector4(0, 0, 0, m_darkDensity), Vector4.zero, 0.4f, () =>
            {
                m_darkLayer.transform.parent.gameObject.SetActive(false);
            }
            ));
            StopCoroutine(CursorFollow());
        }

        private void ScaleDarkLight(float factor)
        {
            // The parameter is a float, so factor / 5 is not integer division: factor 3 gives
            // scale 1.6 and the cap of 5 gives 2. The change animates from the current scale over
            // 0.2 seconds.
            Vector3 endValue = Vector3.one * (1 + factor / 5);
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.SinusScale(m_darkLighter, m_darkLighter.transform.localScale, endValue, 0.2f));
        }

        /// <summary>
        /// Runs at match time: advances the main tutorial, completes the fake-card tutorial,
        /// re-rolls the skip shift and removes the pair at index. The returned chain runs in order:
        /// hit count plus one, score with the bot flag, completion check, hide the particle, so
        /// CheckComplete runs after the count has risen.
        /// </summary>
        private global::System.Action AfterMatchRecalculate(int index, bool isBot)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialCore.TutorialTriggerType.NextStep,
                    Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_CARDSPOT, 0);

            Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialCore.TutorialTriggerType.Complete,
                    Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_CARDSPOT_FAKE, 0);

            m_skipCardShift = Random.Range(1, Singleton<ApplicationContainer>.Instance.GlobalConst.FAKECARD_INDEX_SHIFT);
            m_currentObjectives.RemoveAt(index);
            global::System.Action result = HitcountIncreace;
            result += delegate
            {
                CalculateScore(isBot);
            };
            result += CheckComplete;
            result += delegate
            {
                m_magickParticleInstant.gameObject.SetActive(false);
            };
            return result;
        }

        /// <summary>
        /// Returns the transforms of the first pair, in list order, that the player can take and
        /// that sits on the top cards; the list is empty when no pair qualifies.
        /// </summary>
        protected override List<Transform> OnHint()
        {
            List<Transform> result = new List<Transform>();

            for (int pairIndex = 0; pairIndex < m_currentObjectives.Count; pairIndex++)
                if (AllIsAvailableForPlayer(m_currentObjectives[pairIndex]) && PairOnTop(m_currentObjectives[pairIndex]))
                {
                    foreach (LevelItem item in m_currentObjectives[pairIndex])
                        result.Add(item.transform);
                    break;
                }

            return result;
        }

        protected override bool ShowHintCircle()
        {
            // When a fake card is on top or no pair qualifies, the skip button is circled instead
            // and false is returned; true means a pair was circled.
            if (FakeCardOnTop)
            {
                ShowSkipButtonHintCircle();
                return false;
            }

            List<Transform> instants = OnHint();

            if (instants.Count == 0)
            {
                ShowSkipButtonHintCircle();
                return false;
            }

            base.ShowHintCircle(instants);

            return true;
        }

        /// <summary>
        /// Does nothing once every pair is found; otherwise marks the Hint boost as in progress,
        /// plays the hint sound and circles the skip button at z 1.
        /// </summary>
        private void ShowSkipButtonHintCircle()
        {
            if (m_currentObjectives.Count > 0)
            {
                m_isBoostInProgress[ConsumableLevelBoostType.Hint] = true;
                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("hint work");

                Vector3 buttonPosition = new Vector3(Singleton<ApplicationContainer>.Instance.UIController.SkipButtonPosition.x,
                    Singleton<ApplicationContainer>.Instance.UIController.SkipButtonPosition.y, 1);
                HighliteByHintCircle(buttonPosition);
            }
        }

        /// <summary>
        /// m_lineHintQuenue counts remaining hint lines, with -1 meaning idle. At -1 or below the
        /// boost starts, the counter becomes 3 and a line is drawn. Each debited call then lowers
        /// it: 2 and 1 still draw, and reaching 0 resets to -1 and reports completion. Only the
        /// starting call returns true.
        /// </summary>
        protected override bool ShowHintLine(bool debitTry)
        {
            if (debitTry) m_lineHintQuenue--;

            if (m_lineHintQuenue <= -1)
            {
                m_isBoostInProgress[ConsumableLevelBoostType.LineHint] = true;
                Singleton<ApplicationContainer>.Instance.EventHolder.RunBoostAnimation(ConsumableLevelBoostType.LineHint, false);
                m_lineHintQuenue = 3;
                if (OnHint().Count == 0)
                    ShowSkipButtonHintCircle();
                else HighliteByHintLine(OnHint());
                return true;
            }
            else
            {
                if (m_lineHintQuenue > 0)
                {
                    if (OnHint().Count == 0)
                        ShowSkipButtonHintCircle();
                    else HighliteByHintLine(OnHint());
                    return false;
                }
                else
                {
                    m_lineHintQuenue = -1;
                    m_isBoostInProgress[ConsumableLevelBoostType.LineHint] = false;
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnLinehintComplete();
                    return false;
                }
            }
        }

        /// <summary>
        /// Match-shift callback: while the line hint boost runs, it requests the next line with
        /// true once the cards have moved.
        /// </summary>
        private void RecallHintLine()
        {
            if (m_isBoostInProgress[ConsumableLevelBoostType.LineHint])
                Singleton<ApplicationContainer>.Instance.EventHolder.ShowNextHintLine(true);
        }

        /// <summary>
        /// The first time a level type is entered, a flag keyed on FIRST_LEVEL_ENTER plus the type
        /// is stored and the hint circle is shown without animation; later entries skip it.
        /// </summary>
        private void ShowHintHelp(string type)
        {
            string complPath = string.Empty;
            string sprint = string.Empty;
            string time = string.Empty;
            if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_LEVEL_ENTER + type + complPath + sprint + time))
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_LEVEL_ENTER + type + complPath + sprint + time, 1);
                ShowHintCircleWithoutAnim();
            }
        }

        /// <summary>
        /// Fades the fog, restores the cursor and calls SetStackFaceUp(1, false). The base
        /// completion runs only from the stack shift callback, while the cards of stack 0 are
        /// hidden at once.
        /// </summary>
        public override void OnComplete()
        {
            if (m_currentLevelModel.IsFog)
                DisableDark();
            Singleton<ApplicationContainer>.Instance.SetDefaultCursor();

            m_cardController.SetStackFaceUp(1, false);
            m_cardController.ShiftTopTop(0, 1, () => base.OnComplete());
            foreach (Card card in m_cardController.GetCardList(0))
                card.gameObject.SetActive(false);
        }

        /// <summary>
        /// Replaces the base behaviour entirely and only resumes the main timer.
        /// </summary>
        protected override void OnResum()
        {
            m_timer.Resume();
        }

        private void HitcountIncreace()
        {
            m_hitCount++;
        }

        /// <summary>
        /// On fog levels each scored match widens the light one step until m_darkFactor reaches 5.
        /// </summary>
        protected override void CalculateScore(bool isBot)
        {
            base.CalculateScore(isBot);

            if (m_currentLevelModel.IsFog)
                if (m_darkFactor < 5)
                {
                    m_darkFactor++;
                    ScaleDarkLight(m_darkFactor);
                }
        }

        /// <summary>
        /// A missed combo resets m_darkFactor on every level type, but the light is rescaled only
        /// on fog levels.
        /// </summary>
        protected override void ComboMissmatch()
        {
            base.ComboMissmatch();
            m_darkFactor = 0;
            if (m_currentLevelModel.IsFog)
                ScaleDarkLight(m_darkFactor);
        }

        /// <summary>
        /// очистка памяти после закрытия
        /// </summary>
        public override void UnloadData()
        {
            // Items are destroyed and the cursor restored before events are unsubscribed and the
            // base data is unloaded.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItem();
            Singleton<ApplicationContainer>.Instance.SetDefaultCursor();
            UninitEvents();
            base.UnloadData();
        }

        /// <summary>
        /// When the main tutorial state is 0, starts it and swaps the local positions of the first
        /// pair with item 0 of card 0 and item 3 of card 1 in stack 0. Otherwise, on levels with
        /// fakes whose fake tutorial state is 0, it swaps with item 5 of both cards and moves a
        /// fake card to index 1 of stack 0 if the top card is not fake.
        /// </summary>
        private void PrepareTutorial()
        {
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_CARDSPOT, 0) == 0)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialCore.TutorialTriggerType.Start,
                    Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_CARDSPOT, 0);
                Vector3 pos = m_currentObjectives[0][0].gameObject.transform.localPosition;
                m_currentObjectives[0][0].gameObject.transform.localPosition = m_cardController.GetCardList(0)[0].CardItems[0].transform.localPosition;
                m_cardController.GetCardList(0)[0].CardItems[0].transform.localPosition = pos;

                pos = m_currentObjectives[0][1].gameObject.transform.localPosition;
                m_currentObjectives[0][1].gameObject.transform.localPosition = m_cardController.GetCardList(0)[1].CardItems[3].transform.localPosition;
                m_cardController.GetCardList(0)[1].CardItems[3].transform.localPosition = pos;
            }
            else if (m_currentLevelModel.FakeCount > 0)
            {
                if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_CARDSPOT_FAKE, 0) == 0)
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialCore.TutorialTriggerType.Start,
                    Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_CARDSPOT_FAKE, 0);
                    Vector3 pos = m_currentObjectives[0][0].gameObject.transform.localPosition;
                    m_currentObjectives[0][0].gameObject.transform.localPosition = m_cardController.GetCardList(0)[0].CardItems[5].transform.localPosition;
                    m_cardController.GetCardList(0)[0].CardItems[5].transform.localPosition = pos;

                    pos = m_currentObjectives[0][1].gameObject.transform.localPosition;
                    m_currentObjectives[0][1].gameObject.transform.localPosition = m_cardController.GetCardList(0)[1].CardItems[5].transform.localPosition;
                    m_cardController.GetCardList(0)[1].CardItems[5].transform.localPosition = pos;

                    if (!m_cardController.GetTop(0).IsFakeCard)
                    {
                        Card fake = m_cardController.GetCardList(0).Find(x => x.IsFakeCard);
                        fake.gameObject.name = "fakeCard";
                        m_cardController.SetCardIndex(fake, 0, 1, fake.IsFaceUp);
                        m_cardController.RecalculateStackPosition(0);
                    }
                }
            }
        }

        /// <summary>
        /// Advances both tutorial keys one step, and only while a tutorial is active.
        /// </summary>
        private void TutorialStep()
        {
            if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialCore.TutorialTriggerType.NextStep,
                  Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_CARDSPOT, 0);
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialCore.TutorialTriggerType.NextStep,
                  Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_CARDSPOT_FAKE, 0);
            }
        }

        /// <summary>
        /// Pauses both timers while a tutorial object is shown and resumes them when it hides; only
        /// m_timer is checked for null. Step 1 of the main tutorial or step 2 of the fake tutorial
        /// highlights the first remaining pair, so m_currentObjectives must not be empty then.
        /// </summary>
        private void SwitchTutorialObjects(string name, int index, bool isActive)
        {
            if (m_timer != null)
                if (isActive)
                {
                    m_timer.Pause();
                    m_timerCombo.Pause();
                }
                else
                {
                    m_timer.Resume();
                    m_timerCombo.Resume();
                }

            if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_CARDSPOT)
                if (isActive && index == 1)
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject> { m_currentObjectives[0][0].gameObject, m_currentObjectives[0][1].gameObject });
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject> { m_currentObjectives[0][0].gameObject, m_currentObjectives[0][1].gameObject }, true);
                }

            if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_CARDSPOT_FAKE)
                if (isActive && index == 2)
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject> { m_currentObjectives[0][0].gameObject, m_currentObjectives[0][1].gameObject });
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject> { m_currentObjectives[0][0].gameObject, m_currentObjectives[0][1].gameObject }, true);
                }
        }

        /// <summary>
        /// Each frame lerps the light toward the mouse's world position at z 200. Because it is a
        /// do-while, it moves once even if the dark is already off, and it stops on the first pass
        /// after m_darkEnabled is cleared.
        /// </summary>
        private IEnumerator CursorFollow()
        {
            do
            {
                m_darkLighter.position = Vector3.Lerp(m_darkLighter.position,
                    new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, 200),
                    m_darkLighterFollowSpeed);
                yield return null;
            } while (m_darkEnabled);
        }
    }
}
