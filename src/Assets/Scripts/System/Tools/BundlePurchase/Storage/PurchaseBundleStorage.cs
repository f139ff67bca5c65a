/*
 * Builds an in-memory catalogue that maps each purchasable product ID to a bundle model listing
 * the reward types and amounts that purchase grants, and answers lookups from it. Initialize
 * clears the catalogue and then fills it in a fixed order: fixed item packs, crystal packs, the
 * strongbox event item, personal offers read from an XML preset file, and finally Royal Club
 * products with no listed rewards. Every insertion goes through AddElement, which keeps the first
 * model registered for an ID and skips later ones, so the order of these steps decides which
 * definition wins when IDs collide. Counts come from the injected PurchaseBundleStaticData, from
 * GlobalConst constants on the application container, and from the XML rewards. GetBundleModelByID
 * only reads the dictionary, so it gives results only after Initialize has filled it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Tools.BundlePurchase.StaticData;
using Assets.Scripts.DataTools.PersonalOffer;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;
using Assets.Scripts.System.Tools.BundlePurchase.Model;
using Assets.Scripts.System.Tools.Purchasing;
using Cysharp.Threading.Tasks;
using Zenject;

namespace Assets.Scripts.System.Tools.BundlePurchase.Storage
{
    /// <summary>
    /// Implements Zenject's IInitializable. The catalogue stays empty until Initialize runs, so any
    /// lookup made before then throws.
    /// </summary>
    public class PurchaseBundleStorage : IInitializable, IPurchaseBundleStorage
    {
        /// <summary>
        /// Supplies the reward counts for the beginner shop offer, the tier packs, the Santa pack
        /// and the crystal packs.
        /// </summary>
        private readonly PurchaseBundleStaticData                          m_bundleStaticData;
        /// <summary>
        /// Used here only for the name of the XML file that holds the personal offer presets.
        /// </summary>
        private readonly GlobalConst                                       m_globalConst;
        /// <summary>
        /// Taken from the application container at the end of Initialize, after the catalogue has
        /// been built.
        /// </summary>
        private          PersonalOfferController                           m_personalOfferController;
        /// <summary>
        /// The catalogue holds one bundle model per product ID, and the first registration wins. It
        /// is rebuilt from scratch on every Initialize call.
        /// </summary>
        private readonly Dictionary<ProductID, IPurchaseBundleModel>       m_currentBundleElements = new();

        /// <summary>
        /// Only stores the dependencies. No bundle exists until Initialize runs.
        /// </summary>
        public PurchaseBundleStorage(PurchaseBundleStaticData bundleStaticData, GlobalConst globalConst)
        {
            m_bundleStaticData                      = bundleStaticData;
            m_globalConst                           = globalConst;
        }

        public void Initialize()
        {
            // Clearing first lets Initialize run again. Without it, the first-wins rule in
            // AddElement would keep the stale models from the earlier run.
            m_currentBundleElements.Clear();
            InitializeBundles();
            m_personalOfferController = Singleton<ApplicationContainer>.Instance.PersonalOfferController;
        }

        /// <summary>
        /// Returns the model for the given ID. A missing ID makes the dictionary indexer throw
        /// KeyNotFoundException, which is logged to the Unity console and then rethrown, so the
        /// caller still receives the failure.
        /// </summary>
        public IPurchaseBundleModel GetBundleModelByID(ProductID productID)
        {
            try
            {
                return m_currentBundleElements[productID];
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(e);
                // A bare throw rethrows the same exception with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// The order matters because AddElement keeps the first model per ID. Fixed and crystal
        /// packs take precedence over XML personal offers with the same ID, and XML offers take
        /// precedence over the empty Royal Club entries. If the personal offer step throws, the
        /// Royal Club step never runs.
        /// </summary>
        private void InitializeBundles()
        {
            InitializePackBundles();
            InitializeCrystalBundles();
            InitializeEventBundles();
            InitializePersonalOfferBundles();
            InitializeRoyalClubBundle();
        }

        private void InitializePackBundles()
        {
            // One feature flag chooses both the product ID and which set of GlobalConst counts
            // fills the beginner offer, and all eight counts switch together. These counts are
            // read through the application container singleton, not through the injected
            // m_globalConst field.
            bool isBeginnerEnabled = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsBeginnerOfferAlternativeEnabled;
            ProductID beginnerPackId = isBeginnerEnabled ? ProductID.BeginersOfferNew : ProductID.BeginnerPack;
            // Each count reads the alternative constant when the flag is on and the regular one
            // otherwise. For example, crystals come from BEGINNER_OFFER_ALTERNATIVE_CRYSTAL_COUNT
            // when the flag is on and from BEGINNER_OFFER_CRYSTAL_COUNT when it is off.
            int crystalCount = isBeginnerEnabled 
                ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_CRYSTAL_COUNT 
                : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_CRYSTAL_COUNT;
            int addTimeCount = isBeginnerEnabled 
                ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_ADDTIME_COUNT 
                : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ADDTIME_COUNT;
            int magnetCount = isBeginnerEnabled 
                ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_MAGNET_COUNT 
                : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_MAGNET_COUNT;
            int multiplierCount = isBeginnerEnabled 
                ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_DOUBLE_SCORE_COUNT 
                : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_DOUBLE_SCORE_COUNT;
            int wildCardCount = isBeginnerEnabled 
                ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_WILD_COUNT 
                : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_WILD_COUNT;
            int freezeCount = isBeginnerEnabled 
                ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_FREEZE_COUNT 
                : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_FREEZE_COUNT;
            int hintCount = isBeginnerEnabled 
                ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_HINT_COUNT 
                : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_HINT_COUNT;
            int lineHintCount = isBeginnerEnabled 
                ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_LINEHINT_COUNT 
                : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_LINEHINT_COUNT;
            // The bundle's element list follows the argument order: crystal, hint, time freeze,
            // line hint, add time, magnet, wild card, then double score. This ID is registered
            // before any other, so it always claims its slot.
            AddElement(beginnerPackId, new PurchaseBundleElementModel(ItemRewardType.Crystal, crystalCount),
                       new PurchaseBundleElementModel(ItemRewardType.Hint, hintCount),
                       new PurchaseBundleElementModel(ItemRewardType.TimeFreeze, freezeCount),
                       new PurchaseBundleElementModel(ItemRewardType.LineHint, lineHintCount),
                       new PurchaseBundleElementModel(ItemRewardType.AddTime, addTimeCount),
                       new PurchaseBundleElementModel(ItemRewardType.Magnet, magnetCount),
                       new PurchaseBundleElementModel(ItemRewardType.WildCard, wildCardCount),
                       new PurchaseBundleElementModel(ItemRewardType.DoubleScore, multiplierCount));

            // When the flag is off, beginnerPackId above already equals BeginnerPack, so
            // AddElement skips this call and BeginnerPack keeps the eight GlobalConst items. These
            // four static-data items land under BeginnerPack only when the flag is on, because the
            // beginner offer then sits under BeginersOfferNew.
            AddElement(ProductID.BeginnerPack,
                       new PurchaseBundleElementModel(ItemRewardType.Crystal,
                                                      m_bundleStaticData.BEGINNER_SHOP_OFFER_CRYSTAL_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.AddTime,
                                                      m_bundleStaticData.BEGINNER_SHOP_OFFER_ADDTIME_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.Magnet,
                                                      m_bundleStaticData.BEGINNER_SHOP_OFFER_MAGNET_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.WildCard,
                                                      m_bundleStaticData.BEGINNER_SHOP_OFFER_WILDCARD_COUNT));

            // The tier packs grow in content. Apprentice holds four items: crystal, add time,
            // magnet and wild card. Adept and Expert add hint, time freeze and line hint for seven
            // items. Master and Archmage also add double score for eight.
            AddElement(ProductID.ApprenticePack,
                       new PurchaseBundleElementModel(ItemRewardType.Crystal,
                                                      m_bundleStaticData.APPRENTICE_OFFER_CRYSTAL_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.AddTime,
                                                      m_bundleStaticData.APPRENTICE_OFFER_ADDTIME_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.Magnet,
                                                      m_bundleStaticData.APPRENTICE_OFFER_MAGNET_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.WildCard,
                                                      m_bundleStaticData.APPRENTICE_OFFER_WILDCARD_COUNT));

            AddElement(ProductID.AdeptPack,
                       new PurchaseBundleElementModel(ItemRewardType.Crystal,
                                                      m_bundleStaticData.ADEPT_OFFER_CRYSTAL_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.Hint,
                                                      m_bundleStaticData.ADEPT_OFFER_HINT_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.TimeFreeze,
                                                      m_bundleStaticData.ADEPT_OFFER_TIMEFREEZE_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.LineHint,
                                                      m_bundleStaticData.ADEPT_OFFER_LINEHINT_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.AddTime,
                                                      m_bundleStaticData.ADEPT_OFFER_ADDTIME_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.Magnet,
                                                      m_bundleStaticData.ADEPT_OFFER_MAGNET_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.WildCard,
                                                      m_bundleStaticData.ADEPT_OFFER_WILDCARD_COUNT));

            AddElement(ProductID.ExpertPack,
                       new PurchaseBundleElementModel(ItemRewardType.Crystal,
                                                      m_bundleStaticData.EXPERT_OFFER_CRYSTAL_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.Hint,
                                                      m_bundleStaticData.EXPERT_OFFER_HINT_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.TimeFreeze,
                                                      m_bundleStaticData.EXPERT_OFFER_TIMEFREEZE_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.LineHint,
                                                      m_bundleStaticData.EXPERT_OFFER_LINEHINT_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.AddTime,
                                                      m_bundleStaticData.EXPERT_OFFER_ADDTIME_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.Magnet,
                                                      m_bundleStaticData.EXPERT_OFFER_MAGNET_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.WildCard,
                                                      m_bundleStaticData.EXPERT_OFFER_WILDCARD_COUNT));

            AddElement(ProductID.MasterPack,
                       new PurchaseBundleElementModel(ItemRewardType.Crystal,
                                                      m_bundleStaticData.MASTER_OFFER_CRYSTAL_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.Hint,
                                                      m_bundleStaticData.MASTER_OFFER_HINT_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.TimeFreeze,
                                                      m_bundleStaticData.MASTER_OFFER_TIMEFREEZE_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.LineHint,
                                                      m_bundleStaticData.MASTER_OFFER_LINEHINT_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.AddTime,
                                                      m_bundleStaticData.MASTER_OFFER_ADDTIME_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.Magnet,
                                                      m_bundleStaticData.MASTER_OFFER_MAGNET_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.WildCard,
                                                      m_bundleStaticData.MASTER_OFFER_WILDCARD_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.DoubleScore,
                                                      m_bundleStaticData.MASTER_OFFER_DOUBLESCORE_COUNT));

            AddElement(ProductID.ArchmagePack,
                       new PurchaseBundleElementModel(ItemRewardType.Crystal,
                                                      m_bundleStaticData.ARCHMAGE_OFFER_CRYSTAL_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.Hint,
                                                      m_bundleStaticData.ARCHMAGE_OFFER_HINT_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.TimeFreeze,
                                                      m_bundleStaticData.ARCHMAGE_OFFER_TIMEFREEZE_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.LineHint,
                                                      m_bundleStaticData.ARCHMAGE_OFFER_LINEHINT_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.AddTime,
                                                      m_bundleStaticData.ARCHMAGE_OFFER_ADDTIME_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.Magnet,
                                                      m_bundleStaticData.ARCHMAGE_OFFER_MAGNET_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.WildCard,
                                                      m_bundleStaticData.ARCHMAGE_OFFER_WILDCARD_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.DoubleScore,
                                                      m_bundleStaticData.ARCHMAGE_OFFER_DOUBLESCORE_COUNT));

            // Registered under its own ID with exactly the same static-data counts as
            // ArchmagePack, so both products grant identical rewards.
            AddElement(ProductID.ArchmagePackDiscount,
                       new PurchaseBundleElementModel(ItemRewardType.Crystal,
                                                      m_bundleStaticData.ARCHMAGE_OFFER_CRYSTAL_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.Hint,
                                                      m_bundleStaticData.ARCHMAGE_OFFER_HINT_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.TimeFreeze,
                                                      m_bundleStaticData.ARCHMAGE_OFFER_TIMEFREEZE_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.LineHint,
                                                      m_bundleStaticData.ARCHMAGE_OFFER_LINEHINT_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.AddTime,
                                                      m_bundleStaticData.ARCHMAGE_OFFER_ADDTIME_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.Magnet,
                                                      m_bundleStaticData.ARCHMAGE_OFFER_MAGNET_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.WildCard,
                                                      m_bundleStaticData.ARCHMAGE_OFFER_WILDCARD_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.DoubleScore,
                                                      m_bundleStaticData.ARCHMAGE_OFFER_DOUBLESCORE_COUNT));

            // The only fixed pack with nine items. Its UnlimitedEnergy element takes its amount
            // from the static-data field SANTA_OFFER_UNLIM_ENERGY_HOURS.
            AddElement(ProductID.SantaPack,
                       new PurchaseBundleElementModel(ItemRewardType.Crystal,
                                                      m_bundleStaticData.SANTA_OFFER_CRYSTAL_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.Hint,
                                                      m_bundleStaticData.SANTA_OFFER_HINT_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.TimeFreeze,
                                                      m_bundleStaticData.SANTA_OFFER_TIMEFREEZE_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.LineHint,
                                                      m_bundleStaticData.SANTA_OFFER_LINEHINT_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.AddTime,
                                                      m_bundleStaticData.SANTA_OFFER_ADDTIME_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.Magnet,
                                                      m_bundleStaticData.SANTA_OFFER_MAGNET_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.WildCard,
                                                      m_bundleStaticData.SANTA_OFFER_WILDCARD_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.DoubleScore,
                                                      m_bundleStaticData.SANTA_OFFER_DOUBLESCORE_COUNT),
                       new PurchaseBundleElementModel(ItemRewardType.UnlimitedEnergy,
                                                      m_bundleStaticData.SANTA_OFFER_UNLIM_ENERGY_HOURS));
        }

        /// <summary>
        /// Each crystal product holds a single element. Its reward type is the matching
        /// CrystalPack_n type rather than ItemRewardType.Crystal, and its count comes from the
        /// static data.
        /// </summary>
        private void InitializeCrystalBundles()
        {
            AddElement(ProductID.CrystalPack_1,
                       new PurchaseBundleElementModel(ItemRewardType.CrystalPack_1,
                                                      m_bundleStaticData.CRYSTAL_PACK_1_COUNT));

            AddElement(ProductID.CrystalPack_2,
                       new PurchaseBundleElementModel(ItemRewardType.CrystalPack_2,
                                                      m_bundleStaticData.CRYSTAL_PACK_2_COUNT));

            AddElement(ProductID.CrystalPack_3,
                       new PurchaseBundleElementModel(ItemRewardType.CrystalPack_3,
                                                      m_bundleStaticData.CRYSTAL_PACK_3_COUNT));

            AddElement(ProductID.CrystalPack_4,
                       new PurchaseBundleElementModel(ItemRewardType.CrystalPack_4,
                                                      m_bundleStaticData.CRYSTAL_PACK_4_COUNT));

            AddElement(ProductID.CrystalPack_5,
                       new PurchaseBundleElementModel(ItemRewardType.CrystalPack_5,
                                                      m_bundleStaticData.CRYSTAL_PACK_5_COUNT));

            AddElement(ProductID.CrystalPack_6,
                       new PurchaseBundleElementModel(ItemRewardType.CrystalPack_6,
                                                      m_bundleStaticData.CRYSTAL_PACK_6_COUNT));
        }
        /// <summary>
        /// The strongbox bundle lists one StrongBox element whose count is the literal zero, not a
        /// value read from data.
        /// </summary>
        private void InitializeEventBundles()
        {
            AddElement(ProductID.StrongBox, 
                        new PurchaseBundleElementModel(ItemRewardType.StrongBox, 0));
        }
        /// <summary>
        /// These calls pass no elements, so params yields an empty array and each product gets a
        /// bundle model with an empty reward list. Because this step runs last, any of these IDs
        /// already defined by an XML offer keeps the XML definition.
        /// </summary>
        private void InitializeRoyalClubBundle()
        {
            AddElement(ProductID.RoyalClub);
            AddElement(ProductID.RoyalCrowns1);
            AddElement(ProductID.RoyalCrowns2);
            AddElement(ProductID.RoyalCrowns3);
            AddElement(ProductID.RoyalCrowns4);
            AddElement(ProductID.RoyalCrowns5);
            AddElement(ProductID.RoyalCrowns6);
            AddElement(ProductID.RoyalCrowns7);
            AddElement(ProductID.RoyalSubscription1);
            AddElement(ProductID.RoyalSubscription2);
			AddElement(ProductID.SubscriptionOffer1);
        }
        /// <summary>
        /// Reads the offer presets from the XML file named in GlobalConst. A null or empty result
        /// adds nothing. Each offer becomes a bundle under its own ProductID, and an ID already
        /// used by a fixed or crystal pack is skipped by AddElement.
        /// </summary>
        private void InitializePersonalOfferBundles()
        {
            List<OfferModel> readXMLOfferModels = Singleton<ApplicationContainer>.Instance
               .FileManager.ReadXMLOfferModels(m_globalConst.NAME_XML_OFFER_PRESETS);

            if (readXMLOfferModels == null || readXMLOfferModels.Count <= 0) return;
            foreach (var offerModel in readXMLOfferModels)
            {
                // If an offer contains a type that the converter does not handle, the exception
                // leaves this loop. Later offers and the Royal Club entries are then never
                // registered.
                AddElement(offerModel.ProductID,
                           GetPackElements(offerModel.RewardsList));
            }
        }
        
        /// <summary>
        /// Converts the rewards one to one and keeps their order: one element per RewardData, with
        /// the type mapped and Count copied as is. For example, rewards [Crystal 100, TrippleHint
        /// 2] become [Crystal 100, LineHint 2]. An empty list gives an empty array, and so a bundle
        /// with no elements.
        /// </summary>
        private PurchaseBundleElementModel[] GetPackElements(List<RewardData> rewardData)
        {
            PurchaseBundleElementModel[] arrayPackElements = new PurchaseBundleElementModel[rewardData.Count];
            for (int i = 0; i < rewardData.Count; i++)
            {
                RewardData data    = rewardData[i];
                ItemRewardType type = ConvertItemTypeFromPersonalOffer(data.Type);
                arrayPackElements[i] = new PurchaseBundleElementModel(type, data.Count);
            }
            return arrayPackElements;
        }

        /// <summary>
        /// Maps the XML offer vocabulary onto reward types. Most names carry over directly.
        /// TrippleHint becomes LineHint, and the four numbered energy types map in order to
        /// EnergyPack_1 through EnergyPack_4.
        /// </summary>
        private ItemRewardType ConvertItemTypeFromPersonalOffer(PersonalOfferElementType offerType)
        {
            switch (offerType)
            {
                case PersonalOfferElementType.Crystal:
                    return ItemRewardType.Crystal;
                case PersonalOfferElementType.Hint:
                    return ItemRewardType.Hint;
                case PersonalOfferElementType.TimeFreeze:
                    return ItemRewardType.TimeFreeze;
                case PersonalOfferElementType.TrippleHint:
                    return ItemRewardType.LineHint;
                case PersonalOfferElementType.DoubleScore:
                    return ItemRewardType.DoubleScore;
                case PersonalOfferElementType.WildCard:
                    return ItemRewardType.WildCard;
                case PersonalOfferElementType.Energy12:
                    return ItemRewardType.EnergyPack_1;
                case PersonalOfferElementType.Energy36:
                    return ItemRewardType.EnergyPack_2;
                case PersonalOfferElementType.Energy60:
                    return ItemRewardType.EnergyPack_3;
                case PersonalOfferElementType.Energy100:
                    return ItemRewardType.EnergyPack_4;
                case PersonalOfferElementType.EnergyUnlim:
                    return ItemRewardType.UnlimitedEnergy;
                case PersonalOfferElementType.AddTime:
                    return ItemRewardType.AddTime;
                case PersonalOfferElementType.Magnet:
                    return ItemRewardType.Magnet;
                case PersonalOfferElementType.MaxCombo:
                    return ItemRewardType.MaxCombo;
                // Any value not listed here throws ArgumentOutOfRangeException, which ends
                // Initialize at the personal offer step.
                default:
                    throw new ArgumentOutOfRangeException(nameof(offerType), offerType, null);
            }
        }

        /// <summary>
        /// Keeps the first registration for an ID: a later call with the same ID returns without
        /// replacing or merging the stored model. For example, the second BeginnerPack call above
        /// is dropped when the flag is off. The element array is turned into a new List with ToList
        /// before it is stored.
        /// </summary>
        private void AddElement(ProductID productID, params PurchaseBundleElementModel[] bundleElements)
        {
            // Checking before Add avoids the ArgumentException that Dictionary.Add throws on a
            // duplicate key, which would otherwise abort the rest of Initialize.
            if (m_currentBundleElements.ContainsKey(productID)) return;
            m_currentBundleElements.Add(productID,
                                        new PurchaseBundleModel(productID,
                                                                bundleElements.ToList()));
        }
    }
}
