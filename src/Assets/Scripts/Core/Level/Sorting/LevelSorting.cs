/*
 * Runs a sorting level: linked item groups are built, the player (and optionally a bot opponent)
 * selects a whole group and clicks the box whose key matches the group's box type, and the group
 * then flies off while hits, score and completion are updated. Initialize sets up music, the bot
 * avatar and the wildcard particle, then StartLevel resets state, builds items through
 * SortingBuilder and starts timers and random movement. OnLevelLoadingComplete then starts the
 * fog, the bot or the timer. Every match goes through AfterMatchRecalculate, which drops the group
 * from m_currentObjectives at once and returns the hit, score and completion steps as one callback
 * for the fly animation. Wildcards earned by combos auto-match any group with a selected member,
 * or an active fake item, and on fog levels a cursor-following light grows with consecutive
 * scores.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.Tools;
using UnityEngine;
using Assets.Scripts.UI;
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.Core.Level;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.Core.Level.Sorting;

namespace Assets.Scripts.Core.Level.Sorting
{
    /// <summary>
    /// Level controller built on LevelHOBase; it overrides the base lifecycle hooks and adds box
    /// sorting, wildcards, fog and bot play.
    /// </summary>
    internal class LevelSorting : LevelHOBase
    {
        /// <summary>
        /// Handed to SortingBuilder.BuildItems together with the sprite list and prefabs.
        /// </summary>
        [SerializeField]
        private Transform m_toolParent;
        [SerializeField]
        private List<SortingListElement> m_sortingSpritesList;
        /// <summary>
        /// GetCristalSprite indexes this list at random, so it must hold at least one sprite
        /// whenever that delegate is called.
        /// </summary>
        [SerializeField]
        private List<Sprite> m_spriteCristal;
        [SerializeField]
        private Sprite m_dinamitSprite;
        /// <summary>
        /// Sprite for every wildcard made in CreateWildCard.
        /// </summary>
        [SerializeField]
        private Sprite m_wildCardSprite;
        [SerializeField]
        private GameObject m_commonPrefab;
        [SerializeField]
        private GameObject m_leavesPrefab;
        /// <summary>
        /// Instantiated once by InitializeBotController; later starts reuse the same BotController
        /// through RestartBot.
        /// </summary>
        [SerializeField]
        private GameObject m_botControllerObject;
        /// <summary>
        /// Faded between alpha 0 and m_darkDensity together with m_darkCircle; its parent object is
        /// switched on in EnableDark and off after the fade-out in DisableDark.
        /// </summary>
        [SerializeField]
        private SpriteRenderer m_darkLayer;
        [SerializeField]
        private SpriteRenderer m_darkCircle;
        /// <summary>
        /// Light spot that CursorFollow moves toward the mouse and ScaleDarkLight resizes.
        /// </summary>
        [SerializeField]
        private Transform m_darkLighter;
        /// <summary>
        /// Used directly as the Lerp fraction once per frame, without delta time; Vector3.Lerp
        /// clamps it to 0..1, so 1 snaps to the cursor each frame and smaller values trail behind
        /// it.
        /// </summary>
        [SerializeField]
        private float m_darkLighterFollowSpeed = 1f;
        /// <summary>
        /// Instantiated under each item activated on a fog level and destroyed when that item is
        /// deactivated.
        /// </summary>
        [SerializeField]
        private GameObject m_shinePrefab;
        /// <summary>
        /// Particle that flies to the wildcard icon each time the wildcard counter rises.
        /// </summary>
        [SerializeField]
        private GameObject m_magickPrefab;

        /// <summary>
        /// Filled by the builder as an out argument, copied into m_currentObjectives and then
        /// cleared.
        /// </summary>
        private List<HO_Element[]> m_instants;

        /// <summary>
        /// Groups still to be sorted; every array is matched together as one unit, and
        /// AfterMatchRecalculate removes it by index. Lookups skip null entries.
        /// </summary>
        private List<HO_Element[]> m_currentObjectives;
        /// <summary>
        /// Wildcards currently in play; a wildcard is removed from here as soon as it is used in a
        /// match.
        /// </summary>
        private List<HO_Element> m_wildCardList;
        /// <summary>
        /// Fake items from the builder; a wildcard can consume an active one when m_matchFake is
        /// set.
        /// </summary>
        private List<HO_Element> m_fakeItems;

        private SortingBuilder m_builder;

        /// <summary>
        /// Fog light step from 0 to 5; each step enlarges the light by a fifth of its base size.
        /// </summary>
        protected int m_darkFactor;
        /// <summary>
        /// Combo progress toward the next wildcard; StartLevel and CreateWildCard reset it to 0.
        /// </summary>
        protected int m_wildcardFactor = 1;

        private BotController m_botController;
        private int m_playerScore;
        private int m_botScore;
        /// <summary>
        /// Score either side must reach: (PairCount - 1) / 2 with integer division, so 9 and 10
        /// pairs both give 4.
        /// </summary>
        private int m_aimScoreForBot;

        private bool m_isSiluetCalculationBlocked;
        private bool m_levelComplete;
        /// <summary>
        /// Copied from the model on every start, then forced off on bot levels.
        /// </summary>
        private bool m_wildCardEnabled = true;
        /// <summary>
        /// Set in StartLevel: true only when the level has neither words nor silhouettes.
        /// </summary>
        private bool m_matchFake = true;

        private float borderLeft;
        private float borderRight;

        private readonly bool m_bypassConstraints;
        /// <summary>
        /// Alpha both dark sprites fade to.
        /// </summary>
        private readonly float m_darkDensity = 0.9375f;

        /// <summary>
        /// Keeps the CursorFollow loop running; DisableDark clears it so the loop exits after its
        /// current frame.
        /// </summary>
        private bool m_darkEnabled;

        /// <summary>
        /// Keyed by item instance ID; it is created in EnableDark, so it exists only on fog levels
        /// once loading has finished.
        /// </summary>
        private Dictionary<int, GameObject> m_itemShineDictionary;

        /// <summary>
        /// Created only when the model enables wildcards, the same flag StartLevel copies into
        /// m_wildCardEnabled, which guards its only user.
        /// </summary>
        private GameObject m_wildParticleInstants;

        internal override void Initialize(LevelModel levelModel, List<NonConsumableLevelBoostType> boost, List<LevelController.AreaRect> areas)
        {
            base.Initialize(levelModel, boost, areas);
            // A bot plays only when the model gives it a positive speed.
            m_hasBot = m_currentLevelModel.BotSpeed > 0f;
            AudioController audioController = Singleton<ApplicationContainer>.Instance.AudioController;
            List<string> soundList = new List<string>
            {
                 MusicTrackList.ho_play_1.ToString(),
                 MusicTrackList.ho_play_2.ToString(),
                 MusicTrackList.ho_play_3.ToString()
            }; 
            // Plays one of the three level tracks at random.
            audioController.PlaySelectedRandomLevelMusic(soundList);
            m_currentState = GameState.InProgress;
            if (m_hasBot)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnSetBotAvatar(m_currentLevelModel.BotFighter);
            }
            if (m_currentLevelModel.WildCardEnabled)
            {
                // Spawned hidden; IncreaceWildcardCounter shows it only for the length of its
                // flight.
                m_wildParticleInstants = Instantiate(m_magickPrefab, transform);
                m_wildParticleInstants.gameObject.SetActive(false);
            }
            // Initialization ends by running the same start routine OnRestart hands to the loading
            // screen.
            StartLevel();
        }

        protected override void InitEvents()
        {
            base.InitEvents();
            // Each handler added here is removed one for one in UninitEvents.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemDeactivateEvent += OnItemDeactivate;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCristalFaundEvent += OnCristalFound;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnBombDoneEvent += RestartRandomMove;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCardLevelCompleteEvent += OnComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnConstraintCloseEvent += CheckComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchObjectsForTutorialEvent += SwitchTutorialObjects;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnBoxClickEvent += BoxClick;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnBoxEnterEvent += BoxEnter;
        }

        protected override void UninitEvents()
        {
            // Both the base unsubscription and these removals go through the container, so nothing
            // is done once its instance is null.
            if (Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }
            base.UninitEvents();
            
            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemDeactivateEvent -= OnItemDeactivate;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCristalFaundEvent -= OnCristalFound;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnBombDoneEvent -= RestartRandomMove;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCardLevelCompleteEvent -= OnComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnConstraintCloseEvent -= CheckComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchObjectsForTutorialEvent -= SwitchTutorialObjects;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnBoxClickEvent -= BoxClick;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnBoxEnterEvent -= BoxEnter;
        }

        protected override void StartLevel()
        {
            // Runs both on first load and on every restart.
            base.StartLevel();
            m_levelComplete = false;
            m_loseLevelLocked = false;
            m_hitCount = 0;
            m_wildCardEnabled = m_currentLevelModel.WildCardEnabled;
            // A fresh builder and wildcard list on every start discard the previous round's layout
            // and wildcards.
            m_builder = new SortingBuilder();
            m_wildCardList = new List<HO_Element>();
            // Items must exist before BuildLevelComplete, because PrepareTutorial reads the first
            // two groups.
            BuildItems();
            BuildLevelComplete();
            // Resets the in-game counter display to the hit count of 0 set above.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangePairInIngamePanel(m_hitCount);
            m_matchFake = !m_hasWords && !m_hasSiluet;
            InitTimers();
            // Arms the random-move timer for moving levels; the same handler runs on the bomb-done
            // event.
            RestartRandomMove();
            m_comboScoreFactor = 1;
            m_wildcardFactor = 0;
            m_darkFactor = 0;
            // Puts the fog light back to base scale, since m_darkFactor was just reset to 0.
            if(m_currentLevelModel.IsFog)
            {
                ScaleDarkLight(m_darkFactor);
            }
            if (m_hasBot)
            {
                // Wildcards are turned off for bot matches whatever the model says.
                m_wildCardEnabled = false;
                Singleton<ApplicationContainer>.Instance.EventHolder.OnBotStop();
                m_playerScore = 0;
                m_botScore = 0;
                // Scores and target are pushed to the bot UI before the bot starts.
                m_aimScoreForBot = (m_currentLevelModel.PairCount - 1) / 2;
                Singleton<ApplicationContainer>.Instance.EventHolder.SetBotUI(m_playerScore, m_botScore, m_aimScoreForBot);
            }
        }

        private void BuildItems()
        {
            m_currentObjectives = new List<HO_Element[]>();

            // The builder returns the groups and fake items through out parameters and updates the
            // leaves list and grid by reference.
            m_builder.BuildItems(
                          m_currentLevelModel,
                          m_sortingSpritesList,
                          m_levelItemObj,
                          m_toolParent,
                          out m_instants,
                          out m_fakeItems,
                          GetCristalSprite,
                          m_commonPrefab,
                          m_leavesPrefab,
                          m_dinamitSprite,
                          ref m_leavesList,
                          ref m_leavesGrid);


            m_currentObjectives.AddRange(m_instants);

            // После того как добавили в список - можно убрать блокировку
            foreach (var item in m_currentObjectives)
            {
                foreach (var siluet in item)
                {
                    siluet.IsBlocked = false;
                }
            }
            // AddRange has already copied the array references, so clearing this list leaves
            // m_currentObjectives intact.
            m_instants.Clear();
        }
        

        /// <summary>
        /// Tears down the current round, fades the fog if there is any, and hands StartLevel to the
        /// loading screen as its callback.
        /// </summary>
        public override void OnRestart()
        {
            base.OnRestart();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItem();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelStart(m_currentLevelModel);
            if(m_currentLevelModel.IsFog)
            {
                DisableDark();
            }
            m_currentState = GameState.InProgress;
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowLoadingScreen(StartLevel);
        }

        protected override void BuildLevelComplete()
        {
            base.BuildLevelComplete();

            // Предварительно включаем туториал
            PrepareTutorial();
        }

        /// <summary>
        /// Происходит после того, как построены ячейки уровня
        /// </summary>
        protected override void OnLevelLoadingComplete()
        {
            if (m_currentLevelModel.IsFog)
            {
                EnableDark();
            }
            // On bot levels the timer stays paused until StartBot is run from the preview window's
            // callback.
            if (m_hasBot)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.ShowBotBattlePreviewWindow(m_currentLevelModel.BotFighter, StartBot);
            }
            else
            {
                // Включаем таймер
                m_timer.Resume();
            }
            // Bot levels show this first-visit hint in StartBot instead.
            if (!m_hasBot)
            {
               ShowHintHelp(m_currentLevelModel.Type);
            }
            // Таймер запущен. Запускаем шаг туториала
            TutorialStep();
            // The triple-wildcard boost spawns WILDCARDBOOST_COUNT wildcards; each CreateWildCard
            // call resets m_wildcardFactor to 0.
            if (m_nonConsumableLevelBoosts.Contains(NonConsumableLevelBoostType.TrippleWildcard))
            {
                for (int i = 0; i < Singleton<ApplicationContainer>.Instance.GlobalConst.WILDCARDBOOST_COUNT; i++)
                {
                    CreateWildCard();
                }
            }
        }

        protected override void OnItemActive(LevelItem item)
        {
            base.OnItemActive(item);
            // The Unity object cast is truthy only for a live HO_Element, so any other LevelItem
            // skips the wildcard and fog handling.
            if (!m_isTimeOver && item as HO_Element)
            {
                // With an active wildcard, the next selection can be completed without a box
                // click.
                HO_Element wildcard = GetActiveWildcard();
                if (wildcard != null)
                {
                    // Если есть попавший в зону неактивный объект
                    HO_Element[] pair = m_currentObjectives.Find(x => x != null && OneOfIsActive(x, false));
                    if (pair != null)
                    {
                        // Locks the loss check while the match animation is running.
                        m_loseLevelLocked = true;
                        int index = m_currentObjectives.IndexOf(pair);
                        // Finds the position of the box whose key equals the group's box type, so
                        // the hit is recorded against that box.
                        int boxIndex = m_currentLevelModel.Boxes.IndexOf(m_currentLevelModel.Boxes.Find(x => x.Key == pair[0].BoxType));

                        // Both outputs are currently Vector3.zero, so the group flies to the
                        // origin and shrinks to nothing.
                        GetItemFlyParams(index, item.IsActiveByBot, boxIndex, out Vector3 flyPosition, out Vector3 flyScale);
                        // Only the wildcard carries the callback, so hit and score are counted
                        // once for the whole group.
                        var action = AfterMatchRecalculate(index, item.IsActiveByBot, boxIndex);
                        wildcard.MatchItem(flyPosition, flyScale, action, true);
                        m_wildCardList.Remove(wildcard);

                        for (int i = 0; i < pair.Length; i++)
                        {
                            pair[i].MatchItem(flyPosition, flyScale, null, true);
                        }

                        Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/pair_find_1");
                        return;
                    }
                    // Если есть активный фейковый объект
                    else if(m_matchFake)
                    {
                        HO_Element fake = m_fakeItems.Find(x => x != null && x.IsActive);
                        if (fake != null)
                        {
                            m_loseLevelLocked = true;
                            int index = m_fakeItems.IndexOf(fake);

                            // Fake items and the wildcard fly to 3 units below the bottom edge of
                            // the screen instead of to a box.
                            var flyPosition = new Vector2(0, Singleton<ApplicationContainer>.Instance.ScrenMinPoint.y - 3f);
                            var flyScale = Vector3.one;
                            m_fakeItems.RemoveAt(index);

                            wildcard.MatchItem(flyPosition, flyScale, () =>
                            {
                                // Counts as a player score; HitcountIncreace ignores its argument,
                                // so the -1 still adds one hit.
                                HitcountIncreace(-1);
                                CalculateScore(false);
                                CheckComplete();
                            }, true);
                            m_wildCardList.Remove(wildcard);
                            fake.MatchItem(flyPosition, flyScale, null, true);

                            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/pair_find_1");
                            return;
                        }
                    }
                }
                if (m_currentLevelModel.IsFog)
                {
                    item.transform.localPosition += Vector3.back * 150f; //Move item forward and backward because sorting try to sort them later
                    GameObject shineInstants = Instantiate(m_shinePrefab, item.gameObject.transform);
                    // Dictionary.Add throws on a duplicate key, so OnItemDeactivate must remove an
                    // item's entry before that item activates again.
                    m_itemShineDictionary.Add(item.GetInstanceID(), shineInstants);
                }
            }
            // Reached for every activation except the two wildcard matches, which return early.
            CountClick(item);
        }

        private void OnItemDeactivate(LevelItem item)
        {
            // The ContainsKey check skips items that never got a shine, such as items activated
            // before the fog was on.
            if (!m_isTimeOver && item as HO_Element && m_currentLevelModel.IsFog && m_itemShineDictionary.ContainsKey(item.GetInstanceID()))
            {
                item.transform.localPosition -= Vector3.back * 150f; //Set original position
                Destroy(m_itemShineDictionary[item.GetInstanceID()]);
                m_itemShineDictionary.Remove(item.GetInstanceID());
            }
        }

        private void BoxClick(int boxIndex)
        {
            // Negative indices carry no box and are ignored.
            if (boxIndex < 0)
            {
                return;
            }
            TrySortPair(boxIndex);
        }

        private void TrySortPair(int boxIndex)
        {
            // Takes the first group whose members are all selected by the player; if none is
            // complete, the click does nothing.
            HO_Element[] pair = m_currentObjectives.Find(x => x != null && AllIsActive(x, false));

            if (pair != null)
            {
                // Если объект попал в бокс
                if (pair[0].BoxType == m_currentLevelModel.Boxes[boxIndex].Key)
                {
                    int index = m_currentObjectives.IndexOf(pair);

                    GetItemFlyParams(index, pair[0].IsActiveByBot, boxIndex, out Vector3 flyPosition, out Vector3 flyScale);
                    var action = AfterMatchRecalculate(index, pair[0].IsActiveByBot, boxIndex);
                    pair[0].MatchItem(flyPosition, flyScale, action, true);
                    for (int i = 1; i < pair.Length; i++)
                    {
                        pair[i].MatchItem(flyPosition, flyScale, null, true);
                    }
                    Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/pair_find_1");
                }
                // Если объект попал мимо
                else
                {
                    // A wrong box clears the whole selection.
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnAllItemsDeactivate();
                }
            }
        }

        private void BoxEnter(int boxIndex)
        {
            
        }

        /// <summary>
        /// True only when every member is active and the bot flag matches; an empty array returns
        /// true.
        /// </summary>
        private bool AllIsActive(HO_Element[] pair, bool activeByBot)
        {
            foreach (var item in pair)
            {
                if (!item.IsActive || item.IsActiveByBot != activeByBot)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A group is free for the bot only when every member is enabled, unselected, allowed for
        /// the bot and not already matched.
        /// </summary>
        private bool AllIsAvailableForBot(HO_Element[] pair)
        {
            foreach (var item in pair)
            {
                if (!item.isActiveAndEnabled || item.IsActive || !item.IsAvailableForBot || item.IsMatchItem)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Unlike the bot check, this one ignores selection and matched state, and rejects only
        /// members held by the bot or not allowed for the player.
        /// </summary>
        private bool AllIsAvailableForPlayer(HO_Element[] pair)
        {
            foreach (var item in pair)
            {
                if (!item.isActiveAndEnabled || item.IsActiveByBot || !item.IsAvailableForPlayer)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True as soon as any member is active with the given bot flag.
        /// </summary>
        private bool OneOfIsActive(HO_Element[] pair, bool activeByBot)
        {
            foreach (var item in pair)
            {
                if (item.IsActive && item.IsActiveByBot == activeByBot)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Блокировка таймера и т.д.
        /// </summary>
        protected override bool FreezeTime()
        {
            if (m_hasBot)
            {
                // Holds the bot for as long as the time freeze lasts; CompleteFreezeTime resumes
                // it.
                Singleton<ApplicationContainer>.Instance.EventHolder.OnBotWait();
            }
            return base.FreezeTime();
        }

        protected override void CompleteFreezeTime()
        {
            base.CompleteFreezeTime();
            if (m_hasBot)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnBotResume();
            }
        }


        private void CreateWildCard()
        {
            // A new wildcard restarts combo progress.
            m_wildcardFactor = 0;

            HO_Element wildCard = m_builder.CreateItem(
                m_wildCardSprite,
                null,
                ElementType.WildCard,
                Vector3.one,
                0f,
                false,
                false,
                false,
                false,
                BoxType.none);

            var startPosition = Singleton<ApplicationContainer>.Instance.EventHolder.GetWildcardIconPosition();

            // Определяем + конечную позицию для инстантного объекта
            Vector3 finalPosition = m_builder.GetRandomPosition(-30f);

            // KeyPair 0 keeps the wildcard out of normal pair keys, as it matches through
            // OnItemActive instead.
            wildCard.KeyPair = 0;
            float time = 1.0f;
            Action onFinish = null;

            // Drawn above the scene while in flight, then dropped to order 0 when the rotation,
            // which lasts the same 1 second as the move and scale, finishes.
            wildCard.SpriteRenderer.sortingOrder = 110;

            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.SinusScale(wildCard.transform, Vector3.one * 0.1f, Vector3.one, time));
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ExponentBezierMove(wildCard.transform, startPosition, new Vector3(0, 5f, -30f), finalPosition, time, onFinish));
            // Random.Range with ints excludes the maximum, so the spin is between 700 and 739
            // degrees, about two turns.
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.Rotate(wildCard.transform, Vector3.forward, UnityEngine.Random.Range(700, 740), time, () =>
            {
                wildCard.SpriteRenderer.sortingOrder = 0;
            }));

            // Added at once, so a player can select the wildcard before it lands.
            m_wildCardList.Add(wildCard);
        }

        private void EnableDark()
        {
            // A new dictionary on every enable drops any shine entries from an earlier round.
            m_itemShineDictionary = new Dictionary<int, GameObject>();
            m_darkEnabled = true;
            m_darkLayer.transform.parent.gameObject.SetActive(true);
            // Both dark sprites fade in over 0.4 seconds from transparent to m_darkDensity.
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ColorInterpolate(m_darkLayer, Vector4.zero, new Vector4(0, 0, 0, m_darkDensity), 0.4f, null));
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ColorInterpolate(m_darkCircle, Vector4.zero, new Vector4(0, 0, 0, m_darkDensity), 0.4f, null));
           

            // Starts the light tracking loop, which keeps running while m_darkEnabled is true.
            StartCoroutine(CursorFollow());
        }

        private void DisableDark()
        {
            m_darkEnabled = false;
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ColorInterpolate(m_darkLayer, new Vector4(0, 0, 0, m_darkDensity), Vector4.zero, 0.4f, null));
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ColorInterpolate(m_darkCircle, new Vector4(0, 0, 0, m_darkDensity), Vector4.zero, 0.4f, () =>
            {
                // The dark objects are hidden only after the fade-out has finished.
                m_darkLayer.transform.parent.gameObject.SetActive(false);
            }));
            StopCoroutine(CursorFollow());
        }

        private void ScaleDarkLight(float factor)
        {
            // Scale is 1 + factor / 5: factor 0 gives 1x, factor 5 gives 2x.
            Vector3 finalScale = Vector3.one * (1f + factor / 5f);
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.SinusScale(m_darkLighter, m_darkLighter.transform.localScale, finalScale, 0.2f));
        }

        private HO_Element GetActiveWildcard()
        {
            // Returns the first selected wildcard, or null when none is selected.
            return m_wildCardList.Find(x => x.IsActive);
        }

        private void GetItemFlyParams(int index, bool isBot, int boxIndex, out Vector3 position, out Vector3 scale)
        {
            position = Vector3.zero;
            scale = Vector3.zero;
        }

        /// <summary>
        /// Все, что делать после того как упало - пересчет, увеличение измеряемого значения и т.д.
        /// </summary>
        private Action AfterMatchRecalculate(int index, bool isBot, int boxIndex)
        {
            // The group is removed at once, before its animation ends, so later lookups, hints and
            // bot targets no longer see it; the index must therefore be current.
            m_currentObjectives.RemoveAt(index);
            Action action = null;
            // Hit count, then score, then completion, so CheckComplete sees the updated scores.
            action += () => { HitcountIncreace(boxIndex); };
            action += () => { CalculateScore(isBot); };
            action += () => { CheckComplete(); };
            return action;
        }

        protected override List<Transform> OnHint()
        {
            // Picks the player-available group whose first member has the smallest z.
            int target = -1;
            float zeta = float.PositiveInfinity;
            List<Transform> targetList = new List<Transform>();

            for (int i = 0; i < m_currentObjectives.Count; i++)
            {
                if (m_currentObjectives[i] != null && AllIsAvailableForPlayer(m_currentObjectives[i]) && m_currentObjectives[i][0].transform.position.z < zeta)
                {
                    zeta = m_currentObjectives[i][0].transform.position.z;
                    target = i;
                }
            }
            if (target != -1)
            {
                // On heap levels the hint moves the first member to the left edge and the second
                // to the right edge at z -100, so such groups need at least two members.
                if (m_currentLevelModel.IsHeap)
                {
                    Vector3 leftPos = new Vector3(MinPoint.x + 1f, 0f, -100);
                    targetList.Add(m_currentObjectives[target][0].transform);
                    StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.SinusMove(m_currentObjectives[target][0].transform, m_currentObjectives[target][0].transform.localPosition, leftPos, 0.3f, null));

                    if (m_currentObjectives[target][1].IsDruggable)
                    {
                        Vector3 rightPos = new Vector3(MaxPoint.x - 1f, 0f, -100);
                        targetList.Add(m_currentObjectives[target][1].transform);
                        StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.SinusMove(m_currentObjectives[target][1].transform, m_currentObjectives[target][1].transform.localPosition, rightPos, 0.3f, null));
                    }
                    else
                    {
                        Vector3 rightPos = new Vector3(MaxPoint.x - 1f, 0f, -100);
                        targetList.Add(m_currentObjectives[target][1].transform);
                        StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.SinusMove(m_currentObjectives[target][1].transform.parent, m_currentObjectives[target][1].transform.parent.localPosition, rightPos, 0.3f, null));
                    }
                }
                else
                {
                    // Other levels just return every member's transform to highlight; if no group
                    // is available the list is empty.
                    foreach(LevelItem levelItem in m_currentObjectives[target])
                      targetList.Add(levelItem.transform);
                }
            }
            return targetList;
        }

        private void StartBot()
        {
            float playerChoice = 1f, difficultyCoef = 1f, botWaitCoef = 1f;
            // Mode 0 applies the player's chosen difficulty and the level coefficients; any other
            // mode leaves all three at 1.
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode == 0)
            {
                playerChoice = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.VSDifficulty;
                difficultyCoef = m_currentLevelModel.BotSpeedCoef;
                botWaitCoef = m_currentLevelModel.BotWaitCoef;
            }
            // Speed = BotSpeed x choice x coefficient. Wait = W + W(1 - choice) + W(1 - waitCoef):
            // with W 2, choice 0.5 and waitCoef 1 the wait is 2 + 1 + 0 = 3.
            InitializeBotController(m_currentLevelModel.BotSpeed * playerChoice * difficultyCoef, (m_currentLevelModel.BotWaitTime + ((m_currentLevelModel.BotWaitTime * ( 1 - playerChoice) + (m_currentLevelModel.BotWaitTime * (1 - botWaitCoef)))))); // Also affect BotWaitTime if player choice easy level
            m_timer.Resume();
            ShowHintHelp(m_currentLevelModel.Type);
        }

        /// <summary>
        /// Создать BotController.
        /// </summary>
        private void InitializeBotController(float botSpeed, float botWaitTime)
        {
            // The controller is created only once; later starts reuse it through RestartBot.
            if (m_botController == null)
            {
                m_botController = Instantiate(m_botControllerObject, transform).GetComponent<BotController>();
                m_botController.Initialize(OnHintForBot, botSpeed, botWaitTime, m_currentLevelModel);
                return;
            }
            m_botController.RestartBot(OnHintForBot, botSpeed, botWaitTime, m_currentLevelModel);
        }

        /// <summary>
        /// Получение списка таргетов для бота
        /// </summary>
        public List<HO_Element> OnHintForBot()
        {
            // Returns the members of the first free group only, or an empty list when none is
            // free.
            List<HO_Element> searchList = new List<HO_Element>();
            for (int i = 0; i < m_currentObjectives.Count; i++)
            {
                if (m_currentObjectives[i] != null && AllIsAvailableForBot(m_currentObjectives[i]))
                {
                    searchList.AddRange(m_currentObjectives[i]);
                    break;
                }
            }
            return searchList;
        }

        private void ShowHintHelp(string type)
        {
            string zero = string.Empty;
            string zeroSecond = string.Empty;
            string third = string.Empty;
            // The hint appears once per level type: the first visit stores the key with value 1,
            // and later visits find it.
            if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_LEVEL_ENTER + type + zero + zeroSecond + third))
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_LEVEL_ENTER + type + zero + zeroSecond + third, 1);
                ShowHintCircleWithoutAnim();
            }
        }

        protected override void CheckComplete()
        {
            // Only a running round can end, so later calls after OnComplete set Win do nothing.
            if (m_currentState == GameState.InProgress)
            {
                if (m_hasBot)
                {
                    // In bot matches the first side to reach the target score decides the result.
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

        public override void OnComplete()
        {
            // Sets Win first, so callbacks from animations still in flight cannot complete the
            // level again.
            m_currentState = GameState.Win;
            if (m_currentLevelModel.IsFog)
            {
                DisableDark();
            }
            if (m_hasBot)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnBotStop();
            }
            Singleton<ApplicationContainer>.Instance.SetDefaultCursor();

            // Records whether this win was against the bot before the base class finishes it.
            m_levelData.IsBot = m_hasBot;
            base.OnComplete();
        }

        private void LoseLevelBot()
        {
            LoseLevel(true);
        }

        /// <summary>
        ///  Стадия в Stop->InProgress
        /// </summary>
        protected override void OnResum()
        {
            // Включаем таймер
            m_timer.Resume();
        }

        /// <summary>
        /// Увеличить количество записанных кликов.
        /// </summary>
        private void HitcountIncreace(int boxIndex)
        {
            // The box index is not read; every call adds exactly one hit.
            m_hitCount++;
        }
        

        protected override void CalculateScore(bool isBot)
        {
            base.CalculateScore(isBot);
            if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialCore.TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_HEAP);
                // The first-level tutorial advances a step for each score up to step 4 and is
                // completed after that.
                if(Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialStepIndex < 4)
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialCore.TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_FIRSTLEVEL);
                else
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialCore.TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_FIRSTLEVEL);
            }
            if (m_currentLevelModel.IsFog)
            {
                // Each score widens the fog light by one step, up to the 2x cap at factor 5.
                if (m_darkFactor < 5)
                {
                    m_darkFactor++;
                    ScaleDarkLight(m_darkFactor);
                }
            }
            if (m_wildCardEnabled)
            {
                // With a combo factor above 2, scores 1 to 4 raise m_wildcardFactor from 0 to 4;
                // the fifth raises it to 5 and spawns a wildcard, whose creation resets it to 0.
                if (m_comboScoreFactor > 2)
                {
                    if (m_wildcardFactor < 4)
                    {
                        IncreaceWildcardCounter(null);
                    }
                    else
                    {
                        DebitWildcardCounter();
                    }
                }
            }
            // The score is incremented before the event is sent, so the UI gets the new value.
            if (isBot)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnChangeBotScore(++m_botScore);
            }
            else
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnChangePlayerScore(++m_playerScore);
            }
        }

        protected override void ComboMissmatch()
        {
            base.ComboMissmatch();
            // A mismatch resets the light step, and the light shrinks back to base size on fog
            // levels.
            m_darkFactor = 0;
            if (m_currentLevelModel.IsFog)
            {
                ScaleDarkLight(m_darkFactor);
            }
        }

        /// <summary>
        /// Подготовка к пошаговому туториалу
        /// </summary>
        private void PrepareTutorial()
        {
            if (m_currentLevelModel.IsHeap)
            {
                // The heap tutorial starts only while its stored state is still 0.
                if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_HEAP) == 0)
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialCore.TutorialTriggerType.Start, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_HEAP);
                }
            }
            if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive && Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_FIRSTLEVEL)
            {
                // The first-level tutorial places the first two groups at fixed x and y, keeping
                // their depth, so there must be at least two groups of two members.
                m_currentObjectives[0][0].transform.position = new Vector3(-1f, 1f, m_currentObjectives[0][0].transform.position.z);
                m_currentObjectives[0][1].transform.position = new Vector3(2f, 0f, m_currentObjectives[0][1].transform.position.z);

                m_currentObjectives[1][0].transform.position = new Vector3(1f, 1f, m_currentObjectives[1][0].transform.position.z);
                m_currentObjectives[1][1].transform.position = new Vector3(-2f, 0f, m_currentObjectives[1][1].transform.position.z);

            }
        }

        private void TutorialStep()
        {
            
        }

        private void SwitchTutorialObjects(string name, int index, bool isActive)
        {

        }

        /// <summary>
        /// Поднимаем вукалочку
        /// </summary>
        /// <param name="onFinish">Этот метод будет вызван после того как вукалочка влетит в табло. Нужно в случае создания нового, что бы не удалить созданный.</param>
        private void IncreaceWildcardCounter(Action onFinish)
        {
            // The counter rises at once; the particle then flies for 0.6 seconds from the origin
            // to the wildcard icon.
            m_wildcardFactor++;

            var finalPosition = Singleton<ApplicationContainer>.Instance.EventHolder.GetWildcardIconPosition();
            m_wildParticleInstants.gameObject.SetActive(true);
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.LinearMove(m_wildParticleInstants.transform, Vector3.zero, finalPosition, 0.6f, () => 
            {
                m_wildParticleInstants.gameObject.SetActive(false);
                // Runs after the particle is hidden, so a callback can start a new wildcard.
                onFinish?.Invoke();
            }));
        }

        private void DebitWildcardCounter()
        {
            // Passes CreateWildCard as the callback, so the counter reads 5 until the wildcard
            // spawns and resets it to 0.
            IncreaceWildcardCounter(CreateWildCard);
        }

        //Случайные движения предметов на уровне.
        private void RestartRandomMove()
        {
            // A timer is created only on moving levels; once it exists, each call pauses it and
            // arms it again.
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
            // With no groups left the timer is not armed again, which ends the movement.
            if (m_currentObjectives.Count == 0)
            {
                return;
            }
            // Every second one random member of a random group glides for 1 second to a random
            // position at the same depth.
            m_timeRundomMove.Initialize(1f, () =>
            {
                if (m_currentObjectives.Count == 0)
                {
                    return;
                }
                LevelItem moveItem = null;
                int iListElement = UnityEngine.Random.Range(0, m_currentObjectives.Count);
                moveItem = m_currentObjectives[iListElement][UnityEngine.Random.Range(0, m_currentObjectives[iListElement].Length)];

                Vector3 finalPosition = m_builder.GetRandomPosition(moveItem.transform.localPosition.z);
                // Selected items are left in place and the timer is simply armed again.
                if (!moveItem.IsActive)
                {
                    moveItem.SinusMoveTo(finalPosition, 1f, () =>
                    {
                        m_timeRundomMove.Pause();
                        RandomMoveItem();
                    });
                }
                else
                {
                    m_timeRundomMove.Pause();
                    RandomMoveItem();
                }
            });
        }

        private Sprite GetCristalSprite()
        {
            // Passed to the builder as a delegate; each call picks one of the crystal sprites at
            // random.
            return m_spriteCristal[UnityEngine.Random.Range(0, m_spriteCristal.Count)];
        }

        public override void UnloadData()
        {
            // Destroys the items and restores the cursor before unsubscribing and handing off to
            // the base unload.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItem();
            Singleton<ApplicationContainer>.Instance.SetDefaultCursor();
            UninitEvents();
            base.UnloadData();
        }
        
        public override Vector2 GetAreaSafePosition(LevelItem element)
        {
            // Position checks are delegated to the builder that laid out the items.
            return m_builder.GetCheckedPosition(element);
        }

        IEnumerator CursorFollow()
        {
            // The do-while moves the light at least once, even if the fog is already off.
            do
            { 
                // Follows the mouse in world space at z 200.
                m_darkLighter.position = Vector3.Lerp(m_darkLighter.position, new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, 200), m_darkLighterFollowSpeed);
                yield return null; // waits a frame, then the loop continues
            }
            while(m_darkEnabled);
        }
    }
}
