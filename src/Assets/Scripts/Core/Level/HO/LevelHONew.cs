/*
 * Runs one hidden-object matching level. Items are grouped as pairs or triples of HO_Element that
 * share a KeyPair. Initialize turns sprite atlases into per-mode sprite lists and then calls
 * StartLevel. StartLevel has an HOBuilderNew lay out the groups and splits them between four
 * lists: current objectives, a queue of waiting groups (m_instants), stashed groups (m_storage)
 * and loose fake items. When an item is activated, OnItemActive looks for a fully active group,
 * flies it to a target chosen by GetItemFlyParams, and lets AfterMatchRecalculate rewrite the
 * lists and return the callback that updates panels, hit count, score and completion. Fog, a bot
 * opponent, a wildcard, randomly moving items and tutorials all read and change these same lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;
using Random = UnityEngine.Random;

using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.Core.Level.Builders;
using Assets.Scripts.Core.Level.TutorialCore;
using HOBuilder = Assets.Scripts.Core.Level.Builders.HOBuilderNew;

namespace Assets.Scripts.Core.Level.HO
{
    /// <summary>
    /// Level controller built on LevelHOBase. It overrides the base hooks for setup, item
    /// activation, hints, scoring, completion and bot prolongation, and adds its own mode logic for
    /// silhouettes, words, bigsmall, halves and colour levels.
    /// </summary>
    class LevelHONew : LevelHOBase
    {
        /// <summary>
        /// Fog mask root. It is shown by EnableDark and by the bot tutorial step, and hidden by
        /// DisableDark.
        /// </summary>
        [SerializeField]
        private GameObject m_mask;
        [SerializeField]
        private Transform m_toolParent;
        /// <summary>
        /// Atlases for plain items. Initialize picks one of them using the level's first group
        /// value, and the silhouette lookup searches all of them in list order.
        /// </summary>
        [SerializeField]
        private List<SpriteAtlas> m_toolsAtlas;
        /// <summary>
        /// In season 2 every halves atlas is merged into m_toolHalvesList. In any other season only
        /// the first atlas is read, so the list must not be empty.
        /// </summary>
        [SerializeField]
        private List<SpriteAtlas> m_halvesAtlas;
        /// <summary>
        /// Colour atlases. They are merged by season in the same way as the halves atlases.
        /// </summary>
        [SerializeField]
        private List<SpriteAtlas> m_colorAtlas;
        /// <summary>
        /// Sprite set handed to the builder for word levels. The panel text is taken from each
        /// sprite name up to its first space.
        /// </summary>
        [SerializeField]
        private List<Sprite> m_spriteWords;
        /// <summary>
        /// Names that are looked up across m_toolsAtlas to build m_toolSiluetList. A name that no
        /// atlas contains is skipped.
        /// </summary>
        [SerializeField]
        private List<string> m_silhouetteSpriteNames;
        /// <summary>
        /// Pool used by GetCristalSprite. It must not be empty whenever the builder asks for a
        /// crystal.
        /// </summary>
        [SerializeField]
        private List<Sprite> m_spriteCristal;
        [SerializeField]
        private Sprite m_dinamitSprite;

        [SerializeField]
        private Sprite m_wildCardSprite;

        [SerializeField]
        private GameObject m_commonPrefab;

        [SerializeField]
        private GameObject m_leavesPrefab;

        [SerializeField]
        private GameObject m_botControllerObject;

        /// <summary>
        /// Full-screen fog layer. Its colour fades between zero and m_darkDensity alpha.
        /// </summary>
        [SerializeField]
        private SpriteRenderer m_darkLayer;

        /// <summary>
        /// Fog overlay faded together with m_darkLayer. Its fade-out callback is the one that hides
        /// their shared parent.
        /// </summary>
        [SerializeField]
        private SpriteRenderer m_darkCircle;

        /// <summary>
        /// Light object that CursorFollow moves toward the pointer and ScaleDarkLight resizes. The
        /// bot tutorial places it over the bot pointer.
        /// </summary>
        [SerializeField]
        private Transform m_darkLighter;

        /// <summary>
        /// Interpolation factor used by CursorFollow on every frame. Vector3.Lerp clamps it to
        /// 0..1, so a value of 1 snaps the light onto the cursor each frame.
        /// </summary>
        [SerializeField]
        private float m_darkLighterFollowSpeed = 1f;

        /// <summary>
        /// Instantiated under each item that is activated on a fog level without completing a
        /// match. The instance is stored in m_itemShineDictionary so OnItemDeactivate can destroy
        /// it.
        /// </summary>
        [SerializeField]
        private GameObject m_shinePrefab;

        /// <summary>
        /// Instantiated once, inactive, under this object when the level model enables the
        /// wildcard.
        /// </summary>
        [SerializeField]
        private GameObject m_magickPrefab;

        /// <summary>
        /// Starts at 1 but StartLevel sets it to 0 on every start and restart.
        /// </summary>
        protected int m_wildcardFactor = 1;

        /// <summary>
        /// Copied from the level model in StartLevel and forced to false on bot levels.
        /// </summary>
        private bool m_wildCardEnabled = true;

        /// <summary>
        /// Sprites of the selected tools atlas. They are used for plain levels.
        /// </summary>
        private Sprite[] m_toolArr;
        /// <summary>
        /// Halves sprites, sorted by name in Initialize.
        /// </summary>
        private List<Sprite> m_toolHalvesList;
        /// <summary>
        /// Colour sprites, sorted by name in Initialize. Both colour builder calls use this list.
        /// </summary>
        private List<Sprite> m_toolColorList;
        /// <summary>
        /// Silhouette sprites, kept in the order of m_silhouetteSpriteNames with missing names
        /// skipped.
        /// </summary>
        private List<Sprite> m_toolSiluetList;

        /// <summary>
        /// Waiting groups that are not yet on a panel. AfterMatchRecalculate pulls from the front
        /// to refill panel slots, and the wildcard may match from here directly. Plain, colour and
        /// halves builds clear it after setup.
        /// </summary>
        private List<HO_Element[]> m_instants;
        /// <summary>
        /// Groups the player or bot can match right now. On panel levels a slot can become null
        /// once the queue runs out, so every search here skips null entries.
        /// </summary>
        private List<HO_Element[]> m_currentObjectives;
        /// <summary>
        /// Loose single elements. The builder creates the first ones, and matched groups add their
        /// IsStaying elements. The wildcard and the random mover pick from this list.
        /// </summary>
        private List<HO_Element> m_fakeItems;
        /// <summary>
        /// Groups that are out of play: hidden at setup on bot levels or already matched.
        /// ProlongBot takes groups from the front and rebuilds them.
        /// </summary>
        private List<HO_Element[]> m_storage;

        private HOBuilder m_builder;

        /// <summary>
        /// Fog light level, from 0 to 5. CalculateScore raises it by one per score and
        /// ComboMissmatch resets it. It sets the light scale through ScaleDarkLight.
        /// </summary>
        protected int m_darkFactor;

        /// <summary>
        /// Always true, so OnActiveWildcard also searches the waiting queue after the current
        /// objectives.
        /// </summary>
        private readonly bool m_bypassConstraints = true;

        /// <summary>
        /// Lets the wildcard fall back to a loose fake item when no group qualifies.
        /// </summary>
        private bool m_matchFake = true;

        private BotController m_botController;
        /// <summary>
        /// Bot-level match counts. CalculateScore increments them, and CheckComplete compares them
        /// with m_aimScoreForBot.
        /// </summary>
        private int m_playerScore;
        private int m_botScore;
        /// <summary>
        /// Matches needed to win a bot level. It starts as (PairCount - 1) / 2, so 9 pairs give 4.
        /// ProlongBot raises it.
        /// </summary>
        private int m_aimScoreForBot;
        private bool m_isSiluetCalculationBlocked = false;
        private bool m_levelComplete;
        private float borderLeft;
        private float borderRight;

        #region Mask
        /// <summary>
        /// Alpha that both fog layers fade to.
        /// </summary>
        private readonly float m_darkDensity = 0.9375f;
        private bool m_darkEnabled = false;
        /// <summary>
        /// Shine instances keyed by item instance ID. The dictionary is created in EnableDark, so
        /// it exists only after fog has been enabled.
        /// </summary>
        private Dictionary<int, GameObject> m_itemShineDictionary;

        #endregion

        #region Wildcard
        /// <summary>
        /// When true, the random mover can also choose loose fake items, not only objective
        /// elements.
        /// </summary>
        private bool m_randomMoveTrash = true;
        #endregion

        /// <summary>
        /// Inactive particle instance created in Initialize when the wildcard is enabled.
        /// </summary>
        private GameObject m_wildParticleInstants;

        /// <summary>
        /// Для подсказки по переходу на следующий уровень
        /// </summary>
        private bool m_halvesAutohint;

        /// <summary>
        /// Список стоящих на панели силуэтов
        /// </summary>
        private List<Sprite> m_objectivesOnPanel;

        /// <summary>
        /// Смещение взятия пар силуэта для подсказки
        /// </summary>
        private int m_siluetShift;

        /// <summary>
        /// One-time setup. It runs base initialization, builds the sprite lists the builders need,
        /// starts the music, raises the bot avatar event, and ends by calling StartLevel. The
        /// sprite lists must exist before StartLevel runs.
        /// </summary>
        internal override void Initialize(LevelModel levelModel, List<NonConsumableLevelBoostType> boost, List<LevelController.AreaRect> areas)
        {
            base.Initialize(levelModel, boost, areas);

            // Any positive bot speed turns the level into a bot duel.
            m_hasBot = m_currentLevelModel.BotSpeed > 0;

            // Clamps the atlas index into range. With three atlases a group value of 7 gives index
            // 2, and a negative value gives 0.
            int a = Mathf.Clamp(levelModel.Groups[0], 0, m_toolsAtlas.Count - 1);
            m_toolArr = new Sprite[m_toolsAtlas[a].spriteCount];
            m_toolsAtlas[a].GetSprites(m_toolArr);

            m_toolHalvesList = new List<Sprite>();
            m_toolColorList = new List<Sprite>();
            // Season 2 merges every halves and colour atlas. Other seasons read only index 0 of
            // each list.
            if (ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentSeason == 2)
            {
                foreach (SpriteAtlas atlas in m_halvesAtlas)
                {
                    Sprite[] arr = new Sprite[atlas.spriteCount];
                    atlas.GetSprites(arr);
                    m_toolHalvesList.AddRange(arr);
                }

                foreach (SpriteAtlas atlas in m_colorAtlas)
                {
                    Sprite[] arr = new Sprite[atlas.spriteCount];
                    atlas.GetSprites(arr);
                    m_toolColorList.AddRange(arr);
                }
            }
            else
            {
                Sprite[] arr = new Sprite[m_halvesAtlas[0].spriteCount];
                m_halvesAtlas[0].GetSprites(arr);
                m_toolHalvesList.AddRange(arr);

                arr = new Sprite[m_colorAtlas[0].spriteCount];
                m_colorAtlas[0].GetSprites(arr);
                m_toolColorList.AddRange(arr);
            }
            // Sorting by name gives the builders a fixed order that does not depend on atlas
            // packing.
            m_toolHalvesList.Sort(ApplicationContainer.Instance.Utility.SpriteByNameComparer);
            m_toolColorList.Sort(ApplicationContainer.Instance.Utility.SpriteByNameComparer);

            // формируем список спрайтов силуэтов
            m_toolSiluetList = new List<Sprite>();
            // Each name takes the first atlas that contains it. The inner loop reassigns
            // foundedSprite for every atlas it tries, so a name that no atlas has leaves it null
            // and is skipped.
            Sprite foundedSprite = null;
            foreach (string spriteName in m_silhouetteSpriteNames)
            {
                foreach (SpriteAtlas atlas in m_toolsAtlas)
                {
                    foundedSprite = atlas.GetSprite(spriteName);
                    if (foundedSprite != null)
                        break;
                }
                if (foundedSprite != null)
                    m_toolSiluetList.Add(foundedSprite);
            }

            // Music
            ApplicationContainer.Instance.AudioController.PlaySelectedRandomLevelMusic(
                new List<string>
                {
                    MusicTrackList.ho_play_1.ToString(),
                    MusicTrackList.ho_play_2.ToString(),
                    MusicTrackList.ho_play_3.ToString()
                });

            // The state is set before StartLevel so that CheckComplete, which acts only while
            // InProgress, works from the first match.
            m_currentState = LevelBase.GameState.InProgress;

            if (m_hasBot)
                ApplicationContainer.Instance.EventHolder.OnSetBotAvatar(m_currentLevelModel.BotFighter);

            // The wildcard particle object exists only when the level model enables the wildcard.
            if (m_currentLevelModel.WildCardEnabled)
            {
                m_wildParticleInstants = Instantiate(m_magickPrefab, this.transform);
                m_wildParticleInstants.gameObject.SetActive(false);
            }

            StartLevel();
        }

        /// <summary>
        /// Every handler subscribed here must also be removed in UninitEvents. Otherwise event
        /// holder callbacks would outlive this level.
        /// </summary>
        protected override void InitEvents()
        {
            base.InitEvents();
            ApplicationContainer.Instance.EventHolder.OnItemDeactivateEvent += OnItemDeactivate;
            ApplicationContainer.Instance.EventHolder.OnCristalFaundEvent += OnCristalFound;
            ApplicationContainer.Instance.EventHolder.OnBombDoneEvent += RestartRandomMove;
            ApplicationContainer.Instance.EventHolder.OnCardLevelCompleteEvent += OnComplete;
            ApplicationContainer.Instance.EventHolder.OnConstraintCloseEvent += CheckComplete;
            ApplicationContainer.Instance.EventHolder.OnSwitchObjectsForTutorialEvent += SwitchTutorialObjects;
        }

        protected override void UninitEvents()
        {
            // Returns early when the application container is already gone, which can happen
            // during shutdown. Nothing is unsubscribed in that case.
            if (ApplicationContainer.Instance == null)
                return;

            base.UninitEvents();
            ApplicationContainer.Instance.EventHolder.OnItemDeactivateEvent -= OnItemDeactivate;
            ApplicationContainer.Instance.EventHolder.OnCristalFaundEvent -= OnCristalFound;
            ApplicationContainer.Instance.EventHolder.OnBombDoneEvent -= RestartRandomMove;
            ApplicationContainer.Instance.EventHolder.OnCardLevelCompleteEvent -= OnComplete;
            ApplicationContainer.Instance.EventHolder.OnConstraintCloseEvent -= CheckComplete;
            ApplicationContainer.Instance.EventHolder.OnSwitchObjectsForTutorialEvent -= SwitchTutorialObjects;
        }

        /// <summary>
        /// Shared by the first start and by restart. It resets flags, creates a fresh builder,
        /// builds the items for the level's mode, and then resets the combo, wildcard and fog
        /// factors and the bot scores.
        /// </summary>
        protected override void StartLevel()
        {
            base.StartLevel();

            m_levelComplete = false;
            m_loseLevelLocked = false;
            m_hitCount = 0;
            m_wildCardEnabled = m_currentLevelModel.WildCardEnabled;

            m_builder = new HOBuilder();

            // The "halves" type is checked before IsColor, so a halves level that is also marked
            // as colour builds halves.
            if (m_currentLevelModel.Type == "halves")
                BuildHalvesItems();
            else if (m_currentLevelModel.IsColor)
                BuildColorItems();
            else BuildSimpleItems();

            // PrepareTutorial runs inside BuildLevelComplete and moves objective items, so this
            // call must come after the items exist.
            BuildLevelComplete();
            ApplicationContainer.Instance.EventHolder.OnChangePairInIngamePanel(m_hitCount);
            InitTimers();
            // Starts or reschedules the random mover. It only creates a timer on moving levels.
            RestartRandomMove();

            m_comboScoreFactor = 1;
            m_wildcardFactor = 0;
            m_darkFactor = 0;
            if (m_currentLevelModel.IsFog)
            {
                ScaleDarkLight(m_darkFactor);
            }

            // Bot levels disable the wildcard and keep the bot stopped until the preview window
            // calls StartBot.
            if (m_hasBot)
            {
                m_wildCardEnabled = false;
                ApplicationContainer.Instance.EventHolder.OnBotStop();

                m_playerScore = 0;
                m_botScore = 0;
                // Integer division. A PairCount of 10 gives 4, so the winner needs 4 matches.
                m_aimScoreForBot = (m_currentLevelModel.PairCount - 1) / 2;

                ApplicationContainer.Instance.EventHolder.SetBotUI(m_playerScore, m_botScore, m_aimScoreForBot);
            }
        }

        /// <summary>
        /// Fills the objective lists for plain, word and silhouette levels. Word and silhouette
        /// levels show only a few groups on a panel and queue the rest in m_instants. Plain levels
        /// make every group an objective.
        /// </summary>
        private void BuildSimpleItems()
        {
            m_currentObjectives = new List<HO_Element[]>();
            m_storage = new List<HO_Element[]>();

            if (m_currentLevelModel.Word > 0)
            {
                // Word mode. The first Word groups become objectives and their names go to the
                // word panel. The remaining groups stay queued, blocked, until a slot frees.
                m_builder.BuildSimpleItems(m_currentLevelModel, m_spriteWords, m_levelItemObj, m_toolParent, out m_instants, out m_fakeItems, GetCristalSprite, m_commonPrefab, m_leavesPrefab, m_dinamitSprite, ref m_leavesList, ref m_leavesGrid, m_areas);
                m_hasWords = true;
                m_currentObjectives.AddRange(m_instants.GetRange(0, m_currentLevelModel.Word));
                m_instants.RemoveRange(0, m_currentLevelModel.Word);
                List<string> wordsList = new List<string>();

                foreach (HO_Element[] currentPair in m_currentObjectives)
                {
                    // The panel label is the part of the sprite name before the first space,
                    // localized under "Tools/". The raw name is used when no translation exists.
                    string name = currentPair[0].SpriteRenderer.sprite.name.Split(' ')[0];
                    string log = I2.Loc.LocalizationManager.GetTranslation($"Tools/{name}");
                    wordsList.Add(log != null ? log : name);
                    foreach (HO_Element el in currentPair)
                        el.IsBlocked = false;
                }

                ApplicationContainer.Instance.EventHolder.FillWordsPanels(wordsList);

                if (m_currentLevelModel.BotSpeed > 0)
                {
                    // On bot levels, 16 queued groups are hidden and moved to storage for
                    // ProlongBot. The range ends one short of the last group: with 40 queued
                    // groups it takes indexes 23 to 38 and leaves index 39 queued. At least 17
                    // queued groups are needed.
                    m_storage.AddRange(m_instants.GetRange(m_instants.Count - 17, 16));
                    m_instants.RemoveRange(m_instants.Count - 17, 16);

                    foreach (HO_Element[] storedPair in m_storage)
                    {
                        storedPair[0].gameObject.SetActive(false);
                        storedPair[1].gameObject.SetActive(false);
                        if (storedPair.Length == 3)
                            storedPair[2].gameObject.SetActive(false);
                    }
                }
            }
            else if (m_currentLevelModel.Siluet > 0)
            {
                // Silhouette mode uses the silhouette sprite list with the same builder as plain
                // levels.
                m_builder.BuildSimpleItems(m_currentLevelModel, m_toolSiluetList, m_levelItemObj, m_toolParent, out m_instants, out m_fakeItems, GetCristalSprite, m_commonPrefab, m_leavesPrefab, m_dinamitSprite, ref m_leavesList, ref m_leavesGrid, m_areas);
                m_hasSiluet = true;
                List<Sprite> siluetPanelList = new List<Sprite>();

                // In bigsmall, each silhouette has four groups, so Siluet * 4 groups become
                // objectives. A sprite goes on the panel only the first time it appears, and only
                // that first group gets IsBlocked cleared here.
                if (m_currentLevelModel.Type == "bigsmall")
                {
                    m_currentObjectives.AddRange(m_instants.GetRange(0, m_currentLevelModel.Siluet * 4));
                    m_instants.RemoveRange(0, m_currentLevelModel.Siluet * 4);

                    foreach (HO_Element[] currentPair in m_currentObjectives)
                    {
                        if (!siluetPanelList.Contains(currentPair[0].SpriteRenderer.sprite))
                        {
                            siluetPanelList.Add(currentPair[0].SpriteRenderer.sprite);
                            foreach (HO_Element el in currentPair)
                                el.IsBlocked = false;
                        }
                    }

                    // Holds the panel's sprites in panel order. GetItemFlyParams and
                    // AfterMatchRecalculate map a group to its panel slot by finding its sprite in
                    // this list.
                    m_objectivesOnPanel = siluetPanelList;
                }
                else
                {
                    // In non-bigsmall silhouette mode, one group maps to one panel slot at the
                    // same index.
                    m_currentObjectives.AddRange(m_instants.GetRange(0, m_currentLevelModel.Siluet));
                    m_instants.RemoveRange(0, m_currentLevelModel.Siluet);
                    foreach (HO_Element[] currentPair in m_currentObjectives)
                    {
                        siluetPanelList.Add(currentPair[0].SpriteRenderer.sprite);
                        foreach (HO_Element el in currentPair)
                            el.IsBlocked = false;
                    }

                    if (m_currentLevelModel.BotSpeed > 0)
                    {
                        m_storage.AddRange(m_instants.GetRange(m_instants.Count - 17, 16));
                        m_instants.RemoveRange(m_instants.Count - 17, 16);

                        foreach (HO_Element[] storedPair in m_storage)
                        {
                            storedPair[0].gameObject.SetActive(false);
                            storedPair[1].gameObject.SetActive(false);
                            if (storedPair.Length == 3)
                                storedPair[2].gameObject.SetActive(false);
                        }
                    }
                }

                // The panel is filled once with the starting sprites. Later changes go through
                // ChangeSiluetPanel callbacks.
                ApplicationContainer.Instance.EventHolder.FillSiluetPanels(siluetPanelList);

            }
            else
            {
                // Plain mode. Every built group starts as an objective, and the queue is emptied
                // at the end.
                m_builder.BuildSimpleItems(m_currentLevelModel, m_toolArr, m_levelItemObj, m_toolParent, out m_instants, out m_fakeItems, GetCristalSprite, m_commonPrefab, m_leavesPrefab, m_dinamitSprite, ref m_leavesList, ref m_leavesGrid, m_areas);
                m_currentObjectives.AddRange(m_instants);

                foreach (HO_Element[] el in m_currentObjectives)
                    foreach (HO_Element b in el)
                        b.IsBlocked = false;

                if (m_currentLevelModel.BotSpeed > 0)
                {
                    if (m_currentLevelModel.Type == "bigsmall")
                    {
                        // Bigsmall on a bot level hides 32 groups. m_currentObjectives holds the
                        // same entries as m_instants here, so the same range is removed from it.
                        m_storage.AddRange(m_instants.GetRange(m_instants.Count - 33, 32));
                        m_currentObjectives.RemoveRange(m_currentObjectives.Count - 33, 32);

                        foreach (HO_Element[] storedPair in m_storage)
                        {
                            storedPair[0].gameObject.SetActive(false);
                            storedPair[1].gameObject.SetActive(false);
                            if (storedPair.Length == 3)
                                storedPair[2].gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        // These stored entries are hidden and removed from m_currentObjectives.
                        m_storage.AddRange(m_instants.GetRange(m_instants.Count - 17, 16));
                        m_currentObjectives.RemoveRange(m_currentObjectives.Count - 17, 16);

                        foreach (HO_Element[] storedPair in m_storage)
                        {
                            storedPair[0].gameObject.SetActive(false);
                            storedPair[1].gameObject.SetActive(false);
                            if (storedPair.Length == 3)
                                storedPair[2].gameObject.SetActive(false);
                        }
                    }
                }

                // Nothing remains queued on plain levels. Stored groups are still referenced from
                // m_storage.
                m_instants.Clear();
            }
        }

        /// <summary>
        /// Colour levels follow the silhouette or plain pattern, always using the colour sprite
        /// list.
        /// </summary>
        private void BuildColorItems()
        {
            m_currentObjectives = new List<HO_Element[]>();
            m_storage = new List<HO_Element[]>();

            if (m_currentLevelModel.Siluet > 0)
            {
                m_builder.BuildColorItems(m_currentLevelModel, m_toolColorList, m_levelItemObj, m_toolParent, out m_instants, out m_fakeItems, GetCristalSprite, m_commonPrefab, m_leavesPrefab, m_dinamitSprite, ref m_leavesList, ref m_leavesGrid, m_areas);
                m_hasSiluet = true;
                m_currentObjectives.AddRange(m_instants.GetRange(0, m_currentLevelModel.Siluet));
                m_instants.RemoveRange(0, m_currentLevelModel.Siluet);
                List<Sprite> siluetPanelList = new List<Sprite>();
                foreach (HO_Element[] currentPair in m_currentObjectives)
                {
                    siluetPanelList.Add(currentPair[0].SpriteRenderer.sprite);
                    foreach (HO_Element el in currentPair)
                        el.IsBlocked = false;
                }

                ApplicationContainer.Instance.EventHolder.FillSiluetPanels(siluetPanelList);

                if (m_currentLevelModel.BotSpeed > 0)
                {
                    // Same 16-group range as the other bot branches. It needs at least 17 queued
                    // groups.
                    m_storage.AddRange(m_instants.GetRange(m_instants.Count - 17, 16));
                    m_instants.RemoveRange(m_instants.Count - 17, 16);

                    foreach (HO_Element[] storedPair in m_storage)
                    {
                        storedPair[0].gameObject.SetActive(false);
                        storedPair[1].gameObject.SetActive(false);
                        if (storedPair.Length == 3)
                            storedPair[2].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                m_builder.BuildColorItems(m_currentLevelModel, m_toolColorList, m_levelItemObj, m_toolParent, out m_instants, out m_fakeItems, GetCristalSprite, m_commonPrefab, m_leavesPrefab, m_dinamitSprite, ref m_leavesList, ref m_leavesGrid, m_areas);

                m_currentObjectives.AddRange(m_instants);

                foreach (HO_Element[] el in m_currentObjectives)
                    foreach (HO_Element b in el)
                        b.IsBlocked = false;

                if (m_currentLevelModel.BotSpeed > 0)
                {
                    // Copies the 16 groups before the last into storage and hides them.
                    m_storage.AddRange(m_instants.GetRange(m_instants.Count - 17, 16));

                    foreach (HO_Element[] storedPair in m_storage)
                    {
                        storedPair[0].gameObject.SetActive(false);
                        storedPair[1].gameObject.SetActive(false);
                        if (storedPair.Length == 3)
                            storedPair[2].gameObject.SetActive(false);
                    }
                }
                m_instants.Clear();
            }
        }

        /// <summary>
        /// Halves levels make every built group an objective, with no panel and no queue.
        /// </summary>
        private void BuildHalvesItems()
        {
            m_currentObjectives = new List<HO_Element[]>();
            m_storage = new List<HO_Element[]>();

            m_builder.BuildHalvesItems(m_currentLevelModel, m_toolHalvesList, m_levelItemObj, m_toolParent, out m_instants, out m_fakeItems, GetCristalSprite, m_commonPrefab, m_leavesPrefab, m_dinamitSprite, ref m_leavesList, ref m_leavesGrid, m_areas);

            m_currentObjectives.AddRange(m_instants);

            foreach (HO_Element[] el in m_currentObjectives)
                foreach (HO_Element b in el)
                    b.IsBlocked = false;

            if (m_currentLevelModel.BotSpeed > 0)
            {
                // On bot levels, the 16 groups before the last are copied to storage and hidden.
                m_storage.AddRange(m_instants.GetRange(m_instants.Count - 17, 16));

                foreach (HO_Element[] storedPair in m_storage)
                {
                    storedPair[0].gameObject.SetActive(false);
                    storedPair[1].gameObject.SetActive(false);
                    if (storedPair.Length == 3)
                        storedPair[2].gameObject.SetActive(false);
                }
            }
            m_instants.Clear();
        }

        /// <summary>
        /// Destroys the current items, raises the level start event, turns fog off, and rebuilds
        /// through StartLevel once the loading screen has been shown.
        /// </summary>
        public override void OnRestart()
        {
            base.OnRestart();

            ApplicationContainer.Instance.EventHolder.OnDestroyItem();
            ApplicationContainer.Instance.EventHolder.OnLevelStart(m_currentLevelModel);

            if (m_currentLevelModel.IsFog)
            {
                DisableDark();
            }

            m_currentState = LevelBase.GameState.InProgress;
            // StartLevel is passed as a callback, so the rebuild happens only when the loading
            // screen invokes it.
            ApplicationContainer.Instance.EventHolder.ShowLoadingScreen(StartLevel);
        }

        protected override void BuildLevelComplete()
        {
            base.BuildLevelComplete();
            PrepareTutorial();
        }

        /// <summary>
        /// Runs after the loading screen. It turns fog on, starts either the bot preview or the
        /// timer, may show the first-entry hint, and advances any active tutorial.
        /// </summary>
        protected override void OnLevelLoadingComplete()
        {
            List<string> info = new List<string>();
            string submod = string.Empty;
            if (m_hasBot)
            {
                info.Add(m_currentLevelModel.BotFighter.ToString());
            }
            else
            {
                submod = m_currentLevelModel.Type;
                info.AddRange(GetSubmodsList());
            }

            if (m_currentLevelModel.IsFog)
            {
                EnableDark();
            }

            if (m_hasBot)
            {
                // On bot levels the timer is not resumed here. StartBot resumes it after the
                // preview window closes.
                ApplicationContainer.Instance.EventHolder.ShowBotBattlePreviewWindow(m_currentLevelModel.BotFighter, StartBot);
            }
            else
            {
                m_timer.Resume();
            }

            // подсказка при входе в режим
            if (!m_hasBot && m_currentLevelModel.LevelNumber != 0)
                ShowHintHelp();

            // Runs after the timer resume because an active tutorial pauses the timer again.
            TutorialStep();

            base.OnLevelLoadingComplete();
        }

        /// <summary>
        /// Bigsmall levels can hold several groups with the same KeyPair, so they need their own
        /// search. CountClick runs after either path, whether or not a match happened.
        /// </summary>
        protected override void OnItemActive(LevelItem item)
        {
            base.OnItemActive(item);

            if (m_currentLevelModel.Type == "bigsmall")
                OnActiveBigsmall(item);
            else
                OnActiveCommon(item);

            CountClick(item);
        }

        private void OnActiveCommon(LevelItem item)
        {
            // In this boolean test, the `as` cast passes only for a live HO_Element through
            // Unity's implicit bool conversion. Expired time ignores every tap.
            if (!m_isTimeOver && item as HO_Element)
            {
                // While a wildcard is armed, a player tap spends it. Taps made by the bot never
                // use the wildcard.
                if (m_wildcardIsActive && !item.IsActiveByBot)
                {
                    OnActiveWildcard();
                }
                else
                {
                    HO_Element[] pair;
                    // Groups are found by the KeyPair of their first element. Null slots left by
                    // emptied panels are skipped.
                    pair = m_currentObjectives.Find(x => x != null && x[0].KeyPair == ((HO_Element)item).KeyPair);

                    if (pair != null)
                    {
                        int index = m_currentObjectives.IndexOf(pair);
                        // A match needs every element of the group active and activated by the
                        // same side, so a group half tapped by the player and half by the bot does
                        // not match.
                        if (AllIsActive(pair, item.IsActiveByBot))
                        {
                            m_loseLevelLocked = true;

                            Vector3 flyPos;
                            Vector3 flyScale;
                            // The index is read before AfterMatchRecalculate changes the list.
                            // Both the fly target and the recalculation depend on the group's
                            // current slot.
                            GetItemFlyParams(index, item.IsActiveByBot, out flyPos, out flyScale);

                            // The list changes here, before the fly animation starts. The returned
                            // callback runs only when the first element finishes flying.
                            Action afterMatch = AfterMatchRecalculate(index, item.IsActiveByBot);
                            // The first-entry autohint for halves ends when the hinted group at
                            // index 0 is matched. The first-entry flag is saved then, and the pair
                            // flies at double the normal duration.
                            if (m_halvesAutohint && index == 0)
                            {
                                m_halvesAutohint = false;
                                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.FIRST_LEVEL_ENTER + m_currentLevelModel.Type, 1);
                                pair[0].MatchItem(flyPos, flyScale, afterMatch, true, ApplicationContainer.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION * 2);
                                for (int i = 1; i < pair.Length; i++)
                                    pair[i].MatchItem(flyPos, flyScale, null, true, ApplicationContainer.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION * 2);
                            }
                            else
                            {
                                pair[0].MatchItem(flyPos, flyScale, afterMatch, true);
                                for (int i = 1; i < pair.Length; i++)
                                {
                                    // Elements marked IsStaying are added to the fake item list,
                                    // so the wildcard and the random mover can pick them later.
                                    if (pair[i].IsStaying)
                                        m_fakeItems.Add(pair[i]);

                                    pair[i].MatchItem(flyPos, flyScale, null, true);
                                }
                            }
                            ApplicationContainer.Instance.AudioController.PlaySound("ho/pair_find_1");
                            return;
                        }
                    }
                }

                // Reached by every activation that did not complete a match, including wildcard
                // taps. The item is pushed 150 units along negative z and gets a shine instance.
                // OnItemDeactivate reverses both. Dictionary.Add throws if the same item is
                // recorded twice without a deactivation in between.
                if (m_currentLevelModel.IsFog)
                {
                    item.transform.localPosition += Vector3.back * 150;
                    GameObject inst = Instantiate(m_shinePrefab, item.gameObject.transform);
                    m_itemShineDictionary.Add(item.GetInstanceID(), inst);
                }
            }
        }

        /// <summary>
        /// Same flow as OnActiveCommon, but every group sharing the tapped KeyPair is tried in list
        /// order and only the first fully active one is matched.
        /// </summary>
        private void OnActiveBigsmall(LevelItem item)
        {
            if (!m_isTimeOver && item as HO_Element)
            {
                if (m_wildcardIsActive && !item.IsActiveByBot)
                {
                    OnActiveWildcard();
                }
                else
                {
                    HO_Element[] tmpPair;
                    List<HO_Element[]> pairsList;
                    // In bigsmall, several groups can share a KeyPair, so FindAll collects them
                    // all. FindAll returns an empty list when none match.
                    pairsList = m_currentObjectives.FindAll(x => x != null && x[0].KeyPair == ((HO_Element)item).KeyPair);

                    if (pairsList != null && pairsList.Count != 0)
                    {
                        for (int i = 0; i < pairsList.Count; i++)
                        {
                            tmpPair = pairsList[i];
                            int index = m_currentObjectives.IndexOf(tmpPair);
                            if (AllIsActive(tmpPair, item.IsActiveByBot))
                            {
                                m_loseLevelLocked = true;

                                Vector3 flyPos;
                                Vector3 flyScale;
                                GetItemFlyParams(index, item.IsActiveByBot, out flyPos, out flyScale);

                                Action afterMatch = AfterMatchRecalculate(index, item.IsActiveByBot);
                                if (m_halvesAutohint && index == 0)
                                {
                                    m_halvesAutohint = false;
                                    // Saves the halves first-entry flag and starts the slower
                                    // flight of the first element in a single statement.
                                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.FIRST_LEVEL_ENTER + m_currentLevelModel.Type, 1); pairsList[i][0].MatchItem(flyPos, flyScale, afterMatch, true, ApplicationContainer.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION * 2);
                                    for (int j = 1; j < pairsList[i].Length; j++)
                                        pairsList[i][j].MatchItem(flyPos, flyScale, null, true, ApplicationContainer.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION * 2);
                                }
                                else
                                {
                                    pairsList[i][0].MatchItem(flyPos, flyScale, afterMatch, true);
                                    for (int j = 1; j < pairsList[i].Length; j++)
                                    {
                                        if (pairsList[i][j].IsStaying)
                                            m_fakeItems.Add(pairsList[i][j]);

                                        pairsList[i][j].MatchItem(flyPos, flyScale, null, true);
                                    }
                                }
                                ApplicationContainer.Instance.AudioController.PlaySound("ho/pair_find_1");
                                return;
                            }
                        }
                    }
                }

                if (m_currentLevelModel.IsFog)
                {
                    item.transform.localPosition += Vector3.back * 150;
                    GameObject inst = Instantiate(m_shinePrefab, item.gameObject.transform);
                    m_itemShineDictionary.Add(item.GetInstanceID(), inst);
                }
            }
        }

        /// <summary>
        /// Spends an armed wildcard in three tiers. First it tries a current objective with a
        /// player-active element, then a queued group, then a loose fake item. If none qualifies,
        /// m_wildcardIsActive stays set and the wildcard remains armed.
        /// </summary>
        protected override void OnActiveWildcard()
        {
            HO_Element[] pair;
            // приоритетный поиск среди отображаемых пар
            pair = m_currentObjectives.Find(x => x != null && OneOfIsActive(x, false) && AllIsAvailableForPlayer(x));

            if (pair != null)
            {
                // The triple-wild tutorial completes only in this first tier.
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_TRIPPLEWILD, 0);

                m_loseLevelLocked = true;
                m_wildcardIsActive = false;

                ApplicationContainer.Instance.EventHolder.PlayWildcardMatchAnimation(Vector3.zero);

                int index = m_currentObjectives.IndexOf(pair);

                Vector3 flyPos;
                Vector3 flyScale;
                // The bot flag of the first element picks the fly target. On a qualifying group it
                // is normally false.
                GetItemFlyParams(index, pair[0].IsActiveByBot, out flyPos, out flyScale);

                Action afterMatch = AfterMatchRecalculate(index, pair[0].IsActiveByBot);
                pair[0].MatchItem(flyPos, flyScale, afterMatch, true);
                for (int i = 1; i < pair.Length; i++)
                {
                    if (pair[i].IsStaying)
                        m_fakeItems.Add(pair[i]);

                    pair[i].MatchItem(flyPos, flyScale, null, true);
                }

                ApplicationContainer.Instance.AudioController.PlaySound("ho/pair_find_1");

                OnWildcardMatch();
                return;
            }

            if (m_bypassConstraints)
            {
                // Queued groups are searched only because m_bypassConstraints is always true.
                pair = m_instants.Find(x => x != null && OneOfIsActive(x, false) && AllIsAvailableForPlayer(x));
            }

            if (pair != null)
            {
                m_loseLevelLocked = true;
                // A queued group has no panel slot, so it flies to the match counter and is simply
                // removed from the queue. Its callback skips AfterMatchRecalculate.
                int index = m_instants.IndexOf(pair);
                Vector3 flyPos = new Vector3(ApplicationContainer.Instance.UIController.MatchCounterPosition.x, ApplicationContainer.Instance.UIController.MatchCounterPosition.y, 100);
                Vector3 flyScale = Vector3.one;

                m_instants.RemoveAt(index);
                m_wildcardIsActive = false;

                ApplicationContainer.Instance.EventHolder.PlayWildcardMatchAnimation(Vector3.zero);

                pair[0].MatchItem(
                    flyPos,
                    flyScale,
                    () =>
                    {
                        // The queued-group match still counts as a player hit and a player score,
                        // and then checks completion.
                        HitcountIncreace(false);
                        CalculateScore(false);
                        CheckComplete();
                    },
                    true);
                for (int i = 1; i < pair.Length; i++)
                {
                    if (pair[i].IsStaying)
                        m_fakeItems.Add(pair[i]);

                    pair[i].MatchItem(flyPos, flyScale, null, true);
                }

                ApplicationContainer.Instance.AudioController.PlaySound("ho/pair_find_1");

                OnWildcardMatch();
                return;
            }

            if (m_matchFake)
            {
                HO_Element item;
                // The last tier takes the first active fake item. It flies alone and counts as a
                // player match.
                item = m_fakeItems.Find(x => x != null && x.IsActive);
                if (item != null)
                {
                    m_loseLevelLocked = true;
                    int index = m_fakeItems.IndexOf(item);
                    Vector3 flyPos = new Vector3(ApplicationContainer.Instance.UIController.MatchCounterPosition.x, ApplicationContainer.Instance.UIController.MatchCounterPosition.y, 100);
                    Vector3 flyScale = Vector3.one;

                    m_fakeItems.RemoveAt(index);
                    m_wildcardIsActive = false;

                    ApplicationContainer.Instance.EventHolder.PlayWildcardMatchAnimation(Vector3.zero);

                    item.MatchItem(
                        flyPos,
                        flyScale,
                        () =>
                        {
                            HitcountIncreace(false);
                            CalculateScore(false);
                            CheckComplete();
                        },
                        true);

                    ApplicationContainer.Instance.AudioController.PlaySound("ho/pair_find_1");

                    OnWildcardMatch();
                    return;
                }
            }
        }

        /// <summary>
        /// Undoes the fog shine only for items recorded in OnActiveCommon or OnActiveBigsmall. The
        /// ContainsKey test also ignores items that were never shined.
        /// </summary>
        private void OnItemDeactivate(LevelItem item)
        {
            if (!m_isTimeOver && item as HO_Element && m_currentLevelModel.IsFog && m_itemShineDictionary.ContainsKey(item.GetInstanceID()))
            {
                item.transform.localPosition += Vector3.forward * 150;
                Destroy(m_itemShineDictionary[item.GetInstanceID()]);
                m_itemShineDictionary.Remove(item.GetInstanceID());
            }
        }

        /// <summary>
        /// Returns true only if every element is active and was activated by the given side. An
        /// empty group returns true.
        /// </summary>
        private bool AllIsActive(HO_Element[] pair, bool activeByBot)
        {
            for (int i = 0; i < pair.Length; i++)
            {
                if (!pair[i].IsActive || pair[i].IsActiveByBot != activeByBot)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The bot may target a group only if every element is enabled, inactive, open to the bot
        /// and not already flying as a match.
        /// </summary>
        private bool AllIsAvailableForBot(HO_Element[] pair)
        {
            for (int i = 0; i < pair.Length; i++)
            {
                if (!pair[i].isActiveAndEnabled || pair[i].IsActive || !pair[i].IsAvailableForBot || pair[i].IsMatchItem)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The wildcard uses this check. Every element must be enabled, not taken by the bot, and
        /// available to the player.
        /// </summary>
        private bool AllIsAvailableForPlayer(HO_Element[] pair)
        {
            for (int i = 0; i < pair.Length; i++)
            {
                if (!pair[i].isActiveAndEnabled || pair[i].IsActiveByBot || !pair[i].IsAvailableForPlayer)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Same as the player check, and also rejects groups the bot has already chosen in
        /// OnHintForBot, so a hint never points at the bot's target.
        /// </summary>
        private bool AllIsAvailableForHint(HO_Element[] pair)
        {
            for (int i = 0; i < pair.Length; i++)
            {
                if (!pair[i].isActiveAndEnabled || pair[i].IsActiveByBot || !pair[i].IsAvailableForPlayer || pair[i].IsTargetedByBot)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true as soon as one element is active for the given side.
        /// </summary>
        private bool OneOfIsActive(HO_Element[] pair, bool activeByBot)
        {
            for (int i = 0; i < pair.Length; i++)
            {
                if (pair[i].IsActive && pair[i].IsActiveByBot == activeByBot)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The bot waits while time is frozen, and CompleteFreezeTime resumes it after the base
        /// unfreezes.
        /// </summary>
        protected override bool FreezeTime()
        {
            if (m_hasBot)
                ApplicationContainer.Instance.EventHolder.OnBotWait();
            return base.FreezeTime();
        }

        protected override void CompleteFreezeTime()
        {
            base.CompleteFreezeTime();
            if (m_hasBot)
                ApplicationContainer.Instance.EventHolder.OnBotResume();
        }

        #region Mask

        /// <summary>
        /// Turns fog on. It creates the shine dictionary, shows the mask and fog layers, fades both
        /// to m_darkDensity alpha over 0.4 seconds, and starts CursorFollow, which runs while
        /// m_darkEnabled stays true.
        /// </summary>
        private void EnableDark()
        {
            m_itemShineDictionary = new Dictionary<int, GameObject>();
            m_darkEnabled = true;
            m_mask.SetActive(true);
            m_darkLayer.transform.parent.gameObject.SetActive(true);
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.ColorInterpolate(m_darkLayer, Vector4.zero, new Vector4(0, 0, 0, m_darkDensity), 0.4f));
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.ColorInterpolate(m_darkCircle, Vector4.zero, new Vector4(0, 0, 0, m_darkDensity), 0.4f));
            StartCoroutine(CursorFollow());
        }

        /// <summary>
        /// Clearing m_darkEnabled ends the CursorFollow loop after its current frame. The fog
        /// parent is hidden only when the circle's fade-out callback fires.
        /// </summary>
        private void DisableDark()
        {
            m_mask.SetActive(false);
            m_darkEnabled = false;
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.ColorInterpolate(m_darkLayer, new Vector4(0, 0, 0, m_darkDensity), Vector4.zero, 0.4f));
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.ColorInterpolate(m_darkCircle, new Vector4(0, 0, 0, m_darkDensity), Vector4.zero, 0.4f, () => m_darkLayer.transform.parent.gameObject.SetActive(false)));
            StopCoroutine(CursorFollow());
        }

        private void ScaleDarkLight(float factor)
        {
            // The scale is 1 + factor / 5 in float. Factor 0 gives 1, factor 3 gives 1.6 and
            // factor 5 gives 2. The animation runs from the current scale over 0.2 seconds.
            Vector3 targetScale = Vector3.one * (1 + factor / 5);
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusScale(m_darkLighter, m_darkLighter.transform.localScale, targetScale, 0.2f));
        }

        #endregion

        /// <summary>
        /// Chooses where a matched group flies and what scale it reaches. Silhouette groups fly to
        /// their panel slot at half scale, word groups shrink to zero at their word slot, bot
        /// levels fly to the matching side's portrait, and other levels fly to the match counter at
        /// z 100.
        /// </summary>
        private void GetItemFlyParams(int index, bool isBot, out Vector3 position, out Vector3 scale)
        {
            if (m_hasSiluet)
            {
                if (m_currentLevelModel.Type == "bigsmall")
                {
                    // In bigsmall, the panel slot is found through the group's sprite, because
                    // four objective slots share one panel entry.
                    int indexOnPanel = m_objectivesOnPanel.IndexOf(m_currentObjectives[index][0].SpriteRenderer.sprite);
                    position = ApplicationContainer.Instance.EventHolder.GetSiluetItemPositions(indexOnPanel).position;
                    scale = new Vector2(0.5f, 0.5f);
                }
                else
                {
                    position = ApplicationContainer.Instance.EventHolder.GetSiluetItemPositions(index).position;
                    scale = new Vector2(0.5f, 0.5f);
                }
            }
            else if (m_hasWords)
            {
                position = ApplicationContainer.Instance.EventHolder.GetWordsItemPositions(index);
                scale = Vector3.zero;
            }
            else
            {
                if (m_hasBot)
                {
                    scale = Vector3.one;

                    if (isBot)
                        position = ApplicationContainer.Instance.UIController.BotPortraitPosition;
                    else
                        position = ApplicationContainer.Instance.UIController.PlayerPortraitPosition;
                }
                else
                {
                    position = new Vector3(ApplicationContainer.Instance.UIController.MatchCounterPosition.x, ApplicationContainer.Instance.UIController.MatchCounterPosition.y, 100);
                    scale = Vector3.one;
                }
            }
        }

        /// <summary>
        /// Updates the objective lists for a match at the given index and returns the callback to
        /// run when the flight ends. Panel levels refill the slot from the queue or null it, and
        /// plain levels remove the group. Every callback ends with the hit count, then the score,
        /// then the completion check.
        /// </summary>
        private Action AfterMatchRecalculate(int index, bool isBot)
        {
            Action afterMatch = null;
            if (m_hasSiluet)
            {
                if (m_currentLevelModel.Type == "bigsmall")
                {
                    // Bigsmall silhouette with groups still queued. The matched group's sprite
                    // selects the panel slot, and index is moved to the first objective slot
                    // holding that sprite.
                    if (m_instants.Count > 0)
                    {
                        int indexOnPanel = m_objectivesOnPanel.IndexOf(m_currentObjectives[index][0].SpriteRenderer.sprite);
                        HO_Element[] pair = m_currentObjectives[index];
                        List<HO_Element[]> pairs = m_currentObjectives.FindAll(x => x != null && x[0].SpriteRenderer.sprite == pair[0].SpriteRenderer.sprite);
                        index = m_currentObjectives.IndexOf(pairs[0]);

                        // When all four groups of this sprite are still listed, the block is
                        // compacted by nulling the matched group's slot and shifting the others
                        // down. The panel entry is then refreshed with the same sprite.
                        if (pairs.Count == 4)
                        {
                            if (m_currentObjectives[index].Contains(pair[0]) || m_currentObjectives[index].Contains(pair[1]))
                                m_currentObjectives[index] = null;

                            if (m_currentObjectives[index + 1].Contains(pair[0]) || m_currentObjectives[index + 1].Contains(pair[1]))
                                m_currentObjectives[index + 1] = null;
                            else
                            {
                                m_currentObjectives[index] = m_currentObjectives[index + 1];
                                m_currentObjectives[index + 1] = null;
                            }
                            if (m_currentObjectives[index + 2].Contains(pair[0]) || m_currentObjectives[index + 2].Contains(pair[1]))
                                m_currentObjectives[index + 2] = null;
                            else
                            {
                                m_currentObjectives[index] = m_currentObjectives[index + 2];
                                m_currentObjectives[index + 2] = null;
                            }
                            if (m_currentObjectives[index + 3].Contains(pair[0]) || m_currentObjectives[index + 3].Contains(pair[1]))
                                m_currentObjectives[index + 3] = null;
                            else
                            {
                                m_currentObjectives[index] = m_currentObjectives[index + 3];
                                m_currentObjectives[index + 3] = null;
                            }

                            afterMatch = () => ApplicationContainer.Instance.EventHolder.ChangeSiluetPanel(pairs[0][0].SpriteRenderer.sprite, indexOnPanel, null, 0.5f);
                        }
                        else
                        {
                            // Fewer than four groups of the sprite remain. The block of four slots
                            // starting at index is replaced with the next four queued groups,
                            // which relies on the queue holding groups in blocks of four. Only the
                            // first new group is unblocked, and its sprite takes over the panel
                            // slot.
                            m_currentObjectives[index] = m_instants[0];
                            m_currentObjectives[index + 1] = m_instants[1];
                            m_currentObjectives[index + 2] = m_instants[2];
                            m_currentObjectives[index + 3] = m_instants[3];
                            m_instants.RemoveRange(0, 4);

                            foreach (HO_Element el in m_currentObjectives[index])
                                el.IsBlocked = false;

                            m_objectivesOnPanel[indexOnPanel] = m_currentObjectives[index][0].SpriteRenderer.sprite;
                            afterMatch = () => ApplicationContainer.Instance.EventHolder.ChangeSiluetPanel(m_currentObjectives[index][0].SpriteRenderer.sprite, indexOnPanel, null, 1);
                        }
                    }
                    else
                    {
                        // Bigsmall silhouette with an empty queue. It compacts the block the same
                        // way when four groups remain. Otherwise it nulls all four slots and
                        // clears the panel entry.
                        int indexOnPanel = m_objectivesOnPanel.IndexOf(m_currentObjectives[index][0].SpriteRenderer.sprite);
                        HO_Element[] pair = m_currentObjectives[index];
                        List<HO_Element[]> pairs = m_currentObjectives.FindAll(x => x != null && x[0].SpriteRenderer.sprite == pair[0].SpriteRenderer.sprite);
                        index = m_currentObjectives.IndexOf(pairs[0]);

                        if (pairs.Count == 4)
                        {
                            if (m_currentObjectives[index].Contains(pair[0]) || m_currentObjectives[index].Contains(pair[1]))
                                m_currentObjectives[index] = null;

                            if (m_currentObjectives[index + 1].Contains(pair[0]) || m_currentObjectives[index + 1].Contains(pair[1]))
                                m_currentObjectives[index + 1] = null;
                            else
                            {
                                m_currentObjectives[index] = m_currentObjectives[index + 1];
                                m_currentObjectives[index + 1] = null;
                            }
                            if (m_currentObjectives[index + 2].Contains(pair[0]) || m_currentObjectives[index + 2].Contains(pair[1]))
                                m_currentObjectives[index + 2] = null;
                            else
                            {
                                m_currentObjectives[index] = m_currentObjectives[index + 2];
                                m_currentObjectives[index + 2] = null;
                            }
                            if (m_currentObjectives[index + 3].Contains(pair[0]) || m_currentObjectives[index + 3].Contains(pair[1]))
                                m_currentObjectives[index + 3] = null;
                            else
                            {
                                m_currentObjectives[index] = m_currentObjectives[index + 3];
                                m_currentObjectives[index + 3] = null;
                            }

                            afterMatch = () => ApplicationContainer.Instance.EventHolder.ChangeSiluetPanel(pairs[0][0].SpriteRenderer.sprite, indexOnPanel, null, 0.5f);
                        }
                        else
                        {
                            m_currentObjectives[index] = null;
                            m_currentObjectives[index + 1] = null;
                            m_currentObjectives[index + 2] = null;
                            m_currentObjectives[index + 3] = null;

                            m_objectivesOnPanel[indexOnPanel] = null;
                            afterMatch = () => ApplicationContainer.Instance.EventHolder.ChangeSiluetPanel(null, indexOnPanel, null, 1);
                        }
                    }
                }
                else
                {
                    // Non-bigsmall silhouette. The matched group moves to storage. The slot takes
                    // the queue's front group, unblocked, or becomes null when the queue is empty.
                    if (m_instants.Count > 0)
                    {
                        m_storage.Add(m_currentObjectives[index]);
                        m_currentObjectives[index] = m_instants[0];
                        m_instants.RemoveAt(0);

                        foreach (HO_Element el in m_currentObjectives[index])
                            el.IsBlocked = false;

                        // The lambda reads m_currentObjectives[index] when it runs after the
                        // flight, so it shows whatever group holds the slot at that moment.
                        afterMatch = () => ApplicationContainer.Instance.EventHolder.ChangeSiluetPanel(m_currentObjectives[index][0].SpriteRenderer.sprite, index, null, 1);
                    }
                    else
                    {
                        m_storage.Add(m_currentObjectives[index]);
                        m_currentObjectives[index] = null;
                        afterMatch = () => ApplicationContainer.Instance.EventHolder.ChangeSiluetPanel(null, index, null, 1);
                    }
                }
            }
            else if (m_hasWords)
            {
                // Word mode uses the same slot rules. The new label is computed now and captured,
                // with the raw name as fallback.
                if (m_instants.Count > 0)
                {
                    m_storage.Add(m_currentObjectives[index]);
                    m_currentObjectives[index] = m_instants[0];
                    m_instants.RemoveAt(0);

                    foreach (HO_Element el in m_currentObjectives[index])
                        el.IsBlocked = false;

                    string name = m_currentObjectives[index][0].SpriteRenderer.sprite.name.Split(' ')[0];
                    string itemName = I2.Loc.LocalizationManager.GetTranslation($"Tools/{name}");
                    itemName = itemName != null ? itemName : name;
                    afterMatch = () => ApplicationContainer.Instance.EventHolder.ChangeWordsPanel(itemName, index);
                }
                else
                {
                    m_storage.Add(m_currentObjectives[index]);
                    m_currentObjectives[index] = null;
                    afterMatch = () => ApplicationContainer.Instance.EventHolder.ChangeWordsPanel(null, index);
                }
            }
            else
            {
                // Plain bigsmall moves to storage every group containing either element of the
                // matched group, and removes them from the objectives.
                if (m_currentLevelModel.Type == "bigsmall")
                {
                    HO_Element[] pair = m_currentObjectives[index];
                    m_storage.AddRange(m_currentObjectives.FindAll(x => x.Contains(pair[0])));
                    m_currentObjectives.RemoveAll(x => x.Contains(pair[0]));

                    m_storage.AddRange(m_currentObjectives.FindAll(x => x.Contains(pair[1])));
                    m_currentObjectives.RemoveAll(x => x.Contains(pair[1]));
                }
                else
                {
                    // Plain levels remove the slot entirely, so later indexes shift down by one.
                    // Nothing keeps indexes across matches here.
                    m_storage.Add(m_currentObjectives[index]);
                    m_currentObjectives.RemoveAt(index);
                }
            }

            // Combining delegates with += works on a null start. The callback then runs the hit
            // count, the score and the completion check in that order.
            afterMatch += () => HitcountIncreace(isBot);
            afterMatch += () => CalculateScore(isBot);
            afterMatch += CheckComplete;
            return afterMatch;
        }

        /// <summary>
        /// Picks one group to hint and returns its transforms, then moves leaves off the hinted
        /// items. On panel levels the starting slot rotates through m_siluetShift. Other levels
        /// hint the first available group. An empty list means no group qualified.
        /// </summary>
        protected override List<Transform> OnHint()
        {
            List<Transform> output = new List<Transform>();

            for (int i = 0; i < m_currentObjectives.Count; i++)
            {
                if (m_currentLevelModel.Siluet > 0 || m_currentLevelModel.Word > 0)
                {
                    int index;
                    int panelIndex;
                    if (m_currentLevelModel.Type == "bigsmall")
                    {
                        if (m_currentObjectives[i] == null)
                            continue;
                        index = i;
                        // In bigsmall, the search goes through slots in order, skips null slots,
                        // and finds the panel slot through the sprite.
                        panelIndex = m_objectivesOnPanel.IndexOf(m_currentObjectives[i][0].SpriteRenderer.sprite);
                    }
                    else
                    {
                        // Rotation example: with 3 slots and a shift of 4, the search starts at
                        // slot 1. The shift grows only when a hint is given, so repeated hints
                        // cycle through the slots.
                        index = (i + m_siluetShift) % m_currentObjectives.Count;
                        panelIndex = index;
                    }

                    if (m_currentObjectives[index] != null && AllIsAvailableForHint(m_currentObjectives[index]))
                    {
                        m_siluetShift++;

                        foreach (LevelItem item in m_currentObjectives[index])
                            output.Add(item.transform);

                        // Moves the hinted elements to the top z and removes them from the bot's
                        // choices. On heap levels it also slides them apart.
                        HandlePairForHint(m_currentObjectives[index]);
                        if (m_currentLevelModel.Siluet > 0)
                            ApplicationContainer.Instance.EventHolder.HighliteSiluelByHint(true, panelIndex);

                        break;
                    }
                }
                else if (m_currentObjectives[i] != null && AllIsAvailableForHint(m_currentObjectives[i]))
                {
                    foreach (LevelItem item in m_currentObjectives[i])
                        output.Add(item.transform);

                    HandlePairForHint(m_currentObjectives[i]);
                    break;
                }
            }

            if (m_leavesList != null && m_leavesList.Count > 0)
            {
                // Collects every leaf within 2.5 units of a hinted item. A Vector3 position is
                // converted to Vector2 here, so z is ignored. A leaf near two hinted items is
                // added twice.
                List<LeavesHO> leafItem = new List<LeavesHO>();
                int i = 0;
                // листья под подсказками
                for (i = 0; i < output.Count; i++)
                {
                    for (int j = 0; j < m_leavesList.Count; j++)
                    {
                        if (Vector2.Distance(output[i].position, new Vector2(m_leavesList[j].gameObject.transform.position.x, m_leavesList[j].gameObject.transform.position.y)) < 2.5f)
                        {
                            leafItem.Add(m_leavesList[j]);
                        }
                    }
                }
                List<CellLeaves> cellLeaves = new List<CellLeaves>();
                foreach (CellLeaves cell in m_leavesGrid)
                {
                    if (cell.IsEmpty)
                    {
                        cellLeaves.Add(cell);
                    }
                }
                // убираем, под которыми сейчас подсказки
                for (i = 0; i < output.Count; i++)
                {
                    // Empty cells that sit under a hinted item are removed, so leaves are not
                    // moved onto it.
                    cellLeaves.RemoveAll(x => Vector2.Distance(output[i].position, x.PosCell) < 2.5f);
                }
                i = 0;
                // перемещаем листья
                foreach (LeavesHO item in leafItem)
                {
                    // Leaf moves stop when no free cell remains. Each used cell is marked occupied
                    // and taken off the candidate list.
                    if (i >= cellLeaves.Count)
                        break;
                    StartDragLeaves(item.transform.localPosition);
                    cellLeaves[i].IsEmpty = false;
                    Vector2 posCell = cellLeaves[i].PosCell;
                    cellLeaves.Remove(cellLeaves[i]);

                    ApplicationContainer.Instance.AudioController.PlaySound("ho/leaves_move_" + Random.Range(1, 2));
                    item.SinusMove(new Vector3(posCell.x, posCell.y, item.transform.localPosition.z), ApplicationContainer.Instance.GlobalConst.LEAVES_MOVE_DURATION, null);
                    i++;
                }
            }

            return output;
        }

        /// <summary>
        /// Prepares a hinted group so the player can see it and the bot will not take it. Heap
        /// levels slide the first element to x -4 and the second to x 4 at z -100 over 0.3 seconds.
        /// Other levels only raise every element to the builder's top z. In the heap branch only
        /// elements 0 and 1 are handled.
        /// </summary>
        private void HandlePairForHint(HO_Element[] pair)
        {
            if (m_currentLevelModel.IsHeap)
            {
                // анимация взятия возможных вариантов

                // вверхний элемент
                Vector3 flyPos = new Vector3(-4, 0, -100);
                pair[0].transform.localPosition = new Vector3(pair[0].transform.localPosition.x, pair[0].transform.localPosition.y, m_builder.TopZ);
                pair[0].IsAvailableForBot = false;
                StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMove(pair[0].transform, pair[0].transform.localPosition, flyPos, 0.3f));
                // нижний элемент
                if (pair[1].IsDruggable)
                {
                    flyPos = new Vector3(4, 0, -100);
                    pair[1].transform.localPosition = new Vector3(pair[1].transform.localPosition.x, pair[1].transform.localPosition.y, m_builder.TopZ);
                    pair[1].IsAvailableForBot = false;
                    StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMove(pair[1].transform, pair[1].transform.localPosition, flyPos, 0.3f));
                }
                else
                {
                    flyPos = new Vector3(4, 0, -100);
                    // если нижний элемент с защитой, двигаем защиту
                    pair[1].transform.localPosition = new Vector3(pair[1].transform.localPosition.x, pair[1].transform.localPosition.y, m_builder.TopZ);
                    pair[1].IsAvailableForBot = false;
                    // When the lower element cannot be dragged, its parent is animated, so the
                    // covering object moves with it.
                    StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMove(pair[1].transform.parent, pair[1].transform.parent.localPosition, flyPos, 0.3f));
                }
            }
            else
            {
                foreach (LevelItem item in pair)
                {
                    item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, m_builder.TopZ);
                    item.IsAvailableForBot = false;
                }
            }
        }

        #region BOT

        /// <summary>
        /// Starts the duel once the preview closes. In profile mode 0, speed is BotSpeed ×
        /// difficulty × speed coefficient, and wait is W + W(1 − difficulty) + W(1 − wait
        /// coefficient). Example: BotSpeed 3, difficulty 0.8, coefficients 1 and W 2 give speed 2.4
        /// and wait 2.4. Other modes use BotSpeed and W unchanged.
        /// </summary>
        private void StartBot()
        {
            float diffMultiplyer = 1;
            float speedMultiplyer = 1;
            float delayMultiplyer = 1;
            if (ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode == 0)
            {
                diffMultiplyer = ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfile.VSDifficulty;
                speedMultiplyer = m_currentLevelModel.BotSpeedCoef;
                delayMultiplyer = m_currentLevelModel.BotWaitCoef;
            }

            InitializeBotController(m_currentLevelModel.BotSpeed * diffMultiplyer * speedMultiplyer, m_currentLevelModel.BotWaitTime +
                m_currentLevelModel.BotWaitTime * (1f - diffMultiplyer) +
                m_currentLevelModel.BotWaitTime * (1f - delayMultiplyer));
            m_timer.Resume();
            // The bot tutorial starts only while its saved flag is still 0.
            if (ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_LEVELBOT, 0) == 0)
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_LEVELBOT, 0);
        }

        /// <summary>
        /// The controller is created on the first start only. Later starts restart the existing
        /// controller with the new speed and wait time.
        /// </summary>
        private void InitializeBotController(float botSpeed, float botWaitTime)
        {
            if (m_botController == null)
            {
                m_botController = Instantiate(m_botControllerObject, this.transform).GetComponent<BotController>();
                m_botController.Initialize(OnHintForBot, botSpeed, botWaitTime, m_currentLevelModel);
            }
            else
                m_botController.RestartBot(OnHintForBot, botSpeed, botWaitTime, m_currentLevelModel);
        }

        /// <summary>
        /// Callback the bot controller uses to pick its next target. It returns the elements of the
        /// first objective the bot may take and marks up to three of them as targeted, so player
        /// hints skip that group. It returns an empty list when no group qualifies.
        /// </summary>
        public List<HO_Element> OnHintForBot()
        {
            List<HO_Element> output = new List<HO_Element>();

            for (int i = 0; i < m_currentObjectives.Count; i++)
            {
                if (m_currentObjectives[i] != null && AllIsAvailableForBot(m_currentObjectives[i]))
                {
                    output.AddRange(m_currentObjectives[i]);
                    output[0].IsTargetedByBot = true;
                    output[1].IsTargetedByBot = true;
                    if (output.Count > 2)
                        output[2].IsTargetedByBot = true;
                    break;
                }
            }

            return output;
        }

        #endregion

        /// <summary>
        /// Shows a first-entry hint once per submode, unless a tutorial is running. The submode is
        /// chosen in priority order: siluet, word, blackWhite, moving, colour, and otherwise the
        /// level type. The saved flag key is FIRST_LEVEL_ENTER plus that name.
        /// </summary>
        private void ShowHintHelp()
        {
            if(!ApplicationContainer.Instance.TutorialController.IsActive)
            {
                string submod = m_currentLevelModel.Type;
                if (m_currentLevelModel.Siluet > 0)
                    submod = "siluet";
                else if (m_currentLevelModel.Word > 0)
                    submod = "word";
                else if (m_currentLevelModel.IsBlackWhite)
                    submod = "blackWhite";
                else if (m_currentLevelModel.IsMoving)
                    submod = "moving";
                else if (m_currentLevelModel.IsColor)
                    submod = "color";

                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.FIRST_LEVEL_ENTER + submod))
                {
                    // For halves, the flag is not saved here. m_halvesAutohint makes the first
                    // match of objective 0 save it, so the hint comes back until that match
                    // happens.
                    if (submod == "halves")
                    {
                        ShowHintCircleWithoutAnim();
                        m_halvesAutohint = true;
                    }
                    else if (submod == "moving")
                    {
                        // Moving levels pause the random mover, move both elements of the first
                        // objective one after the other, and restart random moves at the end.
                        // Objective 0 must exist.
                        m_timeRundomMove.Pause();
                        RandomMoveItem(m_currentObjectives[0][0], () => RandomMoveItem(m_currentObjectives[0][1], () => RestartRandomMove()));
                        ShowHintCircleWithoutAnim();
                        ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.FIRST_LEVEL_ENTER + submod, 1);
                    }
                    else
                    {
                        ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.FIRST_LEVEL_ENTER + submod, 1);
                        ShowHintCircleWithoutAnim();
                    }
                }
            }
        }

        /// <summary>
        /// Acts only while the state is InProgress, so calls after a win are ignored. Bot levels
        /// win when the player reaches the aim and lose when the bot does. Other levels use the
        /// base check. The bot branch also clears m_loseLevelLocked.
        /// </summary>
        protected override void CheckComplete()
        {
            if (m_currentState == LevelBase.GameState.InProgress)
            {
                if (m_hasBot)
                {
                    if (m_playerScore >= m_aimScoreForBot)
                        OnComplete();

                    if (m_botScore >= m_aimScoreForBot)
                    {
                        m_timer.Pause();
                        LoseLevelBot();
                    }

                    m_loseLevelLocked = false;
                }
                else
                    base.CheckComplete();
            }
        }

        /// <summary>
        /// Sets the state to Win first, so that later CheckComplete calls do nothing. Then it
        /// removes fog, stops the bot, resets the cursor and records whether this was a bot level
        /// before the base completes.
        /// </summary>
        public override void OnComplete()
        {
            m_currentState = LevelBase.GameState.Win;
            // Hide mask
            if (m_currentLevelModel.IsFog)
            {
                DisableDark();
            }

            // стоп бот
            if (m_hasBot)
                ApplicationContainer.Instance.EventHolder.OnBotStop();

            ApplicationContainer.Instance.SetDefaultCursor();

            m_levelData.IsBot = m_hasBot;

            base.OnComplete();
        }

        private void LoseLevelBot()
        {
            LoseLevel(true);
        }

        /// <summary>
        /// Resumes only the main timer and does not call the base.
        /// </summary>
        protected override void OnResum()
        {
            m_timer.Resume();
        }

        /// <summary>
        /// Bot matches do not count as hits.
        /// </summary>
        private void HitcountIncreace(bool isBot)
        {
            if (!isBot)
                m_hitCount++;
        }

        /// <summary>
        /// Extends a bot duel by bringing stored groups back. It takes them from the front of
        /// storage, raises the aim and rebuilds them through the builder. Panel levels fill empty
        /// slots or queue the groups as blocked, and plain levels append them. Z order is then
        /// reset by list position.
        /// </summary>
        protected override void ProlongBot()
        {
            base.ProlongBot();

            List<HO_Element[]> newPairs;
            if (m_currentLevelModel.Type == "bigsmall")
            {
                // Bigsmall takes an even count of up to RESTORE_LEVEL_PAIRS × 4 groups and adds a
                // quarter of it to the aim. Example: with the constant at 2 and 10 stored groups,
                // it takes 8 groups and the aim rises by 2.
                newPairs = m_storage.GetRange(0, Mathf.Min(ApplicationContainer.Instance.GlobalConst.RESTORE_LEVEL_PAIRS * 4, m_storage.Count / 2 * 2));
                m_aimScoreForBot += newPairs.Count / 4;
            }
            else
            {
                // Other modes take up to RESTORE_LEVEL_PAIRS × 2 groups and add half of that to
                // the aim. Example: with the constant at 3 and 4 stored groups, it takes 4 groups
                // and the aim rises by 2.
                newPairs = m_storage.GetRange(0, Mathf.Min(ApplicationContainer.Instance.GlobalConst.RESTORE_LEVEL_PAIRS * 2, m_storage.Count));
                m_aimScoreForBot += newPairs.Count / 2;
            }

            m_storage.RemoveRange(0, newPairs.Count);
            m_builder.ReinitItems(newPairs);

            if (m_currentLevelModel.Word > 0)
            {
                // When the queue is empty, null word slots are filled from the new groups in
                // order, and the whole panel is rebuilt. This assumes there are at least as many
                // new groups as null slots.
                if (m_instants.Count == 0)
                {
                    // добавляем новые пары в панель слов
                    for (int i = 0; i < m_currentObjectives.Count; i++)
                    {
                        if (m_currentObjectives[i] == null)
                        {
                            m_currentObjectives[i] = newPairs[0];
                            newPairs.RemoveAt(0);
                        }
                    }

                    List<string> wordsList = new List<string>();

                    foreach (HO_Element[] currentPair in m_currentObjectives)
                    {
                        string name = currentPair[0].SpriteRenderer.sprite.name.Split(' ')[0];
                        string log = I2.Loc.LocalizationManager.GetTranslation($"Tools/{name}");
                        wordsList.Add(log != null ? log : name);
                        foreach (HO_Element el in currentPair)
                            el.IsBlocked = false;
                    }

                    ApplicationContainer.Instance.EventHolder.FillWordsPanels(wordsList);
                }

                // New groups left over after slot filling wait in the queue, blocked until a slot
                // frees.
                foreach (HO_Element[] pair in newPairs)
                {
                    pair[0].IsBlocked = true;
                    pair[1].IsBlocked = true;
                    if (pair.Length == 3)
                        pair[2].IsBlocked = true;
                }

                m_instants.AddRange(newPairs);

                // Objectives get the top layers, and queued groups continue the sequence after
                // them.
                for (int i = 0; i < m_currentObjectives.Count; i++)
                {
                    SetElementZ(m_currentObjectives[i], i);
                }
                for (int i = 0; i < m_instants.Count; i++)
                {
                    SetElementZ(m_instants[i], m_currentObjectives.Count + i);
                }
            }
            else if (m_currentLevelModel.Siluet > 0)
            {
                // Silhouette slots are refilled and the panel rebuilt in the same way as word
                // slots.
                if (m_instants.Count == 0)
                {
                    // добавляем новые пары в панель силуэтов
                    for (int i = 0; i < m_currentObjectives.Count; i++)
                    {
                        if (m_currentObjectives[i] == null)
                        {
                            m_currentObjectives[i] = newPairs[0];
                            newPairs.RemoveAt(0);
                        }
                    }

                    List<Sprite> siluetPanelList = new List<Sprite>();

                    foreach (HO_Element[] currentPair in m_currentObjectives)
                    {
                        siluetPanelList.Add(currentPair[0].SpriteRenderer.sprite);
                        foreach (HO_Element el in currentPair)
                            el.IsBlocked = false;
                    }

                    ApplicationContainer.Instance.EventHolder.FillSiluetPanels(siluetPanelList);
                }

                foreach (HO_Element[] pair in newPairs)
                {
                    pair[0].IsBlocked = true;
                    pair[1].IsBlocked = true;
                    if (pair.Length == 3)
                        pair[2].IsBlocked = true;
                }

                m_instants.AddRange(newPairs);

                for (int i = 0; i < m_currentObjectives.Count; i++)
                {
                    SetElementZ(m_currentObjectives[i], i);
                }
                for (int i = 0; i < m_instants.Count; i++)
                {
                    SetElementZ(m_instants[i], m_currentObjectives.Count + i);
                }
            }
            else
            {
                // On plain levels the restored groups become objectives right away, without
                // blocking.
                m_currentObjectives.AddRange(newPairs);

                for (int i = 0; i < m_currentObjectives.Count; i++)
                {
                    SetElementZ(m_currentObjectives[i], i);
                }
            }

            ApplicationContainer.Instance.EventHolder.OnBombActive(Vector3.zero);
            ApplicationContainer.Instance.EventHolder.SetBotUI(m_playerScore, m_botScore, m_aimScoreForBot);
        }

        /// <summary>
        /// Z в зависимости от положения в списке
        /// </summary>
        /// <param name="pair"></param>
        /// <param name="index"></param>
        private void SetElementZ(HO_Element[] pair, int index)
        {
            // The z value is TopZ − index × StepZ. Index 0 sits at TopZ and index 2 at TopZ − 2 ×
            // StepZ, so each list position gets its own layer.
            pair[0].transform.localPosition = new Vector3(pair[0].transform.localPosition.x, pair[0].transform.localPosition.y, m_builder.TopZ - index * m_builder.StepZ);
            pair[1].transform.localPosition = new Vector3(pair[1].transform.localPosition.x, pair[1].transform.localPosition.y, m_builder.TopZ - index * m_builder.StepZ);
            if (pair.Length > 2)
                pair[2].transform.localPosition = new Vector3(pair[2].transform.localPosition.x, pair[2].transform.localPosition.y, m_builder.TopZ - index * m_builder.StepZ);
        }

        /// <summary>
        /// Adds this level's effects to the base score. While a tutorial runs it advances or
        /// completes several tutorials. It brightens the fog light up to factor 5, then raises the
        /// side's score and sends the new value.
        /// </summary>
        protected override void CalculateScore(bool isBot)
        {
            base.CalculateScore(isBot);

            if (ApplicationContainer.Instance.TutorialController.IsActive)
            {
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_HEAP, 0);
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_DOUBLEHEAP, 0);
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_COLOR, 0);

                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_STAYING, 0);
                // The first-level tutorial advances before step 5 and completes from step 5 on.
                if (ApplicationContainer.Instance.TutorialController.CurrentTutorialStepIndex < 5)
                    ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FIRSTLEVEL, 0);
                else ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FIRSTLEVEL, 0);
            }

            // Затенение
            if (m_currentLevelModel.IsFog)
            {
                if (m_darkFactor < 5)
                {
                    m_darkFactor++;
                    ScaleDarkLight(m_darkFactor);
                }
            }

            if (isBot)
                ApplicationContainer.Instance.EventHolder.OnChangeBotScore(++m_botScore);
            else
                ApplicationContainer.Instance.EventHolder.OnChangePlayerScore(++m_playerScore);
        }

        /// <summary>
        /// A missed combo resets the fog light to its smallest size.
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
        /// Moves items into fixed world positions for a tutorial that has not been seen yet and
        /// starts it. At most one tutorial from the first chain starts, checked in order. The
        /// staying tutorial and the first-level or triple-wild layouts are checked on their own.
        /// </summary>
        private void PrepareTutorial()
        {
            if (m_currentLevelModel.LevelNumber == ApplicationContainer.Instance.GlobalConst.TUTOR_CBOOST_LEVEL[ConsumableLevelBoostType.FreezeTime]
                && ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_TIMEFREEZE, 0) == 0)
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_TIMEFREEZE, 0);
            else if (m_currentLevelModel.LevelNumber == ApplicationContainer.Instance.GlobalConst.TUTOR_CBOOST_LEVEL[ConsumableLevelBoostType.LineHint]
                && ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_LINEHINT, 0) == 0)
            {
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_LINEHINT, 0);
                // The line-hint layout places elements of the first three objectives, so at least
                // three objectives must exist.
                m_currentObjectives[0][0].transform.position = new Vector3(-1, 1, m_currentObjectives[0][0].transform.position.z);
                m_currentObjectives[0][1].transform.position = new Vector3(2, 0, m_currentObjectives[0][1].transform.position.z);
                m_currentObjectives[1][0].transform.position = new Vector3(1, 1, m_currentObjectives[1][0].transform.position.z);
                m_currentObjectives[1][1].transform.position = new Vector3(-2, 0, m_currentObjectives[1][1].transform.position.z);
                m_currentObjectives[2][0].transform.position = new Vector3(2, 0, m_currentObjectives[1][0].transform.position.z);
                m_currentObjectives[2][1].transform.position = new Vector3(-1, 1, m_currentObjectives[1][1].transform.position.z);
            }
            else if (m_currentLevelModel.IsHeap && !m_currentLevelModel.IsDouble
                && ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_HEAP, 0) == 0)
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_HEAP, 0);
            else if (m_currentLevelModel.IsHeap && m_currentLevelModel.IsDouble
                && ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_DOUBLEHEAP, 0) == 0)
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_DOUBLEHEAP, 0);

            else if (m_currentLevelModel.CountOfBombs > 0 && ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_DYNAMITE, 0) == 0)
            {
                // The dynamite tutorial moves the first bomb to the centre, keeping its z.
                m_builder.GetBombList()[0].transform.localPosition = new Vector3(0, 0, m_builder.GetBombList()[0].transform.localPosition.z);
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_DYNAMITE, 0);
            }
            else if (m_currentLevelModel.CountOfLeaves > 0 && ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_LEAVES, 0) == 0)
            {
                m_leavesList[0].transform.localPosition = new Vector3(0, 0, m_leavesList[0].transform.localPosition.z);
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_LEAVES, 0);
            }
            else if (m_currentLevelModel.IsColor && ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_COLOR, 0) == 0)
            {
                m_currentObjectives[0][0].transform.position = new Vector3(-1, 1, m_currentObjectives[0][0].transform.position.z);
                m_currentObjectives[0][1].transform.position = new Vector3(2, 0, m_currentObjectives[0][1].transform.position.z);
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_COLOR, 0);
            }

            // This check is outside the earlier chain, so the staying tutorial can start alongside
            // another one.
            if (m_currentLevelModel.IsStaying && ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_STAYING, 0) == 0)
            {
                m_currentObjectives[0][0].transform.position = new Vector3(-2, 1.5f, m_currentObjectives[0][0].transform.position.z);
                m_currentObjectives[0][1].transform.position = new Vector3(0.5f, 0, m_currentObjectives[0][1].transform.position.z);
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_STAYING, 0);
            }

            if (ApplicationContainer.Instance.TutorialController.IsActive && ApplicationContainer.Instance.TutorialController.CurrentTutorialName == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FIRSTLEVEL)
            {
                m_currentObjectives[0][0].transform.position = new Vector3(-1, 1, m_currentObjectives[0][0].transform.position.z);
                m_currentObjectives[0][1].transform.position = new Vector3(2, 0, m_currentObjectives[0][1].transform.position.z);
                m_currentObjectives[1][0].transform.position = new Vector3(1, 1, m_currentObjectives[1][0].transform.position.z);
                m_currentObjectives[1][1].transform.position = new Vector3(-2, 0, m_currentObjectives[1][1].transform.position.z);
            }
            else if (ApplicationContainer.Instance.TutorialController.IsActive && ApplicationContainer.Instance.TutorialController.CurrentTutorialName == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_TRIPPLEWILD)
            {
                m_currentObjectives[0][0].transform.position = new Vector3(-1, 1, m_currentObjectives[0][0].transform.position.z);
                m_currentObjectives[0][1].transform.position = new Vector3(2, 0, m_currentObjectives[0][1].transform.position.z);
            }
        }

        /// <summary>
        /// While a tutorial is active, pauses the timer and advances every tutorial that might be
        /// waiting for the level to load. Only one mode-specific tutorial from the chain is
        /// advanced.
        /// </summary>
        private void TutorialStep()
        {
            if (ApplicationContainer.Instance.TutorialController.IsActive)
            {
                m_timer.Pause();
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FIRSTLEVEL, 0);
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_TIMEFREEZE, 0);
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_LINEHINT, 0);
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_MAXCOMBO, 0);

                if (m_currentLevelModel.IsHeap && !m_currentLevelModel.IsDouble
                    && ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_HEAP, 0) == 0)
                    ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_HEAP, 0);
                else if (m_currentLevelModel.IsHeap && m_currentLevelModel.IsDouble
                    && ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_DOUBLEHEAP, 0) == 0)
                    ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_DOUBLEHEAP, 0);
                else if (m_currentLevelModel.CountOfBombs > 0)
                    ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_DYNAMITE, 0);
                else if (m_currentLevelModel.CountOfLeaves > 0)
                    ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_LEAVES, 0);
                else if (m_currentLevelModel.IsColor)
                    ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_COLOR, 0);
                else if (m_currentLevelModel.IsStaying)
                    ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_STAYING, 0);
            }
        }

        /// <summary>
        /// Handles tutorial step changes. It pauses both timers while a step is shown and resumes
        /// them when it closes, except for the time-freeze tutorial. Then it highlights the objects
        /// for that tutorial's step index. After any step closes on a level other than 0, it offers
        /// the first-entry hint.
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
                else if (name != ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_TIMEFREEZE)
                {
                    m_timer.Resume();
                    m_timerCombo.Resume();
                }
            }

            if (name == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_HEAP)
            {
                if (isActive)
                {
                    ApplicationContainer.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject> { m_currentObjectives[0][0].gameObject, m_currentObjectives[0][1].gameObject });
                    if (index == 3)
                        ApplicationContainer.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject> { m_currentObjectives[0][0].gameObject, m_currentObjectives[0][1].gameObject }, true);
                }
            }
            else if (name == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_DOUBLEHEAP)
            {
                if (isActive)
                {
                    if (index == 1)
                        ApplicationContainer.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject> { m_currentObjectives[0][0].gameObject });
                    else if (index == 2)
                        ApplicationContainer.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject> { m_currentObjectives[0][1].gameObject });
                    else if (index == 3)
                    {
                        ApplicationContainer.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject> { m_currentObjectives[0][0].gameObject, m_currentObjectives[0][1].gameObject });
                        ApplicationContainer.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject> { m_currentObjectives[0][0].gameObject, m_currentObjectives[0][1].gameObject }, true);
                    }
                }
            }
            else if (name == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_DYNAMITE && isActive && index == 1)
            {
                ApplicationContainer.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject> { m_builder.GetBombList()[0].gameObject });
                ApplicationContainer.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject> { m_builder.GetBombList()[0].gameObject }, true);
            }
            else if (name == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_LEAVES && isActive && index == 1)
            {
                ApplicationContainer.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject> { m_leavesList[0].gameObject });
            }
            else if (name == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FIRSTLEVEL)
            {
                if (isActive && (index == 3 || index == 5))
                {
                    ApplicationContainer.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject> { m_currentObjectives[0][0].gameObject, m_currentObjectives[0][1].gameObject });
                    ApplicationContainer.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject> { m_currentObjectives[0][0].gameObject, m_currentObjectives[0][1].gameObject }, true);
                }
            }
            else if (name == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_COLOR)
            {
                if (isActive && index == 1)
                {
                    ApplicationContainer.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject> { m_currentObjectives[0][0].gameObject, m_currentObjectives[0][1].gameObject });
                    ApplicationContainer.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject> { m_currentObjectives[0][0].gameObject, m_currentObjectives[0][1].gameObject }, true);
                }
            }
            else if (name == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_STAYING)
            {
                if (isActive)
                {
                    if (index == 1)
                    {
                        ShowHintCircleWithoutAnim();
                        ApplicationContainer.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject> { m_currentObjectives[0][0].gameObject, m_currentObjectives[0][1].gameObject });
                        ApplicationContainer.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject> { m_currentObjectives[0][0].gameObject, m_currentObjectives[0][1].gameObject }, true);
                    }

                    // Step 2 of the staying tutorial highlights the most recently added fake item,
                    // so m_fakeItems must not be empty.
                    if (index == 2)
                        ApplicationContainer.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject> { m_fakeItems.Last().gameObject });
                }
            }
            else if (name == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_LEVELBOT)
            {
                // Step 0 of the bot tutorial pauses the bot and shows the fog at once, with no
                // fade, with the light over the bot pointer. Closing the step hides it again.
                if (index == 0)
                {
                    if (isActive)
                    {
                        ApplicationContainer.Instance.EventHolder.OnBotWait();
                        Vector3 pointerPos = m_botController.BotPointerPosition();
                        m_darkLighter.position = new Vector3(pointerPos.x, pointerPos.y, m_darkLighter.position.z);
                        m_mask.SetActive(true);
                        m_darkEnabled = true;
                        m_darkLayer.transform.parent.gameObject.SetActive(true);
                        m_darkLayer.color = new Vector4(0, 0, 0, m_darkDensity);
                        m_darkCircle.color = new Vector4(0, 0, 0, m_darkDensity);
                    }
                    else
                    {
                        m_mask.SetActive(false);
                        m_darkEnabled = false;
                        m_darkLayer.transform.parent.gameObject.SetActive(false);
                        m_darkLayer.color = Vector4.zero;
                        m_darkCircle.color = Vector4.zero;
                    }
                }
                // The bot resumes when step 2 of its tutorial closes.
                if (index == 2 && !isActive)
                    ApplicationContainer.Instance.EventHolder.OnBotResume();
            }
            else if (name == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_TRIPPLEWILD)
            {
                if (isActive && index == 4)
                {
                    ApplicationContainer.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject> { m_currentObjectives[0][0].gameObject });
                    ApplicationContainer.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject> { m_currentObjectives[0][0].gameObject }, true);
                }
            }

            // подсказки
            if (!isActive && m_currentLevelModel.LevelNumber != 0)
                ShowHintHelp();
        }

        /// <summary>
        /// Subscribed to the bomb-done event. A timer is created only on moving levels. An existing
        /// timer is paused and a new random move is scheduled.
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
        /// Schedules one random move after 1 second. The callback picks an index across objectives
        /// plus, when m_randomMoveTrash is set, fake items. For example, with 5 objectives and 3
        /// fakes, a roll of 6 picks m_fakeItems[1]. Each finished or skipped move schedules the
        /// next.
        /// </summary>
        private void RandomMoveItem()
        {
            if (m_currentObjectives.Count == 0)
                return;
            m_timeRundomMove.Initialize(1, () =>
                {
                    if (m_currentObjectives.Count == 0)
                        return;
                    HO_Element item = null;
                    int rnd;
                    if (m_randomMoveTrash)
                        rnd = Random.Range(0, m_currentObjectives.Count + m_fakeItems.Count);
                    else
                        rnd = Random.Range(0, m_currentObjectives.Count);
                    if (rnd >= m_currentObjectives.Count)
                        item = m_fakeItems[rnd - m_currentObjectives.Count];
                    else if (m_currentObjectives[rnd] != null)
                        item = m_currentObjectives[rnd][Random.Range(0, m_currentObjectives[rnd].Length)];
                    else
                    {
                        // A null objective slot reschedules the move instead of moving anything.
                        RandomMoveItem();
                        return;
                    }

                    Vector3 targetPosition = GetAreaSafePosition(item);
                    // Active items and items hidden in the hierarchy are skipped and another move
                    // is scheduled. The other items slide over 1 second to a safe position,
                    // keeping their z.
                    if (item.IsActive || !item.gameObject.activeInHierarchy)
                    {
                        m_timeRundomMove.Pause();
                        RandomMoveItem();
                    }
                    else
                        item.SinusMoveTo(new Vector3(targetPosition.x, targetPosition.y, item.transform.localPosition.z), 1, () =>
                        {
                            m_timeRundomMove.Pause();
                            RandomMoveItem();
                        });
                });
        }

        /// <summary>
        /// Moves one item to a random builder position. When the item is active or no objectives
        /// remain, onFinish is still called, so chained moves and the restart go on.
        /// </summary>
        private void RandomMoveItem(LevelItem itemToMove, Action onFinish)
        {
            if (itemToMove.IsActive || m_currentObjectives.Count == 0)
            {
                if (onFinish != null)
                    onFinish();
                return;
            }
            Vector3 targetPosition = m_builder.GetRandomPosition(itemToMove.transform.localPosition.z);
            itemToMove.SinusMoveTo(targetPosition, 1, onFinish);
        }

        /// <summary>
        /// Passed to the builders as a delegate, so each crystal gets a random sprite from the
        /// pool.
        /// </summary>
        private Sprite GetCristalSprite()
        {
            return m_spriteCristal[Random.Range(0, m_spriteCristal.Count)];
        }

        /// <summary>
        /// Destroys items and resets the cursor, then unsubscribes events before the base unloads.
        /// </summary>
        public override void UnloadData()
        {
            ApplicationContainer.Instance.EventHolder.OnDestroyItem();
            ApplicationContainer.Instance.SetDefaultCursor();
            UninitEvents();

            base.UnloadData();
        }

        /// <summary>
        /// The builder checks the position against the level areas.
        /// </summary>
        public override Vector2 GetAreaSafePosition(LevelItem element)
        {
            return m_builder.GetCheckedPosition(element);
        }

        protected override LevelExitDataContainer GetLevelExitData()
        {
            int pairsCount = m_currentLevelModel.BotSpeed > 0 ? m_aimScoreForBot : m_currentLevelModel.PairCount;
            return null;
        }

        /// <summary>
        /// Moves the fog light a fraction of the way toward the mouse on every frame, at z 200.
        /// Because this is a do-while loop, it runs at least one frame and ends after the first
        /// frame in which m_darkEnabled is false.
        /// </summary>
        private IEnumerator CursorFollow()
        {
            do
            {
                m_darkLighter.position = Vector3.Lerp(m_darkLighter.position, new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, 200), m_darkLighterFollowSpeed);

                yield return null;
            }
            while (m_darkEnabled);
        }
    }
}
