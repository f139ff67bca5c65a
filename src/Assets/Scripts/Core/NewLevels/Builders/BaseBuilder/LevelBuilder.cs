/*
 * Turns a level description (LevelModel) and its difficulty table (DifficultyModel) into a
 * playable scene by filling one shared LevelDataModel. Build first copies timing, boost and score
 * data into the model. It then picks a type-specific builder by the exact type string, and that
 * builder creates the level items from sprites and item factories. Bombs, leaves, bot, owned
 * boosts, TopZ, timed-event progress, tutorial and the pre-level sequence are layered on
 * afterwards, in that order. The bomb and leaf steps read the items the type builder has just
 * stored, so the type build has to come first. The constructor subscribes two query events so
 * other code can read the model and the level number, and Dispose removes them.
 */
using System;
using System.Collections.Generic;
using System.Tools.AdsBurst.Models.AddTime;
using System.Tools.AdsBurst.Models.Doublescore;
using System.Tools.AdsBurst.Models.Magnete;
using System.Tools.AdsBurst.Models.Wildcart;
using System.Tools.AdsBurst.Service;
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Core.NewLevels.GameLogicTools;
using Assets.Scripts.Core.NewLevels.Items;
using static Assets.Scripts.Core.NewLevels.Items.Card;
using static Assets.Scripts.Core.NewLevels.Items.LevelItem;
using static Assets.Scripts.Core.NewLevels.Items.MemoriesCard;
using static Assets.Scripts.Core.NewLevels.Items.LevelItemBombs;
using static Assets.Scripts.Core.NewLevels.Items.LevelItemLeaf;
using static Assets.Scripts.Core.NewLevels.Items.LevelItemTransform;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Difficulty;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.SequenceHandlers;
using Assets.Scripts.System.SequenceHandlers.PreLevelSequence;
using UI.Panel;
using UI.Panel.InGamePanel;
using UnityEngine;

namespace Assets.Scripts.Core.NewLevels.Builders.BaseBuilder
{
    /// <summary>
    /// Build writes into the injected LevelDataModel instead of creating a new one. Type flags such
    /// as IsHalves, IsWord, IsTransform, IsTrain, IsMoving or IsBot are only ever set to true by
    /// this class, never to false.
    /// </summary>
    public class LevelBuilder : ILevelBuilder, IDisposable
    {
        /// <summary>
        /// Threshold for the leaf step, which anchors on the last item whose ID is greater than
        /// this value. Bombs are looked up by ID -1, and "real" level items elsewhere in Build are
        /// those with ID above 0.
        /// </summary>
        private const int REGULAR_ITEM_ID = 1;

        private FactoryItem                m_factoryItem;
        private FactoryItemBombs           m_factoryItemBombs;
        private ResourceLevelService       m_resourceLevelService;
        private RandomPosForItemService    m_randomPosForItemService;
        private LevelDataModel             m_levelDataModel;
        private RandomRotateItemService    m_randomRotateItemService;
        private LeveServicesUpdater        m_levelServiceUpdater;
        private FactoryItemLeaf            m_factoryLeaf;
        private CellService                m_cellService;
        private WordSiluetLevelService     m_wordSiluetLevelService;
        private FactoryItemTransform       m_factoryItemTransform;
        private TutorialLevelHandler       m_tutorialLevelHandler;
        private FactoryItemCard            m_factoryItemCard;
        private FactoryItemMemoriesCard    m_factoryItemMemoriesCard;
        private CardStackDataModel         m_cardStackDataModel;
        private GlobalConst                m_globalConstants;
        private InGameSequenceHub          m_inGameSequenceHub;
        private LevelTimerService          m_levelTimerService;

        /// <summary>
        /// Used only in Build. Each boost the player already owns switches off the matching
        /// ad-offered boost through this service.
        /// </summary>
        private AdsBurstService m_adsBoostservice;

        /// <summary>
        /// Stores every dependency and then subscribes to the query events, so the instance answers
        /// them from construction until Dispose. ApplicationContainer.Instance must already exist
        /// here, because InitEvents dereferences it without a check. The parameter
        /// factoryMovingService is the LeveServicesUpdater that every Init...Service call below
        /// goes through.
        /// </summary>
        public LevelBuilder(FactoryItem factoryItem, ResourceLevelService resourceLevelService,
            RandomPosForItemService randomPosForItemService, LevelDataModel levelDataModel,
            RandomRotateItemService randomRotateItemService, LeveServicesUpdater factoryMovingService,
            FactoryItemBombs factoryItemBombs, FactoryItemLeaf factoryleaf, CellService cellService,
            WordSiluetLevelService wordSiluetLevelService, FactoryItemTransform factoryItemTransform,
            TutorialLevelHandler tutorialLevelHandler, FactoryItemCard factoryItemCard,
            FactoryItemMemoriesCard factoryItemMemoriesCard, CardStackDataModel cardStackDataModel,
            GlobalConst globalConst, InGameSequenceHub inGameSequenceHub, LevelTimerService levelTimerService,
            AdsBurstService adsBurstService)
        {
            m_factoryItem              = factoryItem;
            m_resourceLevelService     = resourceLevelService;
            m_randomPosForItemService  = randomPosForItemService;
            m_levelDataModel           = levelDataModel;
            m_randomRotateItemService  = randomRotateItemService;
            m_levelServiceUpdater      = factoryMovingService;
            m_factoryItemBombs         = factoryItemBombs;
            m_factoryLeaf              = factoryleaf;
            m_cellService              = cellService;
            m_wordSiluetLevelService   = wordSiluetLevelService;
            m_factoryItemTransform     = factoryItemTransform;
            m_tutorialLevelHandler     = tutorialLevelHandler;
            m_factoryItemCard          = factoryItemCard;
            m_factoryItemMemoriesCard  = factoryItemMemoriesCard;
            m_cardStackDataModel       = cardStackDataModel;
            m_globalConstants          = globalConst;
            m_inGameSequenceHub        = inGameSequenceHub;
            m_levelTimerService        = levelTimerService;
            m_adsBoostservice          = adsBurstService;

            // Runs after all fields are assigned, so a handler can never see an unset
            // m_levelDataModel.
            InitEvents();
        }

        /// <summary>
        /// Handler for OnGetLevelDataModelEvent. It returns the shared model in whatever state it
        /// holds, including a partly built one if the event is raised while Build is still running.
        /// </summary>
        private LevelDataModel GetLevelDataModel()
        {
            return m_levelDataModel;
        }

