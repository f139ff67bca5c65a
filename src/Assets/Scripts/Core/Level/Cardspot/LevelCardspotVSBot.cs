/*
 * Runs a card-matching level in which the player, and a bot when the level model's bot speed is
 * positive, race to pair items between three card stacks held by the card controller. Stack 1 is
 * shared: the player pairs an item on its top card with one on stack 0's top card, and the bot
 * pairs it with stack 2's top card. A match animates the card, shifts that side's centre top onto
 * stack 1, rotates the centre stack so the next top is playable, and flies a particle to the match
 * counter. When the particle arrives, AfterMatchRecalculate updates hits and score, then
 * CheckComplete ends the level once either side reaches m_aimScoreForBot or time runs out.
 * Initialize loads the sprites and calls StartLevel, and OnLevelLoadingComplete then shows the bot
 * preview, whose callback StartBot starts the bot, the timer and the card flips.
 */
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;

namespace Assets.Scripts.Core.Level.Cardspot
{
    /// <summary>
    /// Class for work of cardspot VSBotLevel
    /// </summary>
    class LevelCardspotVSBot : LevelHOBase
    {
        /// <summary>
        /// Card scales used by SetCardSize on narrower screens; the iPad scale is checked second,
        /// so it wins when both aspect thresholds apply.
        /// </summary>
        private readonly Vector3 IPAD_SCREEN_CARD_SIZE = new Vector3(0.78f, 0.78f, 1f);
        private readonly Vector3 HD_SCREEN_CARD_SIZE = new Vector3(0.8f, 0.8f, 1f);
        private readonly float m_darkDensity = 15f / 16f;

        /// <summary>
        /// Read from the application container on every access, so it follows aspect changes made
        /// after Initialize.
        /// </summary>
        private float m_currentAspectRatio => Singleton<ApplicationContainer>.Instance.AspectRatio;

        /// <summary>
        /// Parent that a matching card is moved under before its match animation, so it leaves its
        /// stack's hierarchy.
        /// </summary>
        [SerializeField] private Transform m_toolParent;
        /// <summary>
        /// Every sprite in these atlases goes into m_toolList, which the builder uses to fill the
        /// cards; season 1 skips one named atlas.
        /// </summary>
        [SerializeField] private List<SpriteAtlas> m_toolsAtlas;
        /// <summary>
        /// Outside season 2 only the first atlas of this list and of m_colorAtlas is read, so each
        /// list needs at least one entry.
        /// </summary>
        [SerializeField] private List<SpriteAtlas> m_halvesAtlas;
        [SerializeField] private List<SpriteAtlas> m_colorAtlas;
        [SerializeField] private GameObject m_cardPrefab;
        /// <summary>
        /// Holds the three card stacks addressed by index 0 (player centre), 1 (shared row) and 2
        /// (bot centre).
        /// </summary>
        [SerializeField] private AdvansedCardController m_cardController;
        [SerializeField] private GameObject m_magickPrefab;
        [SerializeField] private Sprite m_wildCardSprite;
        /// <summary>
        /// Instantiated once, by the first InitializeBotController call; later starts reuse the
        /// same BotController through RestartBot.
        /// </summary>
        [SerializeField] private GameObject m_botControllerObject;

        private List<Sprite> m_toolList;
        private List<Sprite> m_toolHalvesList;
        private List<Sprite> m_toolColorList;
        private List<HO_Element> m_wildCardList;
        private bool m_wildCardEnabled = true;
        private bool m_matchFake = true;


        /// <summary>
        /// Replaced with a new builder on every StartLevel, so a restart builds the cards from
        /// scratch.
        /// </summary>
        private CardspotVSBotBuilder m_builder;


        private BotController m_botController;
        /// <summary>
        /// Both scores are reset only when a bot is present, raised by one per match in
        /// CalculateScore and compared with m_aimScoreForBot in CheckComplete.
        /// </summary>
        private int m_playerScore;
        private int m_botScore;

        private bool m_levelComplete;
        private bool m_darkEnabled;

        /// <summary>
        /// Словарь теней картинок под картами, созданный для проверки, что актив - тень. 
        /// </summary>
        private Dictionary<int, GameObject> m_itemShineDictionary;

        /// <summary>
        /// True only when stack 0 has a top card and that card is marked fake.
        /// </summary>
        public bool FakeCardOnTop => m_cardController.GetTop(0) != null && m_cardController.GetTop(0).IsFakeCard;

        /// <summary>
        /// Объект эффекта для анимации при матчах карточек.
        /// </summary>
        private GameObject m_magickParticleInstant;

        /// <summary>
        /// Кол-во очков для одержания победы сразу над ботом.
        /// </summary>
        private int m_aimScoreForBot;

