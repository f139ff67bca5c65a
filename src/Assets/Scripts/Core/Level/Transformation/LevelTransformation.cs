/*
 * Runs a hidden-object level in which items are grouped into objective sets of
 * TransformationElement that share a KeyPair, and a set is matched once all of its elements are
 * active. StartLevel builds the sets through HOTransformationBuilder and flattens them into
 * m_instants. BuildLevelComplete may then set up a tutorial that reads m_instants, so the build
 * must run first. When loading completes, a coroutine (TutorCycle or TransformationCycle) changes
 * chosen elements over time, and a timer moves random items around. Matches come from player
 * clicks, wildcards or a bot, and each match removes its set at once, then scores in a callback
 * when the fly animation ends. Fog levels add a dark overlay with a cursor-following light that
 * grows with successive scoring matches.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using Assets.Scripts.Core.Level.Builders;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.DataTools;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.Tools;
using I2.Loc;

namespace Assets.Scripts.Core.Level.Transformation
{
    internal class LevelTransformation : LevelHOBase
    {
        /// <summary>
        /// Passed as the Lerp factor in CursorFollow on every frame; Lerp clamps it to 0..1, so
        /// with the value 1 the light jumps straight to the cursor.
        /// </summary>
        [SerializeField] private float m_darkLighterFollowSpeed = 1f;
        [Header("Transformation")]
        [SerializeField] private Transform m_toolParent;
        /// <summary>
        /// Atlases that every m_toolArr node loads its sprites from in Initialize, before the
        /// builder uses the nodes.
        /// </summary>
        [SerializeField] private List<SpriteAtlas> m_toolsAtlas;
        [SerializeField] private List<RentimeLoadedSpriteListNode> m_toolArr;
        /// <summary>
        /// Pool read by GetCristalSprite, which the builder calls as a delegate and which picks one
        /// entry at random.
        /// </summary>
        [SerializeField] private List<Sprite> m_spriteCristal;
        [SerializeField] private Sprite m_dinamitSprite;
        [SerializeField] private Sprite m_wildCardSprite;
        [SerializeField] private GameObject m_commonPrefab;
        [SerializeField] private GameObject m_leavesPrefab;
        [SerializeField] private GameObject m_botControllerObject;
        /// <summary>
        /// The overlay and circle are faded between alpha 0 and m_darkDensity; their shared parent
        /// object is shown or hidden as the fog turns on or off.
        /// </summary>
        [SerializeField] private SpriteRenderer m_darkLayer;
        [SerializeField] private SpriteRenderer m_darkCircle;
        /// <summary>
        /// Follows the cursor while fog is on, and is scaled by ScaleDarkLight as m_darkFactor
        /// changes.
        /// </summary>
        [SerializeField] private Transform m_darkLighter;
        [SerializeField] private GameObject m_shinePrefab;
        [SerializeField] private GameObject m_magickPrefab;

        /// <summary>
        /// Flat list of every element in m_currentObjectives, in objective order. With two-element
        /// sets, entries 0 and 1 form the first set, which the tutorial code relies on.
        /// AfterMatchRecalculate removes a set's entries from this list when the set is matched.
        /// </summary>
        private List<TransformationElement> m_instants;
        /// <summary>
        /// Open objective sets. Each array holds elements that share a KeyPair, and at least two
        /// are read when a clicked item is looked up. A set is removed as soon as it is matched.
        /// Entries may be null, and every lookup skips nulls.
        /// </summary>
        private List<TransformationElement[]> m_currentObjectives;
        private List<HO_Element> m_wildCardList;
        /// <summary>
        /// Items outside any open set. Elements of a matched set that report IsStaying are added
        /// here. A wildcard can take these items when m_matchFake is set, and they are candidates
        /// for random movement.
        /// </summary>
        private List<HO_Element> m_fakeItems;
        /// <summary>
        /// Elements picked by the current TransformationCycle round. OnHint replaces an element's
        /// slot with null so that the round skips it.
        /// </summary>
        private List<TransformationElement> m_itemsInAction;
        private HOTransformationBuilder m_builder;

        /// <summary>
        /// Successive scoring matches on a fog level, capped at 5 and reset by ComboMissmatch.
        /// ScaleDarkLight turns it into a light scale of 1 + factor/5.
        /// </summary>
        protected int m_darkFactor = 0;
        private BotController m_botController;
        private int m_playerScore = 0;
        private int m_botScore = 0;
        private int m_aimScoreForBot = 0;
        /// <summary>
        /// Unity serialization does not cover this private unattributed field, so it keeps its
        /// initializer value.
        /// </summary>
        private bool m_isSiluetCalculationBlocked = false;
        private bool m_levelComplete = false;

        /// <summary>
        /// Raised by one in IncreaceWildcardCounter and reset to 0 in StartLevel, so it overrides
        /// this initializer on every start.
        /// </summary>
        protected int m_wildcardFactor = 1;
        private bool m_wildCardEnabled = true;
        /// <summary>
        /// Set in StartLevel: a wildcard may match a fake item only when the level has neither word
        /// nor silhouette targets.
        /// </summary>
        private bool m_matchFake = true;
        /// <summary>
        /// Target alpha of the fog overlay and circle.
        /// </summary>
        private readonly float m_darkDensity = 0.9375f;
        private float borderLeft;
        private float borderRight;
        private bool m_darkEnabled;
        /// <summary>
        /// When true, random moves pick among fake items as well as open sets.
        /// </summary>
        private bool m_randomMoveTrash = true;
        /// <summary>
        /// Shine objects keyed by item instance id, for items active on a fog level. EnableDark
        /// creates the dictionary, so fog clicks depend on EnableDark having run first.
        /// </summary>
        private Dictionary<int, GameObject> m_itemShineDictionary;
        /// <summary>
        /// Exists only on levels that enable wildcards; IncreaceWildcardCounter moves it toward the
        /// wildcard icon.
        /// </summary>
        private GameObject m_wildParticleInstants;

        /// <summary>
        /// Bounds in seconds for random delays in TransformationCycle; the minimum halved gives the
        /// short 3 s delay.
        /// </summary>
        private readonly float m_transformationDelayMin = 6.0f;
        private readonly float m_transformationDelayMax = 8.0f;
        /// <summary>
        /// Set by PrepareForTutorial. It makes OnLevelLoadingComplete start TutorCycle, and a match
        /// closes the tutorial step.
        /// </summary>
        private bool m_tutorialActive;

        /// <summary>
        /// Loads sprites, starts level music, creates the wildcard particle when wildcards are on,
        /// and then builds the level through StartLevel.
        /// </summary>
        internal override void Initialize(LevelModel levelModel, List<NonConsumableLevelBoostType> boost, List<LevelController.AreaRect> areas)
        {
            base.Initialize(levelModel, boost, areas);
            m_hasBot = false;
            // Sprites must be loaded before StartLevel hands m_toolArr to the builder.
            foreach (RentimeLoadedSpriteListNode spriteList in m_toolArr)
            {
                spriteList.LoadSprites(m_toolsAtlas);
            }

            Singleton<ApplicationContainer>.Instance.AudioController.PlaySelectedRandomLevelMusic(new List<string>()
            {
                MusicTrackList.ho_play_1.ToString(), MusicTrackList.ho_play_2.ToString(), MusicTrackList.ho_play_3.ToString()
            });
            m_currentState = GameState.InProgress;

            if (m_hasBot)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnSetBotAvatar(m_currentLevelModel.BotFighter);
            }

            // The particle is created inactive and shown only during a wildcard counter animation.
            if (m_currentLevelModel.WildCardEnabled)
            {
                m_wildParticleInstants = Instantiate(m_magickPrefab, transform);
                m_wildParticleInstants.gameObject.SetActive(false);
            }

            StartLevel();
        }

        /// <summary>
        /// Every subscription here is removed in UninitEvents; UnloadData calls that method so that
        /// handlers do not outlive the level.
        /// </summary>
        protected override void InitEvents()
        {
            base.InitEvents();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemDeactivateEvent += OnItemDeactivate;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCristalFaundEvent += OnCristalFound;
            // A finished bomb restarts the random move timer.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnBombDoneEvent += RestartRandomMove;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCardLevelCompleteEvent += OnComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnConstraintCloseEvent += CheckComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchObjectsForTutorialEvent += SwitchTutorialObjects;
        }

        protected override void UninitEvents()
        {
            base.UninitEvents();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemDeactivateEvent -= OnItemDeactivate;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCristalFaundEvent -= OnCristalFound;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnBombDoneEvent -= RestartRandomMove;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCardLevelCompleteEvent -= OnComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnConstraintCloseEvent -= CheckComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchObjectsForTutorialEvent -= SwitchTutorialObjects;
        }

        /// <summary>
        /// Resets per-run state and rebuilds all items. OnRestart goes through here via the loading
        /// screen, so a fresh builder and wildcard list are created on every run.
        /// </summary>
        protected override void StartLevel()
        {
            base.StartLevel();

            m_levelComplete = false;
            m_loseLevelLocked = false;
            m_hitCount = 0;

            m_wildCardEnabled = m_currentLevelModel.WildCardEnabled;
            m_builder = new HOTransformationBuilder();
            m_wildCardList = new List<HO_Element>();

            // Must run before BuildLevelComplete, since PrepareForTutorial reads m_instants[0] and
            // m_instants[1].
            BuildSimpleItems();
            BuildLevelComplete();

            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangePairInIngamePanel(m_hitCount);

            m_matchFake = !m_hasWords && !m_hasSiluet;
            InitTimers();
            // Creates the random move timer only once and only on moving levels; on later runs it
            // restarts the existing timer.
            RestartRandomMove();
            m_comboScoreFactor = 1;
            m_wildcardFactor = 0;
            m_darkFactor = 0;
            // Sets the light back to scale 1 (factor 0) when the run starts with fog.
            if (m_currentLevelModel.IsFog)
            {
                ScaleDarkLight(m_darkFactor);
            }
        }

        /// <summary>
        /// The builder fills the objective sets and fake items as out values, and updates the leaf
        /// list and grid by reference. The sets are then flattened into m_instants in set order.
        /// </summary>
        private void BuildSimpleItems()
        {
            m_builder.BuildSimpleItems
                (
                    m_currentLevelModel,
                    m_toolArr,
                    m_levelItemObj,
                    m_toolParent,
                    out m_currentObjectives,
                    out m_fakeItems,
                    GetCristalSprite,
                    m_commonPrefab,
                    m_leavesPrefab,
                    m_dinamitSprite,
                    ref m_leavesList,
                    ref m_leavesGrid,
                    m_areas
                );

            m_instants = new List<TransformationElement>();
            foreach (TransformationElement[] currentObjective in m_currentObjectives)
            {
                foreach (TransformationElement element in currentObjective)
                {
                    m_instants.Add(element);
                }
            }
        }

        /// <summary>
        /// Clears the items, leaves fog, and rebuilds the level by calling StartLevel from the
        /// loading screen callback.
        /// </summary>
        public override void OnRestart()
        {
            base.OnRestart();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItem();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelStart(m_currentLevelModel);
            if (m_currentLevelModel.IsFog)
            {
                DisableDark();
            }
            m_currentState = GameState.InProgress;
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowLoadingScreen(StartLevel);
        }

        /// <summary>
        /// The transformation tutorial is prepared only while its saved tutorial state is still 0.
        /// </summary>
        protected override void BuildLevelComplete()
        {
            base.BuildLevelComplete();
            //tutor
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_TRANSFORMATION_LEVEL, 0) == 0)
                PrepareForTutorial();
        }

        /// <summary>
        /// Unless the level has a bot, resumes the timer and starts the element-changing coroutine.
        /// On bot levels the timer resumes only after the preview window calls StartBot, and
        /// neither coroutine is started here.
        /// </summary>
        protected override void OnLevelLoadingComplete()
        {
            if (m_currentLevelModel.IsFog)
            {
                EnableDark();
            }
            if (m_hasBot)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.ShowBotBattlePreviewWindow(m_currentLevelModel.BotFighter, StartBot);
            }
            else
            {
                m_timer.Resume();
                if (m_tutorialActive)
                {
                    StartCoroutine(TutorCycle());
                }
                else
                {
                    StartCoroutine(TransformationCycle());
                }
            }

            base.OnLevelLoadingComplete();
        }

        /// <summary>
        /// Handles a click or bot activation. If a wildcard is active and a player clicked, the
        /// wildcard path runs. Otherwise the item's set is completed if every element is now active
        /// by the same actor. When no match happens, fog levels bring the item forward with a shine
        /// and the click is counted.
        /// </summary>
        protected override void OnItemActive(LevelItem item)
        {
            base.OnItemActive(item);
            if (m_isTimeOver == false)
            {
                // Only HO_Element items take part in matching and fog highlighting; any other item
                // only gets its click counted.
                if (item as HO_Element)
                {
                    GetActiveWildcard();
                    if (m_wildcardIsActive && item.IsActiveByBot == false)
                    {
                        OnActiveWildcard();
                    }
                    else
                    {
                        // Finds the open set whose first two elements share the clicked item's
                        // KeyPair.
                        var pair = m_currentObjectives.Find(x => x != null && x[0].KeyPair == (item as HO_Element).KeyPair && x[1].KeyPair == (item as HO_Element).KeyPair);
                        if (pair != null)
                        {
                            int pairIndex = m_currentObjectives.IndexOf(pair);
                            var itemChildes = pair;
                            // Each element must be active, and all must be active by the same
                            // actor as the clicked item. For example, a pair with one element
                            // activated by the bot and one by the player does not match.
                            if (AllIsActive(itemChildes, item.IsActiveByBot))
                            {
                                if (m_tutorialActive)
                                {
                                    Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();
                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, 
                                        Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_TRANSFORMATION_LEVEL, 0);
                                }
                                // Prevents a loss from firing while the matched items are still
                                // flying.
                                m_loseLevelLocked = true;

                                // Fly parameters must be read before AfterMatchRecalculate removes
                                // the set, because the silhouette and word targets are looked up
                                // by the set index.
                                GetItemFlyParams(pairIndex, item.IsActiveByBot, out Vector3 position, out Vector3 scale);
                                Action returnAction = AfterMatchRecalculate(pairIndex, item.IsActiveByBot);

                                // Only element 0 carries the callback, so the hit count, score and
                                // completion check run once per set.
                                pair[0].MatchItem(position, scale, returnAction, true);

                                for (int i = 1; i < pair.Length; i++)
                                {
                                    if (pair[i].IsStaying)
                                    {
                                        m_fakeItems.Add(pair[i]);
                                    }

                                    pair[i].MatchItem(position, scale, null, true);
                                }

                                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/pair_find_1");
                                // A match returns early, so it skips the fog shine and CountClick.
                                return;
                            }
                        }
                    }

                    if (m_currentLevelModel.IsFog)
                    {
                        // Vector3.back times 150 moves the item by -150 on z; OnItemDeactivate
                        // adds the same 150 back when it removes the shine.
                        item.transform.localPosition = item.transform.localPosition + Vector3.back * 150;
                        var itemShine = Instantiate(m_shinePrefab, (item as HO_Element).gameObject.transform);
                        m_itemShineDictionary.Add(item.GetInstanceID(), itemShine);
                    }
                }
            }
            CountClick(item);
        }

        /// <summary>
        /// Uses an active wildcard on the first open set that has an element active by the player.
        /// If there is none and fake matching is allowed, it uses the first active fake item
        /// instead. If neither exists, the wildcard stays active.
        /// </summary>
        protected override void OnActiveWildcard()
        {
            var pair = m_currentObjectives.Find(x => x != null && OneOfIsActive(x, false));
            if (pair != null)
            {
                m_loseLevelLocked = true;
                // Tutorial step 150 is the wildcard introduction. If it has been recorded and step
                // 151 has not, the timer paused by the tutorial resumes, 151 is recorded, and the
                // step closes.
                if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 150.ToString()))
                {
                    if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 151.ToString())==false)
                    {
                        m_timer.Resume();
                        Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(
                                Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 151.ToString(),1);
                        Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();
                    }

                }
                int pairIndex = m_currentObjectives.IndexOf(pair);
                // The set's own element 0 decides whether the bot or the player target is used and
                // which side scores.
                GetItemFlyParams(pairIndex, pair[0].IsActiveByBot, out Vector3 position, out Vector3 scale);
                Action returnAction = AfterMatchRecalculate(pairIndex, pair[0].IsActiveByBot);

                m_wildcardIsActive = false;

                Singleton<ApplicationContainer>.Instance.EventHolder.PlayWildcardMatchAnimation(Vector3.zero);

                pair[0].MatchItem(position, scale, returnAction, true);

                // Element 0 already got the callback above, so this loop starts at 1.
                for (int i = 1; i < pair.Length; i++)
                {
                    if (pair[i].IsStaying)
                    {
                        m_fakeItems.Add(pair[i]);
                    }

                    pair[i].MatchItem(position, scale, null, true);
                }

                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/pair_find_1");
                OnWildcardMatch();
            }
            else
            {
                if (m_matchFake)
                {
                    // A fake item is matched on its own. It flies to the match counter, leaves
                    // m_fakeItems, and scores for the player.
                    var fakeItem = m_fakeItems.Find(x => x != null && x.IsActive);

                    if (fakeItem != null)
                    {
                        m_loseLevelLocked = true;
                        int fakeItemIndex = m_fakeItems.IndexOf(fakeItem);

                        Vector3 position = new Vector3(Singleton<ApplicationContainer>.Instance.UIController.MatchCounterPosition.x,
                            Singleton<ApplicationContainer>.Instance.UIController.MatchCounterPosition.y, 100f);

                        Vector3 scale = Vector3.one;

                        m_fakeItems.RemoveAt(fakeItemIndex);

                        m_wildcardIsActive = false;

                        Singleton<ApplicationContainer>.Instance.EventHolder.PlayWildcardMatchAnimation(Vector3.zero);

                        fakeItem.MatchItem(position, scale, () =>
                        {
                            HitcountIncreace();
                            CalculateScore(false);
                            CheckComplete();
                        }, true);
                        Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/pair_find_1");
                        OnWildcardMatch();
                    }
                }
            }
        }

        /// <summary>
        /// Undoes what OnItemActive did on fog levels. It moves the item back by 150 on z and
        /// destroys its shine, but only if a shine was recorded for that instance id.
        /// </summary>
        private void OnItemDeactivate(LevelItem item)
        {
            if (m_isTimeOver == false)
            {
                if (item as HO_Element && m_currentLevelModel.IsFog)
                {
                    if (m_itemShineDictionary.ContainsKey(item.GetInstanceID()))
                    {
                        item.transform.localPosition = item.transform.localPosition + Vector3.forward * 150;
                        Destroy(m_itemShineDictionary[item.GetInstanceID()]);
                        m_itemShineDictionary.Remove(item.GetInstanceID());
                    }
                }
            }
        }

        /// <summary>
        /// Returns false if any element is inactive or was activated by the other actor; an empty
        /// array gives true.
        /// </summary>
        private bool AllIsActive(HO_Element[] pair, bool activeByBot)
        {
            foreach (var element in pair)
            {
                if (element.IsActive == false || element.IsActiveByBot != activeByBot)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A set is offered to the bot only if every element is enabled, inactive, allowed for the
        /// bot, and not already in a match animation.
        /// </summary>
        private bool AllIsAvailableForBot(HO_Element[] pair)
        {
            foreach (var element in pair)
            {
                if (element.isActiveAndEnabled == false || element.IsActive || element.IsAvailableForBot == false || element.IsMatchItem)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A set can be hinted to the player only if every element is enabled, not activated by the
        /// bot, and allowed for the player.
        /// </summary>
        private bool AllIsAvailableForPlayer(HO_Element[] pair)
        {
            foreach (var element in pair)
            {
                if (element.isActiveAndEnabled == false || element.IsActiveByBot || element.IsAvailableForPlayer == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when every element is in state A; OnHint prefers such sets.
        /// </summary>
        private bool AllIsSimilar(TransformationElement[] pair)
        {
            foreach (var element in pair)
            {
                if (element.StateA == false)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True if any element is active by the given actor; the wildcard uses this with false to
        /// find sets the player has started.
        /// </summary>
        private bool OneOfIsActive(HO_Element[] pair, bool activeByBot)
        {
            foreach (var element in pair)
            {
                if (element.IsActive && element.IsActiveByBot == activeByBot)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates the shine dictionary, fades the overlay and circle from transparent to
        /// m_darkDensity over 0.4 s, and starts the light following the cursor.
        /// </summary>
        private void EnableDark()
        {
            m_itemShineDictionary = new Dictionary<int, GameObject>();
            m_darkEnabled = true;
            m_darkLayer.transform.parent.gameObject.SetActive(true);
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ColorInterpolate(
                    m_darkLayer, new Vector4(), new Vector4(0, 0, 0, m_darkDensity), 0.4f));
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ColorInterpolate
                    (m_darkCircle, new Vector4(), new Vector4(0, 0, 0, m_darkDensity), 0.4f));
            StartCoroutine(CursorFollow());
        }

        /// <summary>
        /// Clearing m_darkEnabled ends the CursorFollow loop after its current frame. The overlay
        /// parent is hidden only when the circle's fade-out completes.
        /// </summary>
        private void DisableDark()
        {
            m_darkEnabled = false;
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ColorInterpolate(m_darkLayer,
                    new Vector4(0, 0, 0, m_darkDensity), new Vector4(), 0.4f));
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ColorInterpolate(m_darkCircle,
                    new Vector4(0, 0, 0, m_darkDensity), new Vector4(), 0.4f, () => { m_darkLayer.transform.parent.gameObject.SetActive(false); }));
            StopCoroutine(CursorFollow());
        }

        /// <summary>
        /// The factor is a float here, so division keeps fractions: factor 3 gives scale 1.6, and
        /// the cap of 5 gives 2. The change is animated from the current scale over 0.2 s.
        /// </summary>
        private void ScaleDarkLight(float factor)
        {
            Vector3 targetScale = Vector3.one * (1 + factor / 5);
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.SinusScale(m_darkLighter, m_darkLighter.transform.localScale, targetScale, 0.2f));
        }

        /// <summary>
        /// Returns the first active wildcard or null; OnItemActive calls it and drops the result.
        /// </summary>
        private HO_Element GetActiveWildcard()
        {
            return m_wildCardList.Find(x => x.IsActive);
        }

        /// <summary>
        /// Chooses where matched items fly, in this order: silhouette slot at half scale, word slot
        /// shrinking to zero, bot or player portrait, and otherwise the match counter at z 100.
        /// </summary>
        private void GetItemFlyParams(int index, bool isBot, out Vector3 position, out Vector3 scale)
        {
            if (m_hasSiluet)
            {
                position = Singleton<ApplicationContainer>.Instance.EventHolder.GetSiluetItemPositions(index).position;
                scale = new Vector2(0.5f, 0.5f);
                return;
            }
            if (m_hasWords)
            {
                position = Singleton<ApplicationContainer>.Instance.EventHolder.GetWordsItemPositions(index);
                scale = Vector3.zero;
                return;
            }
            if (m_hasBot)
            {
                scale = Vector3.one;
                if (isBot)
                {
                    position = Singleton<ApplicationContainer>.Instance.UIController.BotPortraitPosition;
                }
                else
                {
                    position = Singleton<ApplicationContainer>.Instance.UIController.PlayerPortraitPosition;
                }
                return;
            }

            position = new Vector3(Singleton<ApplicationContainer>.Instance.UIController.MatchCounterPosition.x,
                Singleton<ApplicationContainer>.Instance.UIController.MatchCounterPosition.y, 100f);

            scale = Vector3.one;
        }

        /// <summary>
        /// Removes the set from m_instants and m_currentObjectives at once, so hints, the bot and
        /// the change cycle stop picking it during the animation; later set indices shift down by
        /// one. The returned callback increments the hit count, scores for the given actor, and
        /// then checks for completion.
        /// </summary>
        private Action AfterMatchRecalculate(int index, bool isBot)
        {
            Action action = null;
            foreach (var item in m_currentObjectives[index])
            {
                m_instants.Remove(item);
            }
            m_currentObjectives.RemoveAt(index);

            action += () =>
            {
                HitcountIncreace();
            };
            action += () =>
            {
                CalculateScore(isBot);
            };

            action += CheckComplete;
            return action;
        }

        /// <summary>
        /// Picks one open set to hint, locks it, forces its elements to state A, moves covering
        /// leaves to empty cells, and raises the hinted items to the top z.
        /// </summary>
        protected override List<Transform> OnHint()
        {
            var output = new List<Transform>();

            for (int i = 0; i < m_currentObjectives.Count; i++)
            {
                // First pass: a player-available set that is already all in state A and whose
                // element 0 is not changing.
                if (m_currentObjectives[i] != null && AllIsAvailableForPlayer(m_currentObjectives[i]) && AllIsSimilar(m_currentObjectives[i]) && m_currentObjectives[i][0].TransformationInProgress == false)
                {
                    foreach (var item in m_currentObjectives[i])
                    {
                        output.Add(item.transform);
                        if (m_itemsInAction.Contains(item))
                        {
                            // Nulling the slot keeps TransformationCycle from changing this
                            // element again while it is hinted.
                            m_itemsInAction[m_itemsInAction.IndexOf(item)] = null;
                            item.ForceTransformToA();
                        }
                        item.SetLockedByHint(true);
                    }
                    break;
                }
            }

            // Fallback: any player-available set, with elements not in state A forced back to A.
            if (output.Count == 0)
            {
                for (int i = 0; i < m_currentObjectives.Count; i++)
                {
                    if (m_currentObjectives[i] != null && AllIsAvailableForPlayer(m_currentObjectives[i]))
                    {
                        foreach (var item in m_currentObjectives[i])
                        {
                            output.Add(item.transform);
                            if (item.StateA == false)
                            {
                                item.ForceTransformToA();
                                if (m_itemsInAction.Contains(item))
                                {
                                    m_itemsInAction[m_itemsInAction.IndexOf(item)] = null;
                                }
                            }
                            item.SetLockedByHint(true);
                        }
                        break;
                    }
                }
            }

            if (m_leavesList != null && m_leavesList.Count > 0)
            {
                List<LeavesHO> leavesAbove = new List<LeavesHO>();
                for (int i = 0; i < output.Count; i++)
                {
                    for (int j = 0; j < m_leavesList.Count; j++)
                    {
                        // Leaves within 2.5 units of a hinted item count as covering it.
                        if (Vector2.Distance(output[i].position, new Vector2(m_leavesList[j].gameObject.transform.position.x, m_leavesList[j].gameObject.transform.position.y)) < 2.5f)
                        {
                            leavesAbove.Add(m_leavesList[j]);
                        }
                    }
                }

                List<CellLeaves> emptyCells = new List<CellLeaves>();

                foreach (var cell in m_leavesGrid)
                {
                    if (cell.IsEmpty)
                    {
                        emptyCells.Add(cell);
                    }
                }

                for (int i = 0; i < output.Count; i++)
                {
                    // Empty cells within 2.5 units of a hinted item are dropped, so leaves are not
                    // moved onto the hint.
                    emptyCells.RemoveAll(x => Vector2.Distance(output[i].position, x.PosCell) < 2.5f);
                }


                int index = 0;
                foreach (var leaves in leavesAbove)
                {
                    // Each covering leaf takes its own empty cell. Once the cells run out, the
                    // remaining leaves stay where they are.
                    if (index >= emptyCells.Count)
                    {
                        break;
                    }

                    StartDragLeaves(leaves.transform.localPosition);

                    emptyCells[index].IsEmpty = false;
                    var pos = emptyCells[index].PosCell;
                    Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/leaves_move_" + UnityEngine.Random.Range(1, 2));
                    leaves.SinusMove(new Vector3(pos.x, pos.y, leaves.transform.localPosition.z), Singleton<ApplicationContainer>.Instance.GlobalConst.LEAVES_MOVE_DURATION);
                    index++;
                }
            }

            MoveOnTop(output);

            return output;
        }

        /// <summary>
        /// Sets every given item's local z to the builder's TopZ, keeping x and y.
        /// </summary>
        private void MoveOnTop(List<Transform> output)
        {
            if (output != null)
            {
                foreach (var item in output)
                {
                    item.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, m_builder.TopZ);
                }
            }
        }

        /// <summary>
        /// Difficulty multipliers apply only in profile mode 0 and stay at 1 otherwise. Wait time
        /// grows as the multipliers fall below 1: with a base wait of 2, a view multiplier of 0.8
        /// and a wait coefficient of 0.9, the wait is 2 + 0.4 + 0.2 = 2.6. Speed is the base speed
        /// times both multipliers.
        /// </summary>
        private void StartBot()
        {
            float localViewMultyplyer = 1f;
            float vsSpeedMultyplyer = 1f;
            float vsWaitMultyplyer = 1f;
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode == 0)
            {
                localViewMultyplyer = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.VSDifficulty;
                vsSpeedMultyplyer = m_currentLevelModel.BotSpeedCoef;
                vsWaitMultyplyer = m_currentLevelModel.BotWaitCoef;
            }

            InitializeBotController(m_currentLevelModel.BotSpeed * localViewMultyplyer * vsSpeedMultyplyer,
                                      m_currentLevelModel.BotWaitTime + m_currentLevelModel.BotWaitTime * (1 - localViewMultyplyer) +
                                      m_currentLevelModel.BotWaitTime * (1 - vsWaitMultyplyer));
            m_timer.Resume();
        }

        /// <summary>
        /// The bot controller is created on the first start and restarted with new values on later
        /// runs.
        /// </summary>
        private void InitializeBotController(float botSpeed, float botWaitTime)
        {
            if (m_botController == null)
            {
                m_botController = Instantiate(m_botControllerObject, transform).GetComponent<BotController>();
                m_botController.Initialize(OnHintForBot, botSpeed, botWaitTime, m_currentLevelModel);
            }
            else
            {
                m_botController.RestartBot(OnHintForBot, botSpeed, botWaitTime, m_currentLevelModel);
            }
        }

        /// <summary>
        /// Passed to the bot as its hint source. It returns the elements of the first set fully
        /// available to the bot, or an empty list.
        /// </summary>
        public List<HO_Element> OnHintForBot()
        {
            var output = new List<HO_Element>();
            for (int i = 0; i < m_currentObjectives.Count; i++)
            {
                if (m_currentObjectives[i] != null && AllIsAvailableForBot(m_currentObjectives[i]))
                {
                    output.AddRange(m_currentObjectives[i]);
                    break;
                }
            }
            return output;
        }

        /// <summary>
        /// The three markers are empty, so the saved key is FIRST_LEVEL_ENTER plus type, and the
        /// hint circle is shown once per type.
        /// </summary>
        private void ShowHintHelp(string type)
        {
            string choiceWord = string.Empty;
            string aimWord = string.Empty;
            string localStateMarker = string.Empty;
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_LEVEL_ENTER + type + localStateMarker + aimWord + choiceWord) == false)
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_LEVEL_ENTER + type + localStateMarker + aimWord + choiceWord, 1);
                ShowHintCircleWithoutAnim();
            }
        }

        /// <summary>
        /// Runs only while the game is in progress. With a bot, the player reaching the target
        /// score completes the level and the bot reaching it loses the level; both checks run on
        /// the same call.
        /// </summary>
        protected override void CheckComplete()
        {
            if (m_currentState == GameState.InProgress)
            {
                if (m_hasBot == true)
                {
                    if (m_playerScore >= m_aimScoreForBot)
                    {
                        OnComplete();
                    }
                    if (m_botScore >= m_aimScoreForBot)
                    {
                        LoseLevelBot();
                    }
                }
                else
                {
                    base.CheckComplete();
                }
            }
        }

        /// <summary>
        /// Leaves fog, stops the bot and resets the cursor, then records whether a bot was present
        /// before the base completion runs.
        /// </summary>
        public override void OnComplete()
        {
            if (m_currentLevelModel.IsFog)
            {
                DisableDark();
            }
            if (m_hasBot)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnBotStop();
            }
            Singleton<ApplicationContainer>.Instance.SetDefaultCursor();
            m_levelData.IsBot = m_hasBot;
            base.OnComplete();
        }

        private void LoseLevelBot()
        {
            LoseLevel(true);
        }

        protected override void OnResum()
        {
            m_timer.Resume();
        }

        private void HitcountIncreace()
        {
            m_hitCount++;
        }

        /// <summary>
        /// Each scoring match on a fog level widens the light, up to 5 steps. The score is
        /// incremented before it is sent, so the event gets the new total.
        /// </summary>
        protected override void CalculateScore(bool isBot)
        {
            base.CalculateScore(isBot);
            if (m_currentLevelModel.IsFog && m_darkFactor < 5)
            {
                m_darkFactor++;
                ScaleDarkLight(m_darkFactor);
            }

            if (isBot)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnChangeBotScore(++m_botScore);
            }
            else
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnChangePlayerScore(++m_playerScore);
            }
        }

        /// <summary>
        /// A combo mismatch resets the fog light to scale 1.
        /// </summary>
        protected override void ComboMissmatch()
        {
            base.ComboMissmatch();
            m_darkFactor = 0;
            if (m_currentLevelModel.IsFog)
            {
                ScaleDarkLight(m_darkFactor);
            }
        }

        /// <summary>
        /// Needs m_wildParticleInstants, which exists only when the level enables wildcards. The
        /// particle moves from the world origin to the wildcard icon over 0.6 s and is then hidden.
        /// </summary>
        private void IncreaceWildcardCounter(Action onFinish)
        {
            m_wildcardFactor++;
            var endPos = Singleton<ApplicationContainer>.Instance.EventHolder.GetWildcardIconPosition();

            m_wildParticleInstants.gameObject.SetActive(true);
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.LinearMove(m_wildParticleInstants.transform,
                    Vector3.zero, endPos, 0.6f, () =>
                    {
                        m_wildParticleInstants.gameObject.SetActive(false);
                    }));

        }

        /// <summary>
        /// Tutorial step 150 points at the card item and pauses the timer; OnActiveWildcard resumes
        /// it once the wildcard is used.
        /// </summary>
        private void WildcardTutorialStepFirst(HO_Element carditem)
        {
            var data = new TutorialData();
            data.objects = new[] { carditem.gameObject };
            data.IsArrow = false;
            data.Step = 150;
            data.Z = 220;
            data.NeedOkBtn = false;
            data.Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", data.Step));
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowTutorial(data);
            m_timer.Pause();
        }

        /// <summary>
        /// Centers the wildcard and highlights the first open set for step 151. A set of any length
        /// other than 2 is read as three elements.
        /// </summary>
        private void WildcardTutorialStepLast(HO_Element wildCard)
        {
            if (m_currentLevelModel.IsFog)
                wildCard.transform.localPosition = new Vector3(0, 0, 0);
            else
                wildCard.transform.localPosition = new Vector3(0, 0, -150);
            var data = new TutorialData();

            if (m_currentObjectives[0].Length == 2)
            {
                data.objects = new[] { m_currentObjectives[0][0].gameObject, m_currentObjectives[0][1].gameObject };
                HighliteByHintCircle(m_currentObjectives[0][0].gameObject.transform);
                HighliteByHintCircle(m_currentObjectives[0][1].gameObject.transform);
            }
            else
            {
                data.objects = new[]
                    {m_currentObjectives[0][0].gameObject, m_currentObjectives[0][1].gameObject, m_currentObjectives[0][2].gameObject};
                HighliteByHintCircle(m_currentObjectives[0][0].gameObject.transform);
                HighliteByHintCircle(m_currentObjectives[0][1].gameObject.transform);
                HighliteByHintCircle(m_currentObjectives[0][2].gameObject.transform);
            }

            data.IsArrow = false;
            data.Step = 151;
            data.Z = 220;
            data.NeedOkBtn = false;
            data.Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", data.Step));
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowTutorial(data);
            m_timer.Pause();
        }

        /// <summary>
        /// On the first call for a moving level, creates the timer and schedules a move. Later
        /// calls pause the existing timer and schedule a new move. On levels that do not move and
        /// have no timer, it does nothing.
        /// </summary>
        private void RestartRandomMove()
        {
            if (m_timeRundomMove == null && m_currentLevelModel.IsMoving)
            {
                m_timeRundomMove = AddTimer();
                RandomMoveItem();
            }
            else
            {
                if (m_timeRundomMove != null)
                {
                    m_timeRundomMove.Pause();
                    RandomMoveItem();
                }
            }
        }

        /// <summary>
        /// Schedules one move after the timer fires. With m_randomMoveTrash, the pick covers sets
        /// and fake items: with 4 sets and 3 fakes, Range(0, 7) returning 5 selects m_fakeItems[1].
        /// A null set, or an item that is active or hidden, makes it reschedule instead. After each
        /// move finishes, it schedules the next.
        /// </summary>
        private void RandomMoveItem()
        {
            if (m_currentObjectives.Count == 0)
            {
                return;
            }
            m_timeRundomMove.Initialize(1, () =>
             {
                 if (m_currentObjectives.Count == 0)
                 {
                     return;
                 }
                 LevelItem target = null;
                 int randomObjective;

                 if (m_randomMoveTrash)
                 {
                     randomObjective = UnityEngine.Random.Range(0, m_currentObjectives.Count +
                                                       m_fakeItems.Count);
                 }
                 else
                 {
                     randomObjective = UnityEngine.Random.Range(0, m_currentObjectives.Count);
                 }

                 if (randomObjective >= m_currentObjectives.Count)
                 {
                     target = m_fakeItems[randomObjective - m_currentObjectives.Count];
                 }
                 else if (m_currentObjectives[randomObjective] != null)
                 {
                     target = m_currentObjectives[randomObjective][UnityEngine.Random.Range(0,
                         m_currentObjectives[randomObjective].Length)];
                 }
                 else
                 {
                     RandomMoveItem();
                     return;
                 }

                 // The safe position comes from the builder's check for this item; only its x and
                 // y are used, and the item keeps its z.
                 Vector3 pos = GetAreaSafePosition(target);
                 if (target.IsActive ||
                      target.gameObject.activeInHierarchy == false)
                 {
                     m_timeRundomMove.Pause();
                     RandomMoveItem();
                     return;
                 }

                 target.SinusMoveTo(new Vector3(pos.x, pos.y, target.transform.localPosition.z), 1f, () =>
                 {
                     m_timeRundomMove.Pause();
                     RandomMoveItem();
                 });
             });
        }

        /// <summary>
        /// Uses the first two instants as the tutorial pair. The first is changed instantly, and
        /// both are placed at fixed world points while keeping their z; at least two instants must
        /// exist.
        /// </summary>
        private void PrepareForTutorial()
        {
            m_tutorialActive = true;
            m_instants[0].TransformInstantly();
            m_instants[0].transform.position = new Vector3(-3, 0, m_instants[0].transform.position.z);
            m_instants[1].transform.position = new Vector3(2f, -2f, m_instants[1].transform.position.z);
        }

        /// <summary>
        /// While a tutorial step is shown, the level and combo timers pause; they resume when it
        /// hides. Step 0 of the transformation tutorial highlights the pair, and step 1 points at
        /// it with arrows.
        /// </summary>
        private void SwitchTutorialObjects(string name, int index, bool isActive)
        {
            if (m_timer != null)
            {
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
            }
            if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_TRANSFORMATION_LEVEL)
            {
                if (isActive)
                {
                    if (index == 0)
                    {
                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(
                            new List<GameObject> {m_instants[0].gameObject,m_instants[1].gameObject} );
                    }
                    else if (index == 1)
                    {
                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(
                            new List<GameObject> { m_instants[0].gameObject, m_instants[1].gameObject },true);
                    }
                }
            }
        }

        private Sprite GetCristalSprite()
        {
            return m_spriteCristal[UnityEngine.Random.Range(0, m_spriteCristal.Count)];
        }

        /// <summary>
        /// Destroys items and resets the cursor, then drops event subscriptions before the base
        /// unload.
        /// </summary>
        public override void UnloadData()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItem();
            Singleton<ApplicationContainer>.Instance.SetDefaultCursor();
            UninitEvents();
            base.UnloadData();
        }

        /// <summary>
        /// The do-while moves the light at least once. Its z is fixed at 200, and it stops after
        /// the frame in which m_darkEnabled becomes false.
        /// </summary>
        private IEnumerator CursorFollow()
        {
            do
            {
                m_darkLighter.position = Vector3.Lerp(m_darkLighter.position, new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,
                        Camera.main.ScreenToWorldPoint(Input.mousePosition).y, 200),
                    m_darkLighterFollowSpeed);
                yield return null;
            } while (m_darkEnabled);
        }

        /// <summary>
        /// Changes elements in rounds until the open sets drop to 3 (when fake items exist) or to
        /// 5. Each round picks up to three changeable instants that were not picked in the previous
        /// round, then changes each one twice in two shuffled passes. Each change waits 6 to 8 s
        /// while more than 6 or 10 instants remain, and a flat 3 s after that.
        /// </summary>
        private IEnumerator TransformationCycle()
        {
            m_itemsInAction = new List<TransformationElement>();
            var prev = new List<TransformationElement>();

            int cycleStop;
            int delayDecrease;
            if (m_fakeItems.Count > 0)
            {
                cycleStop = 3;
                delayDecrease = 6;
            }
            else
            {
                cycleStop = 5;
                delayDecrease = 10;
            }
            yield return new WaitForSeconds(UnityEngine.Random.Range(m_transformationDelayMin, m_transformationDelayMax));
            // The remaining-set count is checked only between rounds, so a round in progress
            // finishes even if matches drop the count below the stop value.
            while (m_currentObjectives.Count > cycleStop)
            {
                m_itemsInAction.Clear();
                // The pick stops at min(3, remaining sets). For example, with 2 sets left only two
                // elements are picked.
                for (int i = 0, j = 0; i < m_instants.Count && j < Mathf.Min(3, m_currentObjectives.Count); i++)
                {
                    if (m_instants[i].CanTransform && !prev.Contains(m_instants[i]))
                    {
                        m_itemsInAction.Add(m_instants[i]);
                        j++;
                    }
                }
                // Elements changed this round are skipped in the next round's pick.
                prev = m_itemsInAction;
                m_itemsInAction = Singleton<ApplicationContainer>.Instance.Utility.ListOperation.ShuffleList(m_itemsInAction);
                for (int i = 0; i < m_itemsInAction.Count; i++)
                {
                    // Slots nulled by OnHint, and items hidden since the pick, are skipped without
                    // a delay.
                    if (m_itemsInAction[i] != null && m_itemsInAction[i].gameObject.activeInHierarchy)
                    {
                        m_itemsInAction[i].Transform();
                        if (m_instants.Count > delayDecrease)
                        {
                            yield return new WaitForSeconds(UnityEngine.Random.Range(m_transformationDelayMin, m_transformationDelayMax));
                        }
                        else
                        {
                            yield return new WaitForSeconds(m_transformationDelayMin * 0.5f);
                        }
                    }
                }

                m_itemsInAction = Singleton<ApplicationContainer>.Instance.Utility.ListOperation.ShuffleList(m_itemsInAction);

                for (int i = 0; i < m_itemsInAction.Count; i++)
                {
                    if (m_itemsInAction[i] != null && m_itemsInAction[i].gameObject.activeInHierarchy)
                    {
                        m_itemsInAction[i].Transform();
                        if (m_instants.Count > delayDecrease)
                        {
                            yield return new WaitForSeconds(UnityEngine.Random.Range(m_transformationDelayMin, m_transformationDelayMax));
                        }
                        else
                        {
                            yield return new WaitForSeconds(m_transformationDelayMin * 0.5f);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// After 1 s it changes instant 0 and starts the tutorial. Then, until the first match, it
        /// repeats a cycle of highlighting the pair and changing instant 0 twice, 4 s apart.
        /// Afterwards it hands over to TransformationCycle.
        /// </summary>
        private IEnumerator TutorCycle()
        {
            yield return new WaitForSeconds(1f);
            m_instants[0].Transform();
            Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start,
                Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_TRANSFORMATION_LEVEL, 0);
            do
            {
                yield return new WaitForSeconds(3f);
                HighliteByHintCircle(m_instants[0].transform);
                HighliteByHintCircle(m_instants[1].transform);
                yield return new WaitForSeconds(4f);
                m_instants[0].Transform();
                yield return new WaitForSeconds(4f);
                m_instants[0].Transform();
            } while (!ItemClicked());
            StartCoroutine(TransformationCycle());
        }

        /// <summary>
        /// A match removes its elements from m_instants, so the count stops matching twice the pair
        /// count. For example, with 6 pairs there are 12 instants; after one match 10 / 2 = 5,
        /// which is not 6, so the result is true.
        /// </summary>
        private bool ItemClicked()
        {
            return !(m_instants.Count / 2f == m_currentLevelModel.PairCount);
        }

        /// <summary>
        /// Random moves and any base-class callers take positions from the builder's checked
        /// placement for the item.
        /// </summary>
        public override Vector2 GetAreaSafePosition(LevelItem element)
        {
            return m_builder.GetCheckedPosition(element);
        }
    }
}