        /// <summary>
        /// Handler for OnGetCurrentLevelEvent. It reflects LevelNumber as soon as Build has
        /// assigned it, which happens before OnLevelStart is raised.
        /// </summary>
        private int GetCurrentLevel()
        {
            return m_levelDataModel.LevelNumber;
        }

        /// <summary>
        /// These are method-group subscriptions on events that return a value. If more than one
        /// builder is subscribed, invoking the event returns the result of the last handler added.
        /// </summary>
        private void InitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnGetLevelDataModelEvent += GetLevelDataModel;
            ApplicationContainer.Instance.EventHolder.OnGetCurrentLevelEvent += GetCurrentLevel;
        }

        /// <summary>
        /// When ApplicationContainer.Instance is already null, nothing is unsubscribed and no
        /// exception is thrown.
        /// </summary>
        private void UnInitEvents()
        {
            if (ApplicationContainer.Instance != null)
            {
                ApplicationContainer.Instance.EventHolder.OnGetLevelDataModelEvent -= GetLevelDataModel;
                ApplicationContainer.Instance.EventHolder.OnGetCurrentLevelEvent -= GetCurrentLevel;
            }
        }

        /// <summary>
        /// Only detaches the two event handlers. Items, services and the data model are left
        /// untouched.
        /// </summary>
        public void Dispose()
        {
            UnInitEvents();
        }