        /// <summary>
        /// Set when a match animation starts and cleared in MatchAnimationComplete;
        /// CompleteFreezeTime reads it so that ending a freeze does not resume the bot
        /// mid-animation.
        /// </summary>
        private bool m_isMatchAnimation;


        internal override void Initialize(LevelModel levelModel, List<NonConsumableLevelBoostType> boost, List<LevelController.AreaRect> areas)
        {
            // The base setup runs first because the code below reads m_currentLevelModel.
            base.Initialize(levelModel, boost, areas);

            // Scale is set before StartLevel builds the cards under the controller.
            SetCardSize();

            m_hasBot = m_currentLevelModel.BotSpeed > 0;
            m_toolList = new List<Sprite>();
            foreach (SpriteAtlas atlas in m_toolsAtlas)
            {
                if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason == 1 && atlas.name == "ToolsCommon_4") continue;
                // GetSprites fills an array sized in advance, so the array length must be the
                // atlas's spriteCount.
                Sprite[] sprites = new Sprite[atlas.spriteCount];
                atlas.GetSprites(sprites);
                m_toolList.AddRange(sprites);
            }

            m_toolHalvesList = new List<Sprite>();
            m_toolColorList = new List<Sprite>();
            // Season 2 merges every halves and colour atlas; any other season reads only the first
            // of each.
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason == 2)
            {
                foreach (SpriteAtlas atlas in m_halvesAtlas)
                {
                    Sprite[] sprites = new Sprite[atlas.spriteCount];
                    atlas.GetSprites(sprites);
                    m_toolHalvesList.AddRange(sprites);
                }
                foreach (SpriteAtlas atlas in m_colorAtlas)
                {
                    Sprite[] sprites = new Sprite[atlas.spriteCount];
                    atlas.GetSprites(sprites);
                    m_toolColorList.AddRange(sprites);
                }
            }
            else
            {
                Sprite[] sprites = new Sprite[m_halvesAtlas[0].spriteCount];
                m_halvesAtlas[0].GetSprites(sprites);
                m_toolHalvesList.AddRange(sprites);

                sprites = new Sprite[m_colorAtlas[0].spriteCount];
                m_colorAtlas[0].GetSprites(sprites);
                m_toolColorList.AddRange(sprites);
            }
            // Sorting by sprite name gives both lists the same order no matter how the atlases
            // packed their sprites.
            m_toolHalvesList.Sort(Singleton<ApplicationContainer>.Instance.Utility.SpriteByNameComparer);
            m_toolColorList.Sort(Singleton<ApplicationContainer>.Instance.Utility.SpriteByNameComparer);

            // One of the three play tracks is picked at random for the level.
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySelectedRandomLevelMusic(new List<string>() { MusicTrackList.ho_play_1.ToString(), MusicTrackList.ho_play_2.ToString(), MusicTrackList.ho_play_3.ToString() });
            m_currentState = GameState.InProgress;

            // StartLevel builds the cards before the particle exists; the particle is only needed
            // once a match happens.
            StartLevel();