        /// <summary>
        /// Order matters throughout this method. The type builders replace LevelItems, bombs and
        /// leaves are placed relative to those items, and boosts, TopZ and services are set up
        /// afterwards. Finally the pre-level sequence is handed the finished model once the loading
        /// screen finalizes.
        /// </summary>
        public void Build(LevelModel levelModel, DifficultyModel difficultyModel)
        {
            // The level starts paused. Nothing in this method clears IsPause.
            m_levelDataModel.IsPause           = true;
            // Both the total and the remaining time start at the level's configured Time.
            m_levelDataModel.TimeInLevel       = levelModel.Time;
            m_levelDataModel.CurrentTime       = levelModel.Time;
            // Read again in the boost block further down. A null value there simply skips all
            // boost handling.
            m_levelDataModel.NonConsumableLevelBoostType = ApplicationContainer.Instance.ApplicationController.Boosts;
            m_levelDataModel.LevelNumber       = levelModel.LevelNumber;

            // Raised after LevelNumber, time and boosts are in the model but before TypeLevel,
            // Difficulty, score, LoseCount and any items. Handlers that query the model during
            // OnLevelStart see only the first group of values.
            ApplicationContainer.Instance.EventHolder.OnSwitchInGamePanelState(InGamePanelStateType.LevelPanelState);
            ApplicationContainer.Instance.EventHolder.OnLevelStart(levelModel);

            m_levelDataModel.TypeLevel         = levelModel.Type;
            m_levelDataModel.Difficulty        = levelModel.Difficulty;
            m_levelDataModel.TotalScorInLevel  = levelModel.TotalScore;
            // Stored for other consumers. The type builders below query GetLoseCount again
            // themselves and use 0 for cycled levels, so this field does not choose their
            // difficulty settings.
            m_levelDataModel.LoseCount         = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLoseCount(levelModel.LevelNumber);
            m_levelDataModel.Cristal           = levelModel.CristalCount;

            m_levelTimerService.SetLoseCount();

            // Exact, case-sensitive string dispatch. "pairs" and "halves" share BuildPairLevel,
            // which checks the type again to choose halves sprites. "transformation" and
            // "transformationHalves" both reach BuildTransformLevel, which tells them apart the
            // same way. When no string matches, no builder runs and LevelItems keeps its value
            // from before this call.
            if (levelModel.Type == "pairs" || levelModel.Type == "halves")
                BuildPairLevel(levelModel, difficultyModel);
            else if (levelModel.Type == "tripples")
                BuildTripleLevel(levelModel, difficultyModel);
            else if (levelModel.Type == "tripplespairs")
                BuildTriplesPairLevel(levelModel, difficultyModel);
            else if (levelModel.Type == "bigsmall")
                BuildBigSmol(levelModel, difficultyModel);
            else if (levelModel.Type == "transformation")
                BuildTransformLevel(levelModel, difficultyModel);
            else if (levelModel.Type == "transformationHalves")
                BuildTransformLevel(levelModel, difficultyModel);
            else if (levelModel.Type == "transformationBigSmol")
                BuildTransformBigSmolLevel(levelModel, difficultyModel);
            else if (levelModel.Type == "transformationTripples" || levelModel.Type == "transformationTripplesPairs")
                BuildTripleTransformLevel(levelModel, difficultyModel);
            else if (levelModel.Type == "associations")
                BuildAssociationLevel(levelModel, difficultyModel);
            else if (levelModel.Type == "cardspot")
                BuildCardspot(levelModel, difficultyModel);
            else if (levelModel.Type == "memories")
                BuildMemories(levelModel, difficultyModel);
            else if (levelModel.Type == "associativeSeries" || levelModel.Type == "associativeSeriesTriple")
                BuildAssociativeSeriesLevel(levelModel, difficultyModel);
            else if (levelModel.Type == "train" || levelModel.Type == "trainHalf")
                BuildtrainLevel(levelModel, difficultyModel);

            // ITEMS
            if (levelModel.CountOfBombs > 0)
            {
                // Needs LevelItems to be non-empty, because lastPos is the z of whatever item the
                // type builder added last. bombZ starts just below the last item already marked
                // with ID -1, for example z -3.2 gives -3.21, and stays 0 when there is none. The
                // search runs before the new bombs are appended, so it sees only existing items.
                BombBuilder bombBuilder = new BombBuilder(m_factoryItemBombs, m_randomPosForItemService);
                var lastPos = m_levelDataModel.LevelItems[m_levelDataModel.LevelItems.Count - 1].transform.localPosition.z;

                var bombsPos = m_levelDataModel.LevelItems.FindAll(it => it.ID == -1);
                var bombZ = 0f;
                if (bombsPos.Count > 0)
                {
                    bombZ = bombsPos[bombsPos.Count - 1].transform.localPosition.z - 0.01f;
                }

                List<LevelItem> bombList = bombBuilder.BuildBobs(levelModel.CountOfBombs, bombZ, lastPos);
                m_levelDataModel.LevelItems.AddRange(bombList);
                // Runs after AddRange, so the list already contains the new bombs when the bomb
                // service is set up.
                m_levelServiceUpdater.InitBombService();
            }

            if (levelModel.CountOfLeaves > 0)
            {
                // Requires at least one item with ID above REGULAR_ITEM_ID. FindLast returns null
                // otherwise, and reading .transform on it would fail.
                var lastPos = m_levelDataModel.LevelItems.FindLast(it => it.ID > REGULAR_ITEM_ID).transform.localPosition.z;

                // Train and associative-series levels anchor instead on the second-to-last item
                // with ID above 0, pushed 0.5 further. For example, z values ending in -4.0, -4.5
                // give lastPos -4.5. At least two such items are needed. Both flags were set by
                // the type builder earlier in this call.
                if (m_levelDataModel.IsTrain || m_levelDataModel.IsAssociativeSerie)
                {
                    var listItems = m_levelDataModel.LevelItems.FindAll(it => it.ID > 0);
                    lastPos = listItems[listItems.Count - 2].transform.localPosition.z - 0.5f;
                }

                LeafBuilder leafBuilder = new LeafBuilder(m_factoryLeaf, m_cellService);
                // The leaf scale is uniform. On screens whose AspectRatio is at or below
                // IPAD_ASPECT_RATIO it is cut to 70%, so a factor of 2 becomes (1.4, 1.4, 1.4).
                var leafSize = Vector3.one * ApplicationContainer.Instance.GlobalConst.LEAVES_SCALE_FACTOR;

                if (ApplicationContainer.Instance.AspectRatio <= m_globalConstants.IPAD_ASPECT_RATIO)
                {
                    leafSize *= 0.7f;
                }

                // True for every level type that fills a word or silhouette panel or uses
                // series/train layouts. BuildItemLeaf receives it as its last argument.
                var isChangePos = m_levelDataModel.IsAssociation || m_levelDataModel.IsAssociativeSerie ||
                                  m_levelDataModel.IsAssociativeSeriesTriple || m_levelDataModel.IsSiluets ||
                                  m_levelDataModel.IsWord || m_levelDataModel.IsTrain;
                                 
                leafBuilder.BuildItemLeaf(levelModel.CountOfLeaves, leafSize, lastPos, isChangePos);
                m_levelDataModel.Leavs.AddRange(leafBuilder.GetItemLeaves());
                // Called whenever leaves exist, even if the type builder already called
                // InitDrugItemService because CountOfLeaves was above 0.
                m_levelServiceUpdater.InitDrugItemService();
            }
            
            // A positive BotSpeed is the only trigger for bot setup. BuildCardspot uses the same
            // test to decide whether to store bot textures and items.
            if (levelModel.BotSpeed > 0f)
            {
                InitBot(levelModel);
            }

            // Read before the boost block and broadcast further down through OnChangeEraseCount.
            var eraseCount = ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfile.EraseCount;
            
            // Each owned boost does two things: it disables the matching ad-offered boost and it
            // turns the effect on in the model. Flags for boosts that are not owned are left
            // unchanged.
            if (m_levelDataModel.NonConsumableLevelBoostType != null)
            {
                if (m_levelDataModel.NonConsumableLevelBoostType.Contains(NonConsumableLevelBoostType.DoubleScore))
                {
                    m_adsBoostservice.SetActiveAdsBurst<IDoubleBurstAdsModel>(false);
                    m_levelDataModel.IsDoubleScore = true;
                }

                if (m_levelDataModel.NonConsumableLevelBoostType.Contains(NonConsumableLevelBoostType.AddTime))
                {
                    m_adsBoostservice.SetActiveAdsBurst<IAddTimeAdsBurstModel>(false);
                    m_levelDataModel.IsAddExtraTime = true;
                }

                if (m_levelDataModel.NonConsumableLevelBoostType.Contains(NonConsumableLevelBoostType.TrippleWildcard))
                {
                    m_adsBoostservice.SetActiveAdsBurst<IWildcartBurstAdsModel>(false);
                    // The wildcard charge count comes from the feature config while the booster
                    // experiment is active, and from the global constant otherwise.
                    if (ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive)
                    {
                        m_levelDataModel.MaxWildcardActivations =
                            ApplicationContainer.Instance.FeatureConfigManager.Config.StartWildCardCount;
                    }
                    else
                    {
                        m_levelDataModel.MaxWildcardActivations =
                            ApplicationContainer.Instance.GlobalConst.REGULAR_WILD_CARD_CHARGES_COUNT;
                    }
                }

                if (m_levelDataModel.NonConsumableLevelBoostType.Contains(NonConsumableLevelBoostType.Magnet))
                {
                    m_adsBoostservice.SetActiveAdsBurst<IMagneteBurstAdsModel>(false);
                    m_levelDataModel.IsMagnet = true;
                    // Magnet is the only boost here that also starts a service.
                    m_levelServiceUpdater.InitMagneteService();
                }
            }

            // Copied after the type builders have run. Those builders read the colour and
            // black-and-white settings from levelModel directly, not from these fields.
            m_levelDataModel.IsColor = levelModel.IsColor;
            m_levelDataModel.IsBw    = levelModel.IsBlackWhite;
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
            ApplicationContainer.Instance.EventHolder.OnChangeEraseCount(eraseCount);
            // TurnCount is not assigned anywhere in this class. The panel receives whatever value
            // the model already holds.
            ApplicationContainer.Instance.EventHolder.OnChangePairInIngamePanel(m_levelDataModel.TurnCount);

            // TopZ is only written when at least one item has an ID above 0; otherwise it keeps
            // its previous value. The train and series case uses the same second-to-last-minus-0.5
            // rule as the leaf anchor, so it needs at least two such items. Every other type uses
            // the fixed -210.
            var levelItems = m_levelDataModel.LevelItems.FindAll(it => it.ID > 0);
            if (levelItems.Count > 0)
            {
                if (m_levelDataModel.IsTrain || m_levelDataModel.IsAssociativeSerie)
                {
                    m_levelDataModel.TopZ = levelItems[levelItems.Count - 2].transform.localPosition.z - 0.5f;
                }
                else
                {
                    m_levelDataModel.TopZ = -210;
                }
            }

            if (m_levelDataModel.IsCardspot)
            {
                // Started only after the cardspot items and cards are in the model.
                m_levelServiceUpdater.InitCardSpotServices();
            }

            ResetGameEventsProgressSave();

            // Runs after every item, bomb, leaf and service is in place, so the tutorial sees the
            // complete level.
            m_tutorialLevelHandler.PrepareLevelForTutorial();

            // Without a loading screen, the pre-level sequence is not started by this method and
            // IsPause stays true as set above. With one, the lambda runs whenever FinalizeLoading
            // invokes it, not necessarily before Build returns.
            if (ApplicationContainer.Instance.UIController.Loadingscreen != null)
            {
                ApplicationContainer.Instance.UIController.Loadingscreen.FinalizeLoading(() =>
                {
                    // The model and tutorial handler are registered before ActivateSequence and
                    // RunSequence, so the sequence has both when it starts.
                    var preLevelSequence = m_inGameSequenceHub.GetSequence<PreLevelSequenceHandler>();
                    preLevelSequence.RegisterLevelData(m_levelDataModel);
                    preLevelSequence.RegisterCurrentTutorial(m_tutorialLevelHandler);
                    preLevelSequence.ActivateSequence();
                    preLevelSequence.RunSequence();
                });
            }

            // The level ads service is set up only after the player has completed at least one
            // level.
            if (ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() > 0)
            {
                m_levelServiceUpdater.InitLevelAdsService();
            }
        }

        /// <summary>
        /// Lets the first active timed event start counting this level. If there is no hub or no
        /// active timed event, the method does nothing. Of the event types, only Bags and Flowers
        /// are acted on; any other active type is ignored.
        /// </summary>
        private void ResetGameEventsProgressSave()
        {
            GameEventsHub gameEventsHub = ApplicationContainer.Instance.GameEventsHub;

            if (gameEventsHub == null)
            {
                return;
            }
            
            var activeTimedEvent = gameEventsHub.FindFirstActiveTimedEvent();

            if (activeTimedEvent == null)
            {
                return;
            }

            if (activeTimedEvent.Info.Type == GameEventType.Bags)
            {
                (activeTimedEvent as GameEventBags).StartLevel();
            }
            else if (activeTimedEvent.Info.Type == GameEventType.Flowers)
            {
                (activeTimedEvent as GameEventFlowers).StartLevel();
            }
        }

        /// <summary>
        /// Sprite choice follows a fixed precedence: halves type first, then colour, then word,
        /// then the common sprites. The common sprites are concatenated from every group in order,
        /// together with their trash sprites. The colour branch reads only Groups[0] and always
        /// asks for trash sprites with the literal argument 4. The word branch leaves sprites2
        /// null.
        /// </summary>
        private void BuildPairLevel(LevelModel levelModel, DifficultyModel difficultyModel)
        {
            Material material = null;
            if (levelModel.IsBlackWhite)
            {
                material = m_resourceLevelService.GetBWMaterial();
            }

            List<Sprite> sprites      = null;
            List<Sprite> sprites2     = null;
            // currentLevel holds this level's lose count, or 0 for a cycled level. That value
            // picks the ToolsRemovingSettings entry, whose Difficulty is then passed to every
            // sprite query, so losing more often can change which sprites load.
            var          currentLevel = m_levelDataModel.IsCycledLevel  ? 0 : ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLoseCount(levelModel.LevelNumber);
            var          diff         = difficultyModel.GetSettingByLoseCount(difficultyModel.ToolsRemovingSettings, currentLevel).Difficulty;
            if (levelModel.Type == "halves")
            {
                sprites = m_resourceLevelService.GetHalvesSprites(levelModel.Groups[0], diff);
                m_levelDataModel.IsHalves = true;
            }
            else if (levelModel.IsColor)
            {
                sprites  = m_resourceLevelService.GetCollorSprites(levelModel.Groups[0], diff);
                sprites2 = m_resourceLevelService.GetCollorTrashSprites(levelModel.Groups[0], 4);
            }
            else if (levelModel.Word > 0)
            {
                sprites = m_resourceLevelService.GetWordSprites(levelModel.Groups[0], diff, levelModel.IsBlackWhite);
            }
            else
            {
                sprites  = new List<Sprite>();
                sprites2 = new List<Sprite>();
                for (int groupsId = 0; groupsId < levelModel.Groups.Count; groupsId++)
                {
                    sprites.AddRange(m_resourceLevelService.GetCammonSprites(levelModel.Groups[groupsId], diff, levelModel.IsBlackWhite));
                    sprites2.AddRange(m_resourceLevelService.GetCammonTrashSprites(levelModel.Groups[groupsId], diff, levelModel.IsBlackWhite));
                }
            }

            // PairBuilder is not sent a Build call here. Its items are read straight after
            // construction, unlike the transformation, association, cardspot, memories and train
            // builders.
            PairBuilder pairBuilder = new PairBuilder(levelModel, m_factoryItem, sprites,
                m_randomPosForItemService, m_randomRotateItemService, material, m_globalConstants, sprites2);
            m_levelDataModel.LevelItems = pairBuilder.GetLevelItems();
            m_levelDataModel.PairCount  = levelModel.PairCount;
            m_levelDataModel.IsHeap     = levelModel.IsHeap;
            m_levelDataModel.IsDouble   = levelModel.IsDouble;
            m_levelDataModel.IsTripple  = levelModel.IsTripple;

            if (levelModel.IsMoving)
            {
                m_levelDataModel.IsMoving = true;
                m_levelServiceUpdater.InitIsMovingService();
            }

            // Heap levels and levels with leaves need item dragging even when IsStaying is false.
            // IsStaying is only written inside this branch.
            if (levelModel.IsStaying || levelModel.IsHeap || levelModel.CountOfLeaves > 0)
            {
                m_levelDataModel.IsStaying = levelModel.IsStaying;
                m_levelServiceUpdater.InitDrugItemService();
            }

            // Word and silhouette panels are mutually exclusive. When Word is above 0, Siluet is
            // ignored.
            if (levelModel.Word > 0)
            {
                m_levelDataModel.IsWord = true;
                BuildWords(levelModel);
            }
            else if (levelModel.Siluet > 0)
            {
                m_levelDataModel.IsSiluets = true;
                BuildSiluets(levelModel);
            }
        }