            // A single particle instance is reused for every match, hidden again by each
            // after-match action.
            m_magickParticleInstant = Instantiate(m_magickPrefab, transform);
            m_magickParticleInstant.gameObject.SetActive(false);

        }

        protected override void InitEvents()
        {
            base.InitEvents();
            // Each subscription here is removed in UninitEvents, which UnloadData calls.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemDeactivateEvent += OnItemDeactivate;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCardLevelCompleteEvent += OnComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnConstraintCloseEvent += CheckComplete;
        }


        protected override void UninitEvents()
        {
            // If the container instance is gone, for example during teardown, unsubscribing is
            // skipped entirely, including the base call.
            if (!Singleton<ApplicationContainer>.Instance)
            {
                return;
            }

            base.UninitEvents();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemDeactivateEvent -= OnItemDeactivate;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCardLevelCompleteEvent -= OnComplete;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnConstraintCloseEvent -= CheckComplete;
        }

        /// <summary>
        /// Also runs as the loading-screen callback on restart, so it resets all per-round state
        /// itself.
        /// </summary>
        protected override void StartLevel()
        {
            base.StartLevel();
            m_levelComplete = false;
            // Unlocks losing, which each match locks until CheckComplete runs.
            m_loseLevelLocked = false;
            m_hitCount = 0;
            m_builder = new CardspotVSBotBuilder();
            m_wildCardList = new List<HO_Element>();
            BuildSimpleItems();

            // A prevKey of -1 turns off the repeat-key check, so only conflicting pairs trigger a
            // rotation of stack 0.
            ShuffleCards(false, -1, recursionDepth: 5);

            BuildLevelComplete();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangePairInIngamePanel(m_hitCount);

            InitTimers();
            m_comboScoreFactor = 1;
            // Bot rounds start with the bot stopped and zero scores. The target is the level's
            // PairCount, shown in the bot UI.
            if (m_hasBot)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnSetBotAvatar(m_currentLevelModel.BotFighter);

                // The wildcard is turned off whenever a bot plays.
                m_wildCardEnabled = false;
                Singleton<ApplicationContainer>.Instance.EventHolder.OnBotStop();
                m_playerScore = 0;
                m_botScore = 0;

                m_aimScoreForBot = m_currentLevelModel.PairCount;

                Singleton<ApplicationContainer>.Instance.EventHolder.SetBotUI(m_playerScore, m_botScore, m_aimScoreForBot);

            }
        }


        /// <summary>
        /// Сборка обычных итемов
        /// </summary>
        private void BuildSimpleItems()
        {
            // The builder places cards from m_toolList into the controller's stacks using the card
            // prefab.
            m_builder.BuildSimpleItems(m_currentLevelModel, m_toolList, m_levelItemObj, m_toolParent, m_cardController, m_cardPrefab);
        }

        public override void OnRestart()
        {
            // Old items are destroyed and the level start is announced before the loading screen
            // calls StartLevel again.
            base.OnRestart();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItem();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelStart(m_currentLevelModel);
            m_currentState = GameState.InProgress;
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowLoadingScreen(StartLevel);
        }

        protected override void OnLevelLoadingComplete()
        {
            if (m_hasBot)
            {
                // StartBot runs only when the preview window's callback fires, so the bot, timer
                // and flips wait for the preview to close.
                Singleton<ApplicationContainer>.Instance.EventHolder.ShowBotBattlePreviewWindow(m_currentLevelModel.BotFighter, delegate () { StartBot(); });
            }
            // Only the top cards of stacks 0 and 1 are made available to the player; stack 2
            // belongs to the bot.
            foreach (LevelItem item in m_cardController.GetTop(0).CardItems)
            {
                item.IsAvailableForPlayer = true;
            }

            foreach (LevelItem item in m_cardController.GetTop(1).CardItems)
            {
                item.IsAvailableForPlayer = true;
            }

            base.OnLevelLoadingComplete();
        }

        /// <summary>
        /// Bot and player activations take separate paths. Each looks for an active item on stack
        /// 1's top card whose KeyPair equals an active item's on its own centre stack.
        /// </summary>
        protected override void OnItemActive(LevelItem item)
        {
            base.OnItemActive(item);
            if (item.IsActiveByBot)
            {
                // The bot pairs stack 1 with stack 2, and both items must have been activated by
                // the bot.
                HO_Element active_card = (HO_Element)m_cardController.GetTop(1).CardItems.Find(x => x != null && x.IsActive && x.IsActiveByBot);
                HO_Element center_card = (HO_Element)m_cardController.GetTop(2).CardItems.Find(x => x != null && x.IsActive && x.IsActiveByBot);
                if (active_card != null && center_card != null && active_card.KeyPair == center_card.KeyPair)
                {
                    // Losing is locked and the animation flag set until the after-match chain and
                    // MatchAnimationComplete clear them.
                    m_loseLevelLocked = true;
                    m_isMatchAnimation = true;
                    // The after-match chain is built now so it keeps the side that made the match.
                    global::System.Action afterMatch = AfterMatchRecalculate(item.IsActiveByBot);

                    // Reparenting keeps the flying card from moving with stack 1 while the stacks
                    // shift.
                    active_card.transform.parent = m_toolParent;
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnAllItemsDeactivate();
                    active_card.MatchCardItem(center_card.transform.position, active_card.transform.localScale, center_card.transform.rotation.eulerAngles, () =>
                    {
                        // Once the card lands, stack 2's top moves onto stack 1 and stack 2 is
                        // rotated so its new top does not repeat the key just matched.
                        m_cardController.ShiftTopTop(2, 1, MatchAnimationComplete);
                        ShuffleCards(isBot: true, prevKey: center_card.KeyPair, recursionDepth: 5);
                        m_magickParticleInstant.gameObject.SetActive(true);
                        Vector3 WingApplePosition = new Vector3(Singleton<ApplicationContainer>.Instance.UIController.MatchCounterPosition.x, Singleton<ApplicationContainer>.Instance.UIController.MatchCounterPosition.y, 100f);

                        StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ExponentMove(m_magickParticleInstant.transform, center_card.transform.position, WingApplePosition, 1f, doOnComplete: afterMatch));
                    });


                    // Both items are deactivated at once, while the animation is still running.
                    active_card.DeactivateItem();
                    center_card.DeactivateItem();

                    // Blocks clicks on stack 1's top card while the bot's match is animating.
                    foreach (LevelItem item2 in m_cardController.GetTop(1).CardItems)
                    {
                        item2.IsAvailableForClick = false;
                    }

                    // The match event is identified by the centre card transform's hash code.
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnItemMatch(center_card.transform.GetHashCode());
                    // The bot waits until MatchAnimationComplete resumes it, unless the FreezeTime
                    // boost is running.
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnBotWait();
                    Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/pair_find_1");
                    return;

                }
            }
            else //player clicked
            {
                // After time is over, or for items that are not HO_Element, no matching is tried
                // and the click is only counted.
                if (!m_isTimeOver && item is HO_Element)
                {
                    // An armed wildcard takes the player's click and matches without a partner
                    // item.
                    if (m_wildcardIsActive && !item.IsActiveByBot)
                    {
                        OnActiveWildcard();
                    }
                    else
                    {
                        // The player pairs a stack 1 item that the bot did not activate with any
                        // active item on stack 0's top card.
                        HO_Element active_card = (HO_Element)m_cardController.GetTop(1).CardItems.Find(x => x != null && x.IsActive && !x.IsActiveByBot);
                        HO_Element center_card = (HO_Element)m_cardController.GetTop(0).CardItems.Find(x => x != null && x.IsActive);
                        if (active_card != null && center_card != null && active_card.KeyPair == center_card.KeyPair)
                        {
                            m_loseLevelLocked = true;
                            m_isMatchAnimation = true;
                            global::System.Action afterMatch = AfterMatchRecalculate(item.IsActiveByBot);
                            active_card.transform.parent = m_toolParent;
                            active_card.MatchCardItem(center_card.transform.position, active_card.transform.localScale, center_card.transform.rotation.eulerAngles, () =>
                            {
                                Singleton<ApplicationContainer>.Instance.EventHolder.OnAllItemsDeactivate();
                                // Unlike the bot path, items are deactivated inside the landing
                                // callback; then stack 0's top moves onto stack 1 and stack 0 is
                                // rotated against the matched key.
                                m_cardController.ShiftTopTop(0, 1, MatchAnimationComplete);
                                ShuffleCards(isBot: false, prevKey: center_card.KeyPair, recursionDepth: 5);
                                // Redraws the hint line for the new top cards if the line-hint
                                // boost is running.
                                RecallHintLine();
                                m_magickParticleInstant.gameObject.SetActive(true);
                                Vector3 WingApplePosition = new Vector3(Singleton<ApplicationContainer>.Instance.UIController.MatchCounterPosition.x, Singleton<ApplicationContainer>.Instance.UIController.MatchCounterPosition.y, 100f);

                                StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ExponentMove(m_magickParticleInstant.transform, center_card.transform.position, WingApplePosition, 1f, doOnComplete: afterMatch));

                            });
                            active_card.DeactivateItem();
                            center_card.DeactivateItem();

                            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemMatch(center_card.transform.GetHashCode());
                            Singleton<ApplicationContainer>.Instance.EventHolder.OnBotWait();
                            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/pair_find_1");
                            return;
                        }
                    }
                }

                // Reached only when no player match was made; the match paths return above.
                CountClick(item);
            }
        }

        /// <summary>
        /// Takes the first item the player activated on stack 0's top card, or else on stack 1's,
        /// and scores it alone. If neither exists, nothing happens and the wildcard stays armed.
        /// </summary>
        protected override void OnActiveWildcard()
        {

            LevelItem fake = m_cardController.GetTop(0).CardItems.Find(x => x != null && x.IsActive && !x.IsActiveByBot);
            if (!fake)
            {
                fake = m_cardController.GetTop(1).CardItems.Find(x => x != null && x.IsActive && !x.IsActiveByBot);
            }
            if (fake)
            {
                m_loseLevelLocked = true;
                m_isMatchAnimation = true;
                // The item was found with a filter that excludes bot activation, so the score
                // always goes to the player, as the hit count does.
                global::System.Action afterMatch = () => HitcountIncreace(false);

                afterMatch += () => CalculateScore(isBot: fake.IsActiveByBot);
                afterMatch += CheckComplete;
                afterMatch += () => m_magickParticleInstant.gameObject.SetActive(false);

                // The wildcard is used up before its animation plays, so a second click cannot
                // trigger it twice.
                m_wildcardIsActive = false;
                Singleton<ApplicationContainer>.Instance.EventHolder.PlayWildcardMatchAnimation(fake.transform.position, delegate
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnAllItemsDeactivate();
                    // Stack 0's top moves onto stack 1 whichever of the two stacks the item came
                    // from.
                    m_cardController.ShiftTopTop(0, 1, MatchAnimationComplete);
                    RecallHintLine();
                    m_magickParticleInstant.gameObject.SetActive(true);
                    Vector3 WingApplePosition = new Vector3(Singleton<ApplicationContainer>.Instance.UIController.MatchCounterPosition.x, Singleton<ApplicationContainer>.Instance.UIController.MatchCounterPosition.y, 100f);
                    StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ExponentMove(m_magickParticleInstant.transform, fake.transform.position, WingApplePosition, 1f, doOnComplete: afterMatch));

                });
                ((HO_Element)fake).DeactivateItem();
                Singleton<ApplicationContainer>.Instance.EventHolder.OnBotWait();
                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/pair_find_1");
                // The base wildcard handling runs after the animation is queued.
                OnWildcardMatch();
                return;
            }
        }

        /// <summary>
        /// Callback from ShiftTopTop once the new top card is in place: it clears the animation
        /// flag, resumes the bot unless a freeze is active and reopens the new tops of stacks 0 and
        /// 1 to the player.
        /// </summary>
        private void MatchAnimationComplete()
        {
            m_isMatchAnimation = false;
            if (!m_isBoostInProgress[ConsumableLevelBoostType.FreezeTime])
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnBotResume();
            }
            foreach (LevelItem item in m_cardController.GetTop(0).CardItems)
            {
                item.IsAvailableForPlayer = true;
            }

            foreach (LevelItem item in m_cardController.GetTop(1).CardItems)
            {
                item.IsAvailableForPlayer = true;
            }
        }

        /// <summary>
        /// Runs only while the line-hint boost is active.
        /// </summary>
        private void RecallHintLine()
        {
            if (m_isBoostInProgress[ConsumableLevelBoostType.LineHint])
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.ShowNextHintLine(true);
            }
        }

        /// <summary>
        /// При деактивации итема, анимированно отключаем его тень.
        /// </summary>
        /// <param name="item"> Итем для удаления. </param>
        private void OnItemDeactivate(LevelItem item)
        {
            // On fog levels, a deactivated item with a shadow entry is pushed 150 units forward on
            // z, its shadow object destroyed and its entry removed. After time is over, shadows
            // are left in place.
            if (item is HO_Element && m_currentLevelModel.IsFog)
            {

                if (!m_isTimeOver && m_itemShineDictionary.ContainsKey(item.GetInstanceID()))
                {
                    item.transform.localPosition += Vector3.forward * 150;
                    Destroy(m_itemShineDictionary[item.GetInstanceID()]);
                    m_itemShineDictionary.Remove(item.GetInstanceID());
                }
            }
        }


        /// <summary>
        /// True only if every element is active and was activated by the given side; an empty array
        /// gives true.
        /// </summary>
        private bool AllIsActive(HO_Element[] pair, bool activeByBot)
        {
            foreach (HO_Element item in pair)
            {
                if (!item.IsActive || item.IsActiveByBot != activeByBot)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The bot may take a pair only if every element is enabled in the scene, not yet active,
        /// open to the bot and not already matched.
        /// </summary>
        private bool AllIsAvailableForBot(HO_Element[] pair)
        {
            foreach (HO_Element item in pair)
            {
                if (!item.isActiveAndEnabled || item.IsActive || !item.IsAvailableForBot || item.IsMatchItem)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Only rotates when the acting side's centre stack holds more than one card. For each item
        /// on stack 1's top card, it counts matching items on the tops of stack 0 and stack 2;
        /// card0 and card2 keep the last stack 1 item that matched each.
        /// </summary>
        private void ShuffleCards(bool isBot, int prevKey, int recursionDepth = 5)
        {
            if ((isBot && m_cardController.GetCount(2) > 1) || (!isBot && m_cardController.GetCount(0) > 1))
            {
                HO_Element card0 = null;
                HO_Element card2 = null;
                int card0cnt = 0, card2cnt = 0;
                foreach (HO_Element item in m_cardController.GetTop(1).CardItems)
                {
                    foreach (HO_Element item2 in m_cardController.GetTop(0).CardItems)
                    {
                        if (item2.KeyPair == item.KeyPair)
                        {
                            card0 = item;
                            card0cnt++;
                        }
                    }
                    foreach (HO_Element item2 in m_cardController.GetTop(2).CardItems)
                    {
                        if (item2.KeyPair == item.KeyPair)
                        {
                            card2 = item;
                            card2cnt++;
                        }
                    }
                }
                // The side's centre top is rotated to the bottom when both centres pair the same
                // stack 1 item, when the new pair repeats prevKey, or when a centre pairs more
                // than one item. For example, keys 3 and 7 on stack 1 and on stack 0 give card0cnt
                // 2, which forces a rotation.
                if (card0.KeyPair == card2.KeyPair || (isBot && prevKey != -1 && card2.KeyPair == prevKey) || (!isBot && prevKey != -1 && card0.KeyPair == prevKey) || card0cnt > 1 || card2cnt > 1)
                {
                    if (isBot)
                    {
                        Card help_2 = m_cardController.PopTop(2);
                        // The card keeps its face-up state at the bottom, and the stack is laid
                        // out again after the move.
                        m_cardController.AddCardsBottom(new List<Card>() { help_2 }, 2, help_2.IsFaceUp);
                        m_cardController.RecalculateStackPosition(2);
                        // The next check uses the key just rotated away. Starting at depth 5, at
                        // most six rotations occur before the method stops.
                        if (recursionDepth > 0)
                        {
                            ShuffleCards(true, card2.KeyPair, recursionDepth - 1);
                        }
                        return;
                    }
                    else
                    {
                        Card help_0 = m_cardController.PopTop(0);
                        m_cardController.AddCardsBottom(new List<Card>() { help_0 }, 0, help_0.IsFaceUp);
                        m_cardController.RecalculateStackPosition(0);
                        if (recursionDepth > 0)
                        {
                            ShuffleCards(false, card0.KeyPair, recursionDepth - 1);
                        }
                        return;
                    }

                }
            }

        }

        /// <summary>
        /// The player may use a pair only if every element is enabled in the scene, not activated
        /// by the bot and open to the player.
        /// </summary>
        private bool AllIsAvailableForPlayer(HO_Element[] pair)
        {
            foreach (HO_Element item in pair)
            {
                if (!item.isActiveAndEnabled || item.IsActiveByBot || !item.IsAvailableForPlayer)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Order matters: pair[1] must be on stack 0's top card and pair[0] on stack 1's.
        /// </summary>
        private bool PairOnTop(HO_Element[] pair)
        {
            if (m_cardController.GetTop(0) != null && m_cardController.GetTop(0).CardItems.Contains(pair[1]) &&
                m_cardController.GetTop(1) != null && m_cardController.GetTop(1).CardItems.Contains(pair[0]))
                return true;
            return false;
        }

        /// <summary>
        /// True if at least one element is active and was activated by the given side.
        /// </summary>
        private bool OneOfIsActive(HO_Element[] pair, bool activeByBot)
        {
            foreach (HO_Element item in pair)
            {
                if (item.IsActive && item.IsActiveByBot == activeByBot)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// When a bot is present, it waits during the freeze before the base starts the boost.
        /// </summary>
        protected override bool FreezeTime()
        {
            if (m_hasBot)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnBotWait();
            }
            return base.FreezeTime();
        }

        protected override void CompleteFreezeTime()
        {
            base.CompleteFreezeTime();

            // During a match animation, MatchAnimationComplete resumes the bot instead, so it is
            // not resumed twice.
            if (!m_isMatchAnimation)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnBotResume();
            }
        }

        /// <summary>
        /// Runs in order: hit count, score, completion check, then hiding the particle. Because the
        /// score is updated before the check, the match that reaches the target ends the level.
        /// </summary>
        private global::System.Action AfterMatchRecalculate(bool isBot)
        {
            global::System.Action afterMatch = () => HitcountIncreace(isBot);
            afterMatch += () => CalculateScore(isBot);
            afterMatch += CheckComplete;
            afterMatch += () => m_magickParticleInstant.gameObject.SetActive(false);
            return afterMatch;
        }
        /// <summary>
        /// Returns the first pair found, stack 0 item then stack 1 item, or an empty list when no
        /// keys match.
        /// </summary>
        protected override List<Transform> OnHint()
        {
            List<Transform> res = new List<Transform>();

            foreach (HO_Element item in m_cardController.GetTop(0).CardItems)
            {
                foreach (HO_Element item2 in m_cardController.GetTop(1).CardItems)
                {

                    if (item.KeyPair == item2.KeyPair)
                    {
                        res.Add(item.transform);
                        res.Add(item2.transform);
                        return res;
                    }

                }
            }

            return res;
        }

        /// <summary>
        /// Difficulty and level coefficients apply only when the profile mode is 0; otherwise all
        /// stay 1 and the raw level values are used. Example: speed 2, difficulty 0.5 and
        /// coefficient 1 give speed 1; wait 4, difficulty 0.5 and wait coefficient 0.75 give 4 + 2
        /// + 1 = 7.
        /// </summary>
        private void StartBot()
        {
            float botDifficulty = 1f;
            float botSpeedCoef = 1f;
            float botWaitCoef = 1f;
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode == 0)
            {
                botDifficulty = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.VSDifficulty;
                botSpeedCoef = m_currentLevelModel.BotSpeedCoef;
                botWaitCoef = m_currentLevelModel.BotWaitCoef;
            }

            InitializeBotController(
                botSpeed: m_currentLevelModel.BotSpeed * botDifficulty * botSpeedCoef,
                botWaitTime: m_currentLevelModel.BotWaitTime + m_currentLevelModel.BotWaitTime * (1f - botDifficulty) + m_currentLevelModel.BotWaitTime * (1f - botWaitCoef)
                );
            // The timer resumes and both centre stacks flip face up only after the bot is
            // configured.
            m_timer.Resume();

            m_cardController.FlipCard(0);
            m_cardController.FlipCard(2);

            // Shows the hint circle on the first entry into this level type.
            ShowHintHelp(m_currentLevelModel.Type);
        }

        /// <summary>
        /// The first call creates the controller from the prefab; later calls restart it with the
        /// new speed and wait values.
        /// </summary>
        private void InitializeBotController(float botSpeed, float botWaitTime)
        {
            if (!m_botController)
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
        /// Gives the bot its next move as [stack 1 item, stack 2 item], the reverse of OnHint's
        /// order, or an empty list when stack 2 is empty or has no match.
        /// </summary>
        public List<HO_Element> OnHintForBot()
        {
            List<HO_Element> res = new List<HO_Element>();

            if (m_cardController.GetCardList(2).Count > 0)
            {
                foreach (HO_Element item in m_cardController.GetTop(2).CardItems)
                {
                    foreach (HO_Element item2 in m_cardController.GetTop(1).CardItems)
                    {

                        if (item.KeyPair == item2.KeyPair)
                        {
                            res.Add(item2);
                            res.Add(item);
                            return res;
                        }
                    }
                }
            }

            return res;
        }


        /// <summary>
        /// The counter drives the line-hint boost. At -1, a debited call starts the boost, sets the
        /// counter to 3 and highlights. Each later debited call lowers it: 2 and 1 highlight, and
        /// reaching 0 ends the boost and resets it to -1. Calls without a debit leave it unchanged.
        /// </summary>
        protected override bool ShowHintLine(bool debitTry)
        {
            if (debitTry)
            {
                m_lineHintQuenue--;
            }

            if (m_lineHintQuenue <= -1)
            {
                m_isBoostInProgress[ConsumableLevelBoostType.LineHint] = true;
                Singleton<ApplicationContainer>.Instance.EventHolder.RunBoostAnimation(ConsumableLevelBoostType.LineHint);
                m_lineHintQuenue = 3;
                HighliteByHintLine(OnHint());
                return true;

            }
            else if (m_lineHintQuenue > 0)
            {
                HighliteByHintLine(OnHint());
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

        /// <summary>
        /// Показать подсказку для первого уровня цикла подсказок
        /// </summary>
        private void ShowHintHelp(string type)
        {
            string part1 = string.Empty;
            string part2 = string.Empty;
            string key = $"{type}{part1}{part2}";
            if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_LEVEL_ENTER + key))
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_LEVEL_ENTER + key, 1);
                ShowHintCircleWithoutAnim();
            }
        }

        /// <summary>
        /// After the base scoring, the acting side's counter rises by one and the new value is sent
        /// to the UI.
        /// </summary>
        protected override void CalculateScore(bool isBot)
        {
            base.CalculateScore(isBot);
            if (isBot)
            {
                int num = m_botScore + 1;
                m_botScore = num;
                Singleton<ApplicationContainer>.Instance.EventHolder.OnChangeBotScore(num);
            }
            else
            {
                int num = m_playerScore + 1;
                m_playerScore = num;
                Singleton<ApplicationContainer>.Instance.EventHolder.OnChangePlayerScore(num);
            }
        }

        protected override void CheckComplete()
        {
            // Only an in-progress level is checked. The player is tested first, so a player
            // reaching the target wins even if the bot has too.
            if (m_currentState == GameState.InProgress)
            {
                if (m_playerScore >= m_aimScoreForBot)
                {
                    OnComplete();
                }
                else if (m_botScore >= m_aimScoreForBot)
                {
                    // A bot win pauses the timer and loses by pairs; a timeout loses without it
                    // and sets m_isTimeOver, which blocks further player matching.
                    m_timer.Pause();
                    m_currentState = GameState.Lose;
                    LoseLevel(true);
                }
                else if (m_timer.CurrentTime <= 0)
                {
                    m_currentState = GameState.Lose;
                    LoseLevel(false);
                    m_isTimeOver = true;
                }
                // The lose lock set at match start is always released here.
                m_loseLevelLocked = false;
            }
        }

        /// <summary>
        /// Stops the bot and records whether a bot played before the base completion runs.
        /// </summary>
        public override void OnComplete()
        {
            Singleton<ApplicationContainer>.Instance.SetDefaultCursor();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnBotStop();
            m_levelData.IsBot = m_hasBot;
            base.OnComplete();
        }

        /// <summary>
        /// Puts the bot into waiting rather than stopping it, and records whether a bot played
        /// before the base lose handling.
        /// </summary>
        protected override void LoseLevel(bool byPairs)
        {
            Singleton<ApplicationContainer>.Instance.SetDefaultCursor();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnBotWait();
            m_levelData.IsBot = m_hasBot;
            base.LoseLevel(byPairs);
        }

        /// <summary>
        /// Resuming only restarts the timer; the bot is left as it was.
        /// </summary>
        protected override void OnResum()
        {
            m_timer.Resume();
        }

        /// <summary>
        /// Only player matches raise the hit count. A bot match only advances the hint line while
        /// the line-hint boost runs.
        /// </summary>
        private void HitcountIncreace(bool isbot)
        {
            if (isbot)
            {
                if (m_isBoostInProgress[ConsumableLevelBoostType.LineHint])
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.ShowNextHintLine(false);
                }
            }
            else
            {
                m_hitCount++;
            }
        }

        protected override void ProlongBot()
        {
            base.ProlongBot();

            // Cards to turn back are (stack 1 count − 1) / 2, capped at 5; for example, 6 cards
            // give 2 and 12 cards give 5. The target is raised by the same amount and shown in the
            // bot UI.
            int cardTurnsCount = Mathf.Min((m_cardController.GetCount(1) - 1) / 2, 5);

            m_aimScoreForBot += cardTurnsCount;

            StartCoroutine(TurnbackCards(cardTurnsCount));

            Singleton<ApplicationContainer>.Instance.EventHolder.SetBotUI(m_playerScore, m_botScore, m_aimScoreForBot);
        }


        /// <summary>
        /// Each pass moves stack 1's bottom card to the bottom of stack 0 and then another to the
        /// bottom of stack 2, 0.3 seconds apart, so 2 × count cards move. After one flip duration,
        /// all three stacks are laid out again and stacks 0 and 1 are made clickable.
        /// </summary>
        private IEnumerator TurnbackCards(int count)
        {
            for (int i = 0; i < count; i++)
            {
                m_cardController.GetBottom(1).SetUpItemsPosition(false);
                m_cardController.ShiftBottomBottom(1, 0);

                yield return new WaitForSeconds(0.3f);
                m_cardController.GetBottom(1).SetUpItemsPosition(false);
                m_cardController.ShiftBottomBottom(1, 2);

                yield return new WaitForSeconds(0.3f);

            }

            yield return new WaitForSeconds(Singleton<ApplicationContainer>.Instance.GlobalConst.CARD_FLIP_DURATION);

            m_cardController.RecalculateStackPosition(0);
            m_cardController.RecalculateStackPosition(1);
            m_cardController.RecalculateStackPosition(2);

            foreach (Card card in m_cardController.GetCardList(0))
            {
                foreach (LevelItem item in card.CardItems)
                {
                    item.IsAvailableForClick = true;
                }
            }

            foreach (Card card in m_cardController.GetCardList(1))
            {
                foreach (LevelItem item in card.CardItems)
                {
                    item.IsAvailableForClick = true;
                }
            }
        }





        /// <summary>
        /// Установка размера карточек, для монитора с аспектом меньше либо равным iPad/SD и больше HD 
        /// </summary>
        private void SetCardSize()
        {
            // Both checks run. When the aspect is at or below both thresholds, the second one
            // wins, leaving the iPad scale and a zero local position.
            if (m_currentAspectRatio <= Singleton<ApplicationContainer>.Instance.GlobalConst.HD_ASPECT_RATIO)
            {
                m_cardController.transform.localScale = HD_SCREEN_CARD_SIZE;
            }

            if (m_currentAspectRatio <= Singleton<ApplicationContainer>.Instance.GlobalConst.IPAD_ASPECT_RATIO)
            {
                m_cardController.transform.localScale = IPAD_SCREEN_CARD_SIZE;
                m_cardController.transform.localPosition = Vector3.zero;
            }
        }
        /// <summary>
        /// Destroys the items, resets the cursor and unsubscribes before the base unload.
        /// </summary>
        public override void UnloadData()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItem();
            Singleton<ApplicationContainer>.Instance.SetDefaultCursor();
            UninitEvents();
            base.UnloadData();
        }

    }
}