        /// <summary>
        /// Follows the same sprite precedence as BuildPairLevel, minus the halves case. It passes
        /// no material and does not copy IsHeap or IsDouble, and heap alone does not start the drag
        /// service.
        /// </summary>
        private void BuildTripleLevel(LevelModel levelModel, DifficultyModel difficultyModel)
        {
            List<Sprite> sprites      = null;
            List<Sprite> sprites2     = null;
            var          currentLevel = m_levelDataModel.IsCycledLevel ? 0 : ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLoseCount(levelModel.LevelNumber);
            var          diff         = difficultyModel.GetSettingByLoseCount(difficultyModel.ToolsRemovingSettings, currentLevel).Difficulty;
            if (levelModel.IsColor)
            {
                sprites  = m_resourceLevelService.GetCollorSprites(levelModel.Groups[0], diff);
                sprites2 = m_resourceLevelService.GetCollorTrashSprites(levelModel.Groups[0], 4);
            }
            else if (levelModel.Word > 0)
            {
                sprites = m_resourceLevelService.GetWordSprites(levelModel.Groups[0], diff, levelModel.IsBlackWhite);
            }
            else
            {
                sprites  = new List<Sprite>();
                sprites2 = new List<Sprite>();
                for (int groupsId = 0; groupsId < levelModel.Groups.Count; groupsId++)
                {
                    sprites.AddRange(m_resourceLevelService.GetCammonSprites(levelModel.Groups[groupsId], diff, levelModel.IsBlackWhite));
                    sprites2.AddRange(m_resourceLevelService.GetCammonTrashSprites(levelModel.Groups[groupsId], diff, levelModel.IsBlackWhite));
                }
            }

            TripleBuilder tripleBuilder = new TripleBuilder(levelModel, m_factoryItem, sprites,
                m_randomPosForItemService, m_randomRotateItemService, sprites2);
            m_levelDataModel.LevelItems = tripleBuilder.GetLevelItems();
            m_levelDataModel.PairCount  = levelModel.PairCount;
            m_levelDataModel.IsTripple  = levelModel.IsTripple;

            if (levelModel.IsMoving)
            {
                m_levelDataModel.IsMoving = true;
                m_levelServiceUpdater.InitIsMovingService();
            }

            if (levelModel.IsStaying || levelModel.CountOfLeaves > 0)
            {
                m_levelDataModel.IsStaying = levelModel.IsStaying;
                m_levelServiceUpdater.InitDrugItemService();
            }

            if (levelModel.Word > 0)
            {
                m_levelDataModel.IsWord = true;
                BuildWords(levelModel);
            }
            else if (levelModel.Siluet > 0)
            {
                m_levelDataModel.IsSiluets = true;
                BuildSiluets(levelModel);
            }
        }

        /// <summary>
        /// Identical flow to BuildTripleLevel, except that items come from TriplesPairBuilder.
        /// "tripplespairs" levels take this path.
        /// </summary>
        private void BuildTriplesPairLevel(LevelModel levelModel, DifficultyModel difficultyModel)
        {
            List<Sprite> sprites      = null;
            List<Sprite> sprites2     = null;
            var          currentLevel = m_levelDataModel.IsCycledLevel ? 0 : ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLoseCount(levelModel.LevelNumber);
            var          diff         = difficultyModel.GetSettingByLoseCount(difficultyModel.ToolsRemovingSettings, currentLevel).Difficulty;

            if (levelModel.IsColor)
            {
                sprites  = m_resourceLevelService.GetCollorSprites(levelModel.Groups[0], diff);
                sprites2 = m_resourceLevelService.GetCollorTrashSprites(levelModel.Groups[0], 4);
            }
            else if (levelModel.Word > 0)
            {
                sprites = m_resourceLevelService.GetWordSprites(levelModel.Groups[0], diff, levelModel.IsBlackWhite);
            }
            else
            {
                sprites  = new List<Sprite>();
                sprites2 = new List<Sprite>();
                for (int groupsId = 0; groupsId < levelModel.Groups.Count; groupsId++)
                {
                    sprites.AddRange(m_resourceLevelService.GetCammonSprites(levelModel.Groups[groupsId], diff, levelModel.IsBlackWhite));
                    sprites2.AddRange(m_resourceLevelService.GetCammonTrashSprites(levelModel.Groups[groupsId], diff, levelModel.IsBlackWhite));
                }
            }

            TriplesPairBuilder triplesPairBuilder = new TriplesPairBuilder(levelModel, m_factoryItem, sprites,
                m_randomPosForItemService, m_randomRotateItemService, sprites2);
            m_levelDataModel.LevelItems = triplesPairBuilder.GetLevelItems();
            m_levelDataModel.PairCount  = levelModel.PairCount;
            m_levelDataModel.IsTripple  = levelModel.IsTripple;

            if (levelModel.IsMoving)
            {
                m_levelDataModel.IsMoving = true;
                m_levelServiceUpdater.InitIsMovingService();
            }

            if (levelModel.IsStaying || levelModel.CountOfLeaves > 0)
            {
                m_levelDataModel.IsStaying = levelModel.IsStaying;
                m_levelServiceUpdater.InitDrugItemService();
            }

            if (levelModel.Word > 0)
            {
                m_levelDataModel.IsWord = true;
                BuildWords(levelModel);
            }
            else if (levelModel.Siluet > 0)
            {
                m_levelDataModel.IsSiluets = true;
                BuildSiluets(levelModel);
            }
        }

        /// <summary>
        /// Transformation sprites come as a dictionary keyed by string. Colour takes precedence,
        /// then the "transformationHalves" type, then the default set. This builder must be sent
        /// Build before GetLevelItems returns anything useful.
        /// </summary>
        private void BuildTransformLevel(LevelModel levelModel, DifficultyModel difficultyModel)
        {
            Material material = null;
            // The black-and-white material is used for every black-and-white level, whether or not
            // it is also heap and double.
            if ((levelModel.IsHeap && levelModel.IsDouble && levelModel.IsBlackWhite) || levelModel.IsBlackWhite)
            {
                material = m_resourceLevelService.GetBWMaterial();
            }

            var                 currentLevel = m_levelDataModel.IsCycledLevel ? 0 : ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLoseCount(levelModel.LevelNumber);
            var                 diff         = difficultyModel.GetSettingByLoseCount(difficultyModel.ToolsRemovingSettings, currentLevel).Difficulty;
            Dictionary<string, List<Sprite>> sprites;
            if (levelModel.IsColor)
            {
                sprites = m_resourceLevelService.GetTranformColorSprits(diff);
            }
            else if (levelModel.Type == "transformationHalves")
            {
                sprites = m_resourceLevelService.GetTranformHalvtsSprits(diff);
                m_levelDataModel.IsHalves = true;
            }
            else
            {
                sprites = m_resourceLevelService.GetTranformSprits(diff);
            }

            TransformationBuilder transformationBuilder = new TransformationBuilder(levelModel,
                m_factoryItemTransform, sprites, m_randomPosForItemService, m_randomRotateItemService, m_factoryItem,
                material);
            transformationBuilder.Build();
            m_levelDataModel.LevelItems        = transformationBuilder.GetLevelItems();
            m_levelDataModel.PairCount         = levelModel.PairCount;
            // The transform service is initialised before IsTransform is set to true in the model.
            m_levelServiceUpdater.InitLevelTransfornService();
            m_levelDataModel.IsTransform       = true;
            m_levelDataModel.IsHeap            = levelModel.IsHeap;
            m_levelDataModel.IsTripple         = levelModel.IsTripple;

            // Transformation levels also need dragging for heap and double layouts, not only for
            // staying items or leaves.
            if (levelModel.IsStaying || levelModel.CountOfLeaves > 0 || levelModel.IsHeap || levelModel.IsDouble)
            {
                m_levelDataModel.IsStaying = levelModel.IsStaying;
                m_levelServiceUpdater.InitDrugItemService();
            }

            if (levelModel.IsMoving)
            {
                m_levelDataModel.IsMoving = true;
                m_levelServiceUpdater.InitIsMovingService();
            }
        }

        /// <summary>
        /// Always uses the default transformation sprites with no colour or halves variant and no
        /// material. It also marks the level as both transform and big/small, and never starts the
        /// moving service.
        /// </summary>
        private void BuildTransformBigSmolLevel(LevelModel levelModel, DifficultyModel difficultyModel)
        {
            var currentLevel =
                m_levelDataModel.IsCycledLevel ? 0 : ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLoseCount(levelModel.LevelNumber);
            var diff  = difficultyModel.GetSettingByLoseCount(difficultyModel.ToolsRemovingSettings, currentLevel).Difficulty;

            var sprites = m_resourceLevelService.GetTranformSprits(diff);
            TransformationBigSmolBuilder transformationBigSmolBuilder = new TransformationBigSmolBuilder(levelModel,
                m_factoryItemTransform, sprites, m_randomPosForItemService, m_randomRotateItemService, m_factoryItem);
            transformationBigSmolBuilder.Build();
            m_levelDataModel.LevelItems        = transformationBigSmolBuilder.GetLevelItems();
            m_levelDataModel.PairCount         = levelModel.PairCount;
            m_levelServiceUpdater.InitLevelTransfornService();
            m_levelDataModel.IsTransform       = true;
            m_levelDataModel.IsBigSmall        = true;
            m_levelDataModel.IsTripple         = levelModel.IsTripple;

            if (levelModel.IsStaying || levelModel.CountOfLeaves > 0 || levelModel.IsHeap || levelModel.IsDouble)
            {
                m_levelDataModel.IsStaying = levelModel.IsStaying;
                m_levelServiceUpdater.InitDrugItemService();
            }
        }

        /// <summary>
        /// Same shape as BuildTransformLevel with the default sprite set and no material. Heap and
        /// double do not trigger the drag service here. Both "transformationTripples" and
        /// "transformationTripplesPairs" arrive here.
        /// </summary>
        private void BuildTripleTransformLevel(LevelModel levelModel, DifficultyModel difficultyModel)
        {
            var currentLevel =
                m_levelDataModel.IsCycledLevel ? 0 : ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLoseCount(levelModel.LevelNumber);
            var diff  = difficultyModel.GetSettingByLoseCount(difficultyModel.ToolsRemovingSettings, currentLevel).Difficulty;

            var sprites = m_resourceLevelService.GetTranformSprits(diff);
            TripleTransformationBuilder tripleTransformationBuilder = new TripleTransformationBuilder(levelModel,
                m_factoryItemTransform, sprites, m_randomPosForItemService, m_randomRotateItemService, m_factoryItem);
            tripleTransformationBuilder.Build();
            m_levelDataModel.LevelItems        = tripleTransformationBuilder.GetLevelItems();
            m_levelDataModel.PairCount         = levelModel.PairCount;
            m_levelServiceUpdater.InitLevelTransfornService();
            m_levelDataModel.IsTransform       = true;
            m_levelDataModel.IsTripple         = levelModel.IsTripple;

            if (levelModel.IsStaying || levelModel.CountOfLeaves > 0)
            {
                m_levelDataModel.IsStaying = levelModel.IsStaying;
                m_levelServiceUpdater.InitDrugItemService();
            }

            if (levelModel.IsMoving)
            {
                m_levelDataModel.IsMoving = true;
                m_levelServiceUpdater.InitIsMovingService();
            }
        }

        /// <summary>
        /// Association sprites do not depend on difficulty or lose count. Besides the items, the
        /// builder supplies TexturesForAssociation, which the model keeps for later use.
        /// </summary>
        private void BuildAssociationLevel(LevelModel levelModel, DifficultyModel difficultyModel)
        {
            var sprites =
                m_resourceLevelService.GetAssociationSprites();
            AssociationBuilder associationBuilder = new AssociationBuilder(levelModel, m_factoryItem, sprites,
                m_randomPosForItemService, m_randomRotateItemService);
            associationBuilder.Build();

            m_levelDataModel.LevelItems = associationBuilder.GetLevelItems();
            m_levelDataModel.PairCount  = levelModel.PairCount;

            m_levelDataModel.TexturesForAssociation =
                associationBuilder.GetTexturesForTransformation();

            m_levelDataModel.IsAssociation = true;
            m_levelDataModel.IsTripple     = levelModel.IsTripple;

            if (levelModel.Siluet > 0)
            {
                m_levelDataModel.IsSiluets = true;
                BuildSiluets(levelModel);
            }

            if (levelModel.IsMoving)
            {
                m_levelDataModel.IsMoving = true;
                m_levelServiceUpdater.InitIsMovingService();
            }
        }

        /// <summary>
        /// The associative series service is started right after the items are stored. The triple
        /// variant is recognised only by its type string. Silhouettes use the associative-serie
        /// fill, and IsSiluets is not set on this path.
        /// </summary>
        private void BuildAssociativeSeriesLevel(LevelModel levelModel, DifficultyModel difficultyModel)
        {
            var sprites =
                m_resourceLevelService.GetAssociativeSeriesSprite();
            AssociativeSeriesBuilder associativeSeriesBuilder = new AssociativeSeriesBuilder(levelModel, m_factoryItem,
                sprites,
                m_randomPosForItemService, m_randomRotateItemService);
            associativeSeriesBuilder.Build();

            m_levelDataModel.PairCount                    = levelModel.PairCount;
            m_levelDataModel.IsAssociativeSerie           = true;
            m_levelDataModel.LevelItems                   = associativeSeriesBuilder.GetLevelItems();
            m_levelDataModel.IsTripple                    = levelModel.IsTripple;
            m_levelServiceUpdater.InitAssociativeSeriesServic();

            if (levelModel.Type == "associativeSeriesTriple")
            {
                m_levelDataModel.IsAssociativeSeriesTriple = true;
            }

            if (levelModel.Siluet > 0)
            {
                // The leaf step still treats this level as panel-based, because IsAssociativeSerie
                // is already true.
                BuildSiluetsFromAssociativeSerie(levelModel);
            }

            if (levelModel.IsMoving)
            {
                m_levelDataModel.IsMoving = true;
                m_levelServiceUpdater.InitIsMovingService();
            }
        }

        /// <summary>
        /// Uses the same sprite precedence and lose-count difficulty as BuildTripleLevel, plus a
        /// black-and-white material, with items built by BigSmallBuilder. IsBigSmall is set before
        /// the items are stored.
        /// </summary>
        private void BuildBigSmol(LevelModel levelModel, DifficultyModel difficultyModel)
        {
            List<Sprite> sprites      = null;
            List<Sprite> sprites2     = null;
            var          currentLevel = m_levelDataModel.IsCycledLevel  ? 0 : ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLoseCount(levelModel.LevelNumber);
            var          diff         = difficultyModel.GetSettingByLoseCount(difficultyModel.ToolsRemovingSettings, currentLevel).Difficulty;
            if (levelModel.IsColor)
            {
                sprites  = m_resourceLevelService.GetCollorSprites(levelModel.Groups[0], diff);
                sprites2 = m_resourceLevelService.GetCollorTrashSprites(levelModel.Groups[0], 4);
            }
            else if (levelModel.Word > 0)
            {
                sprites = m_resourceLevelService.GetWordSprites(levelModel.Groups[0], diff, levelModel.IsBlackWhite);
            }
            else
            {
                sprites  = new List<Sprite>();
                sprites2 = new List<Sprite>();
                for (int groupsId = 0; groupsId < levelModel.Groups.Count; groupsId++)
                {
                    sprites.AddRange(m_resourceLevelService.GetCammonSprites(levelModel.Groups[groupsId], diff, levelModel.IsBlackWhite));
                    sprites2.AddRange(m_resourceLevelService.GetCammonTrashSprites(levelModel.Groups[groupsId], diff, levelModel.IsBlackWhite));
                }
            }

            Material material = null;
            if (levelModel.IsBlackWhite)
            {
                material = m_resourceLevelService.GetBWMaterial();
            }

            BigSmallBuilder pairBuilder = new BigSmallBuilder(levelModel, m_factoryItem, sprites,
                m_randomPosForItemService, m_randomRotateItemService, material, sprites2);
            m_levelDataModel.IsBigSmall = true;
            m_levelDataModel.LevelItems = pairBuilder.GetLevelItems();
            m_levelDataModel.PairCount  = levelModel.PairCount;
            m_levelDataModel.IsHeap     = levelModel.IsHeap;
            m_levelDataModel.IsTripple  = levelModel.IsTripple;

            if (levelModel.IsMoving)
            {
                m_levelDataModel.IsMoving = true;
                m_levelServiceUpdater.InitIsMovingService();
            }

            // m_levelDataModel.IsHeap was assigned from levelModel.IsHeap two statements earlier,
            // so this test matches the one in BuildPairLevel.
            if (levelModel.IsStaying || m_levelDataModel.IsHeap || levelModel.CountOfLeaves > 0)
            {
                m_levelDataModel.IsStaying = levelModel.IsStaying;
                m_levelServiceUpdater.InitDrugItemService();
            }

            if (levelModel.Siluet > 0)
            {
                m_levelDataModel.IsSiluets = true;
                BuildSiluets(levelModel);
            }
        }


        /// <summary>
        /// Fills the word panel from the level's Word value; BuildSiluets below does the same for
        /// Siluet.
        /// </summary>
        public void BuildWords(LevelModel levelModel)
        {
            m_wordSiluetLevelService.FillPanel(levelModel.Word);
        }

        public void BuildSiluets(LevelModel levelModel)
        {
            m_wordSiluetLevelService.FillPanelSiluets(levelModel.Siluet);
        }

        public void BuildSiluetsFromAssociativeSerie(LevelModel levelModel)
        {
            m_wordSiluetLevelService.FillPanelSiluetsFromAssociativeSerie(levelModel.Siluet);
        }

        /// <summary>
        /// The fake-card count is FakeCount minus the CardspotSettings entry's FakesToRemove,
        /// chosen by lose count. From the fourth loss onward, on levels with fewer than 7 fakes,
        /// one fewer fake is removed, floored at 0. For example, FakeCount 5 and FakesToRemove 2
        /// give 3 fakes at lose count 2 and 4 fakes at lose count 4.
        /// </summary>
        public void BuildCardspot(LevelModel levelModel, DifficultyModel difficultyModel)
        {
            Material material = null;
            var      currentLevel =
                m_levelDataModel.IsCycledLevel ? 0 : ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLoseCount(levelModel.LevelNumber);
            var      cardSpotSetting =
                difficultyModel.GetSettingByLoseCount(difficultyModel.CardspotSettings, currentLevel);
            if (currentLevel >= 4 && levelModel.FakeCount < 7)
            {
                // This writes into the setting object returned by GetSettingByLoseCount.
                cardSpotSetting.FakesToRemove -= 1;
                if (cardSpotSetting.FakesToRemove < 0)
                {
                    cardSpotSetting.FakesToRemove = 0;
                }
            }

            // Not clamped, so a FakesToRemove above FakeCount yields a negative count.
            var fakeCount = levelModel.FakeCount - cardSpotSetting.FakesToRemove;
            if (levelModel.IsBlackWhite)
            {
                material = m_resourceLevelService.GetBWMaterial();
            }

            List<Sprite> sprites = new List<Sprite>();
            List<Sprite> sprites2 = new List<Sprite>();
            // Cardspot ignores levelModel.Groups and uses fixed group indices with the literal 4
            // as the difficulty argument. The common branch takes groups 0 to 2, adds group 3 when
            // CurrentSeason equals 2, and leaves sprites2 empty.
            if (levelModel.IsColor)
            {
                sprites.AddRange(m_resourceLevelService.GetCollorSprites(0, 4));
                sprites2.AddRange(m_resourceLevelService.GetCollorTrashSprites(0, 4));
            }
            else
            {
                sprites.AddRange(m_resourceLevelService.GetCammonSprites(0, 4, levelModel.IsBlackWhite));
                sprites.AddRange(m_resourceLevelService.GetCammonSprites(1, 4, levelModel.IsBlackWhite));
                sprites.AddRange(m_resourceLevelService.GetCammonSprites(2, 4, levelModel.IsBlackWhite));
                
                if (ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentSeason == 2)
                {
                    sprites.AddRange(m_resourceLevelService.GetCammonSprites(3, 4, levelModel.IsBlackWhite));
                }
            }

            CardspotBuilder cardspotBuilder = new CardspotBuilder(levelModel, m_factoryItem, sprites,
                m_randomRotateItemService, m_factoryItemCard, m_cardStackDataModel, material, sprites2, fakeCount);
            cardspotBuilder.Build();
            m_levelDataModel.LevelItems   = cardspotBuilder.GetLevelItems();
            m_levelDataModel.LevelCards   = cardspotBuilder.GetLevelCards();
            m_levelDataModel.IsTripple    = levelModel.IsTripple;
            // Bot textures and bot items are only stored when a bot will play, matching the
            // BotSpeed check in Build.
            if (levelModel.BotSpeed > 0f)
            {
                m_levelDataModel.TextutesForCardspot = cardspotBuilder.GetTextures();
                m_levelDataModel.ItemsForBot         = cardspotBuilder.GetItemForBot();
            }

            m_levelDataModel.PairCount   = levelModel.PairCount;
            m_levelDataModel.IsCardspot  = true;
            m_levelDataModel.FakeCards   = fakeCount;
        }

        /// <summary>
        /// One lose count selects two settings: ToolsRemovingSettings for the sprite difficulty and
        /// MemoriesSettings for the MaxRadius given to the builder. Every sprite branch reads only
        /// Groups[0].
        /// </summary>
        public void BuildMemories(LevelModel levelModel, DifficultyModel difficultyModel)
        {
            Material material = null;
            if (levelModel.IsBlackWhite)
            {
                material = m_resourceLevelService.GetBWMaterial();
            }

            List<Sprite> sprites      = null;
            var          currentLevel = m_levelDataModel.IsCycledLevel  ? 0 : ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLoseCount(levelModel.LevelNumber);
            var toolsRemovingSetting = difficultyModel.GetSettingByLoseCount(difficultyModel.ToolsRemovingSettings, currentLevel);
            var memoriesSettings = difficultyModel.GetSettingByLoseCount(difficultyModel.MemoriesSettings, currentLevel);
            var diff                 = toolsRemovingSetting.Difficulty;
            // The halves case is chosen by levelModel.IsHalves rather than by type string, and
            // m_levelDataModel.IsHalves is not set on this path.
            if (levelModel.IsHalves)
            {
                sprites = m_resourceLevelService.GetHalvesSprites(levelModel.Groups[0], diff);
            }
            else if (levelModel.IsColor)
            {
                sprites = m_resourceLevelService.GetCollorSprites(levelModel.Groups[0], diff);
            }
            else
            {
                sprites = m_resourceLevelService.GetCammonSprites(levelModel.Groups[0], diff,
                    levelModel.IsBlackWhite);
            }

            MemoriesBuilder memoriesBuilder = new MemoriesBuilder(levelModel, m_factoryItem, sprites,
                m_randomRotateItemService, m_factoryItemMemoriesCard, material, memoriesSettings.MaxRadius);
            memoriesBuilder.Build();
            m_levelDataModel.LevelItems   = memoriesBuilder.GetLevelItems();
            m_levelDataModel.LevelMemoriesCards = memoriesBuilder.GetLevelMemoriesCards();
            m_levelDataModel.PairCount    = levelModel.PairCount;
            m_levelDataModel.IsMemories   = true;
            m_levelDataModel.IsTripple    = levelModel.IsTripple;

            // Receives the whole LevelModel and is called after the items and memories cards are
            // stored.
            m_levelServiceUpdater.InitLevelMemoriesService(levelModel);
        }

        /// <summary>
        /// Any material comes from the black-and-white flag. "trainHalf" and colour levels take
        /// sprites from group 0 regardless of Groups, while other trains concatenate every group.
        /// The train moving service is started once the items are in the model.
        /// </summary>
        private void BuildtrainLevel(LevelModel levelModel, DifficultyModel difficultyModel)
        {
            Material material = null;
            if (levelModel.IsBlackWhite)
            {
                material = m_resourceLevelService.GetBWMaterial();
            }

            List<Sprite> sprites      = new List<Sprite>();
            var          currentLevel = m_levelDataModel.IsCycledLevel  ? 0 : ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLoseCount(levelModel.LevelNumber);
            var          diff         = difficultyModel.GetSettingByLoseCount(difficultyModel.ToolsRemovingSettings, currentLevel).Difficulty;
            if (levelModel.Type == "trainHalf")
            {
                sprites.AddRange(m_resourceLevelService.GetHalvesSprites(0, diff));
                m_levelDataModel.IsHalves = true;
            }
            else if (levelModel.IsColor)
            {
                sprites.AddRange(m_resourceLevelService.GetCollorSprites(0, diff));
            }
            else
            {
                for (int groupsId = 0; groupsId < levelModel.Groups.Count; groupsId++)
                {
                    sprites.AddRange(m_resourceLevelService.GetCammonSprites(levelModel.Groups[groupsId], diff, levelModel.IsBlackWhite));
                }
            }

            TrainBuilder trainBuilder = new TrainBuilder(levelModel, m_factoryItem, sprites,
                m_randomPosForItemService, m_randomRotateItemService, m_globalConstants, material);
            trainBuilder.Build();
            m_levelDataModel.LevelItems = trainBuilder.GetLevelItems();
            m_levelDataModel.PairCount  = levelModel.PairCount;
            // Set here so the leaf and TopZ steps in Build, which run later, apply the
            // train-specific z anchoring.
            m_levelDataModel.IsTrain    = true;


            m_levelServiceUpdater.InitTrainMovingService(levelModel);
            m_levelDataModel.IsTripple = levelModel.IsTripple;

            if (levelModel.IsMoving)
            {
                m_levelDataModel.IsMoving = true;
                m_levelServiceUpdater.InitIsMovingService();
            }
        }

        /// <summary>
        /// Each side needs half the pairs, using integer division, so PairCount 7 gives 3 for both
        /// player and bot. The UI starts at 0 to 0 with that target. The bot avatar is set before
        /// the bot service starts.
        /// </summary>
        public void InitBot(LevelModel levelModel)
        {
            m_levelDataModel.IsBot = true;
            ApplicationContainer.Instance.DataBaseHolder.BotManager.InitializeCurrentBotAvatar(levelModel.BotFighter);
            m_levelServiceUpdater.InitBotService(levelModel);
            int maxPlayerScore = 0;
            int maxBotScore    = 0;
            int winScore       = levelModel.PairCount / 2;
            m_levelDataModel.PlayerTurnCountNeed = levelModel.PairCount / 2;
            m_levelDataModel.BotTurnCountNeed    = levelModel.PairCount / 2;
            ApplicationContainer.Instance.EventHolder.SetBotUI(maxPlayerScore, maxBotScore, winScore);
        }
    }
}
