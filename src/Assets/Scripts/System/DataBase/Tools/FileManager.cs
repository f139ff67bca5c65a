/*
 * Turns the game's XML configuration into model objects and stores downloaded configuration on the
 * device. Most readers hand a file path to LoadXmlText, which parses it into the single
 * XmlDocument held in m_xmlDocument. A few load a Unity Resources TextAsset instead, and some of
 * those read a loose file one level above Unity's data folder in debug mode. Every reader
 * overwrites that shared document, so one read must finish before the next begins; each returns
 * fresh models built from values copied out of it. Downloads arrive through ExtractZipFile, the
 * callback LoadScenario registers, or through WriteFileScenario; both report status through
 * EventHolder and then raise OnReReadXML, while CheckVersion wipes the extracted configs once per
 * new app build.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using System.Xml;
using System.IO;
using Assets.Scripts.Services.LoosePriority.Data.Types;
using Assets.Scripts.Services.LoosePriority.Model.Base;
using Core.GameEvents;
using Core.GameEvents.CupsEvent;
using Assets.Scripts.Core.GameEvents;
using System.IO.Compression;
using Assets.Scripts.Core.GameEvents.CupsEvent;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Data;
using Assets.Scripts.UI.Tools;
using Assets.Scripts.System.Tools.DailyRewardOffer.Model;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Model;
using Scripts.System.Tools.StarterPack.Internal.Model;
using Assets.Scripts.System.Tools.Waterfall.Models;
using UnityEngine.Purchasing;
using Assets.Scripts.System.Tools.Purchasing;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Configuration;
using Assets.Scripts.System.Tools.CampaignConfig.Model;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools.InteractiveCloudOffer.Data;

namespace Assets.Scripts.System.DataBase.Tools
{
    /// <summary>
    /// Instances keep one parse target and one pending-text buffer across calls. Each Read method
    /// leaves its parsed document in m_xmlDocument until the next read replaces it. The models they
    /// return hold copied strings and numbers rather than XmlNode references, so a result stays
    /// valid after the shared document has moved on to another file.
    /// </summary>
    public class FileManager
    {
        /// <summary>
        /// Game-state key under which CheckVersion records Application.version; a missing entry, or
        /// a stored value that differs from the running build, triggers the config reset in that
        /// method.
        /// </summary>
        private const string KEY_VERSION_FILEMANAGER = "build_version_filemanager";

        /// <summary>
        /// Shared parse target for every reader. LoadXml and Load replace its content, and
        /// ReadMatchThreeXML assigns a new instance, so anything a caller needs from it has to be
        /// read out before the next Read call starts.
        /// </summary>
        private XmlDocument m_xmlDocument;
        /// <summary>
        /// Holds the TextAsset fetched from Resources by the readers that load by resource name; it
        /// is reassigned on each such call and is only read inside the method that just set it.
        /// </summary>
        private TextAsset m_xmlAsset;
        /// <summary>
        /// Buffer for the text LoadXmlText is about to parse. That method is the only one that
        /// assigns it, and it empties it after a parse that succeeds or ends in XmlException, so
        /// between calls it is empty and each call reads its own file.
        /// </summary>
        private string m_xmlText = string.Empty;
        /// <summary>
        /// Scenario version reported by GetVersionScenario. It starts from the global default
        /// through this field initializer, which runs before the constructor body and therefore
        /// needs the ApplicationContainer singleton to exist already; ReadXMLLevelModel replaces it
        /// when the scenario's info element carries a version attribute.
        /// </summary>
        string version = Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_SCENARIO_VERSION;

        /// <summary>
        /// Creates the shared document once; readers reuse it instead of allocating one per call,
        /// except ReadMatchThreeXML, which swaps in a new instance.
        /// </summary>
        public FileManager()
        {
            m_xmlDocument = new XmlDocument();
        }

        /// <summary>
        /// Returns the default version until a ReadXMLLevelModel call has found an info version, so
        /// a caller that needs the scenario's own version must read the level list first.
        /// </summary>
        public string GetVersionScenario()
        {
            return version;
        }

        /// <summary>
        /// Asks the FTP loader for the archive at the root directory supplied by UrlService and
        /// registers ExtractZipFile as the callback that receives the downloaded bytes;
        /// ExtractZipFile treats a null payload as a failed download.
        /// </summary>
        public void LoadScenario()
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.NetworkFTP.LoadZipArhive(Singleton<ApplicationContainer>.Instance.UrlService.GetRootDiricktory, ExtractZipFile);
        }

        /// <summary>
        /// Unpacks a downloaded archive into the persistent Configs folder and reports the outcome.
        /// Non-null bytes are copied to a memory stream, rewound and extracted with overwrite,
        /// after which the scenario and difficulty events report complete; null reports error on
        /// both. OnReReadXML follows either way, but an exception from the archive reader or the
        /// extraction leaves this method before any event fires.
        /// </summary>
        public void ExtractZipFile(byte[] zipFileData)
        {
            if (zipFileData != null)
            {
                // Same folder that CheckVersion deletes after a build change, so extracted configs
                // do not survive an app update.
                string path = UnityEngine.Application.persistentDataPath + "/Scenario/Configs/";
                // Creating a directory that already exists does nothing, so repeated downloads
                // reuse the folder without error.
                Directory.CreateDirectory(path);
                Debug.Log($"[KKKKKKKKKKKKKKK] Extract Zip dir = {path}");
                using (var memoryStream = new MemoryStream())
                {
                    memoryStream.Write(zipFileData, 0, zipFileData.Length);
                    memoryStream.Flush();
                    // The write leaves the stream position at the end; rewinding puts it back at
                    // the start before the stream is handed to the archive reader.
                    memoryStream.Seek(0, SeekOrigin.Begin);
                    var archive = new ZipArchive(memoryStream);

                    // The true argument overwrites files with the same relative path from an
                    // earlier extraction; files that the new archive does not contain are left in
                    // place.
                    archive.ExtractToDirectory(path, true);

                    // A single extracted archive completes both the scenario load and the
                    // difficulty-settings load, so both events report complete together.
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadScenarioDone(NetworkFTPStatus.complete);
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadDifficultySettings(NetworkFTPStatus.complete);
                }
            }
            else
            {
                // A null payload fails both loads at once, mirroring the pairing on the success
                // path.
                Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadScenarioDone(NetworkFTPStatus.error);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadDifficultySettings(NetworkFTPStatus.error);
            }

            // Raised after success and failure alike, once both status events have gone out.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnReReadXML();
        }

        /// <summary>
        /// Builds star-building items grouped by location from a starbuilding &gt; location &gt;
        /// chapter &gt; item layout. The TextAsset named by nameXMLfile must load even in debug
        /// mode, where a loose starbuilding.xml one level above the data folder replaces its text;
        /// without the asset an empty dictionary is returned. Each item copies its location's name
        /// and, when present, the chapter's number.
        /// </summary>
        public Dictionary<string, List<Models.StarBuilding.StarBuildingModel>> ReadXMLStarBuildingModels(string nameXMLfile)
        {
            var chaptersBuilding = new Dictionary<string, List<Models.StarBuilding.StarBuildingModel>>();

            m_xmlAsset = (TextAsset)Resources.Load(nameXMLfile);
            if (m_xmlAsset != null)
            {
                // In debug mode the loose file is parsed when it exists; otherwise, and always
                // outside debug mode, the resource text is parsed.
                if (Singleton<ApplicationContainer>.Instance.IsDebugMode && File.Exists(Path.Combine(UnityEngine.Application.dataPath, "../starbuilding.xml")))
                    m_xmlDocument.Load(Path.Combine(UnityEngine.Application.dataPath, "../starbuilding.xml"));
                else
                    m_xmlDocument.LoadXml(m_xmlAsset.text);
                char separator = ',';

                // The starbuilding root must exist: SelectSingleNode returns null otherwise and
                // the loop below throws NullReferenceException.
                XmlNode node = m_xmlDocument.SelectSingleNode("starbuilding");
                // Declared outside the loop, so a location element without locationName reuses the
                // previous location's name; if that name is already a key, Dictionary.Add below
                // throws ArgumentException, and a first location without the attribute is keyed by
                // the empty string.
                string locationName = string.Empty;
                foreach (XmlNode childNode in node.ChildNodes)
                {
                    // A fresh list per location element; each becomes one dictionary value, even
                    // when it ends up empty.
                    List<Models.StarBuilding.StarBuildingModel> starBuildings = new List<Models.StarBuilding.StarBuildingModel>();

                    if (childNode.Attributes.GetNamedItem("locationName") != null)
                        locationName = childNode.Attributes.GetNamedItem("locationName").Value;

                    // The second level is the chapter, whose chapterName supplies
                    // ActivationChapter for every item inside it; the third level is the item
                    // itself.
                    foreach (XmlNode childNode1 in childNode.ChildNodes)
                    {
                        foreach (XmlNode childNode2 in childNode1.ChildNodes)
                        {
                            var starBuilding = new Models.StarBuilding.StarBuildingModel();
                            // Reset for each item; it only serves as the out target for the
                            // progress parse below.
                            int itemSetCount = 0;

                            starBuilding.LocationName = locationName;

                            if (childNode2.Attributes.GetNamedItem("itemName") != null)
                                starBuilding.ItemName = childNode2.Attributes.GetNamedItem("itemName").Value;

                            // Default icon when the item element has no iconType attribute.
                            starBuilding.IconType = "repair";
                            if (childNode2.Attributes.GetNamedItem("iconType") != null)
                                starBuilding.IconType = childNode2.Attributes.GetNamedItem("iconType").Value;

                            // Int32.Parse, not TryParse: a non-numeric chapterName throws
                            // FormatException and aborts the whole read.
                            if (childNode1.Attributes.GetNamedItem("chapterName") != null)
                                starBuilding.ActivationChapter = Int32.Parse(childNode1.Attributes.GetNamedItem("chapterName").Value);

                            // itemProgress is a comma list whose entries are appended to
                            // StarsForLevelUp in order; an entry that fails to parse is added as 0
                            // because TryParse zeroes its out value. Example: 3,5,x adds 3, 5 and
                            // 0.
                            if (childNode2.Attributes.GetNamedItem("itemProgress") != null)
                            {
                                var temp = childNode2.Attributes.GetNamedItem("itemProgress").Value.Split(separator);
                                for (int i = 0; i < temp.Length; i++)
                                {
                                    Int32.TryParse(temp[i], out itemSetCount);
                                    starBuilding.StarsForLevelUp.Add(itemSetCount);
                                }
                            }

                            if (childNode2.Attributes.GetNamedItem("itemReward") != null)
                                starBuilding.PuzzlesForLevelUp = Int32.Parse(childNode2.Attributes.GetNamedItem("itemReward").Value);

                            if (childNode2.Attributes.GetNamedItem("blockerName") != null)
                                starBuilding.BlockerName = childNode2.Attributes.GetNamedItem("blockerName").Value;

                            if (childNode2.Attributes.GetNamedItem("deactivateName") != null)
                                starBuilding.DeactivateName = childNode2.Attributes.GetNamedItem("deactivateName").Value;

                            if (childNode2.Attributes.GetNamedItem("stage") != null)
                                starBuilding.CurrentStage = childNode2.Attributes.GetNamedItem("stage").Value;

                            starBuildings.Add(starBuilding);
                        }
                    }

                    chaptersBuilding.Add(locationName, starBuildings);
                }
            }

            // Empty when the resource is missing; otherwise one entry per location element,
            // including locations with no items.
            return chaptersBuilding;
        }

        /// <summary>
        /// Reads bot tuning per level range from a bot root whose children carry minlevel and
        /// maxlevel and whose grandchildren carry the tuning attributes. nameXMLfile is a file path
        /// handed to LoadXmlText, and the method goes on to read the shared document whatever that
        /// call returns. Every child element adds one model, even one with no attributes at all.
        /// </summary>
        public List<Models.Bot.BotSettingsModel> ReadXMLBotSettingsModel(string nameXMLfile)
        {
            var levelModels = new List<Models.Bot.BotSettingsModel>();
            LoadXmlText(nameXMLfile);

            XmlNode node = m_xmlDocument.SelectSingleNode("bot");

            foreach (XmlNode childNode in node.ChildNodes)
            {
                var levelModel = new Models.Bot.BotSettingsModel();
                // These starting values are replaced by TryParse, with 0 when the text is not a
                // number, so a present but unparsable maxlevel gives LevelMax 0 rather than
                // int.MaxValue. When an attribute is absent the model keeps its own default
                // instead of these locals.
                int levelMin = 0;
                int levelMax = int.MaxValue;

                if (childNode.Attributes.GetNamedItem("minlevel") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("minlevel").Value, out levelMin);
                    levelModel.LevelMin = levelMin;
                }

                if (childNode.Attributes.GetNamedItem("maxlevel") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("maxlevel").Value, out levelMax);
                    levelModel.LevelMax = levelMax;
                }

                // Several grandchild elements may carry the same attribute; they are applied in
                // document order, so the last one wins for each property.
                foreach (XmlNode childNode1 in childNode.ChildNodes)
                {
                    // Shared out targets; every TryParse overwrites them, so no value carries from
                    // one attribute to the next.
                    float floatValue = 0;
                    int intValue = 0;

                    if (childNode1.Attributes.GetNamedItem("speedDegradation") != null)
                    {
                        // With the invariant culture a value such as 0.25 is read the same on a
                        // device whose locale uses a comma as the decimal mark.
                        float.TryParse(childNode1.Attributes.GetNamedItem("speedDegradation").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue);
                        levelModel.SpeedDegradation = floatValue;
                    }

                    if (childNode1.Attributes.GetNamedItem("waitingDegradation") != null)
                    {
                        float.TryParse(childNode1.Attributes.GetNamedItem("waitingDegradation").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue);
                        levelModel.WaitingDegradation = floatValue;
                    }

                    if (childNode1.Attributes.GetNamedItem("easySteps") != null)
                    {
                        Int32.TryParse(childNode1.Attributes.GetNamedItem("easySteps").Value, out intValue);
                        levelModel.EasySteps = intValue;
                    }

                    if (childNode1.Attributes.GetNamedItem("hardSteps") != null)
                    {
                        Int32.TryParse(childNode1.Attributes.GetNamedItem("hardSteps").Value, out intValue);
                        // The hardSteps attribute feeds the HardySteps property.
                        levelModel.HardySteps = intValue;
                    }

                    if (childNode1.Attributes.GetNamedItem("minimalLosesEasy") != null)
                    {
                        Int32.TryParse(childNode1.Attributes.GetNamedItem("minimalLosesEasy").Value, out intValue);
                        levelModel.MinimalLosesEasy = intValue;
                    }

                    if (childNode1.Attributes.GetNamedItem("minimalLosesHard") != null)
                    {
                        Int32.TryParse(childNode1.Attributes.GetNamedItem("minimalLosesHard").Value, out intValue);
                        levelModel.MinimalLosesHard = intValue;
                    }

                    if (childNode1.Attributes.GetNamedItem("maxIterationsEasy") != null)
                    {
                        Int32.TryParse(childNode1.Attributes.GetNamedItem("maxIterationsEasy").Value, out intValue);
                        levelModel.MaxIterationsEasy = intValue;
                    }

                    if (childNode1.Attributes.GetNamedItem("maxIterationsHard") != null)
                    {
                        Int32.TryParse(childNode1.Attributes.GetNamedItem("maxIterationsHard").Value, out intValue);
                        levelModel.MaxIterationsHard = intValue;
                    }
                }

                // Added after all grandchildren are read, so the model holds the last value of
                // each attribute found in that level's subtree.
                levelModels.Add(levelModel);
            } // level

            return levelModels;
        }

        /// <summary>
        /// Reads per-chapter avatar lists from a chapters root. Like the star-building reader, it
        /// needs the named TextAsset to exist and in debug mode swaps in storyAvatars.xml from one
        /// level above the data folder. Each chapter element gives one HistoryModel; a missing
        /// asset gives an empty list.
        /// </summary>
        public List<Models.History.HistoryModel> ReadXMLHistoryModels(string nameXMLfile)
        {
            var chapters = new List<Models.History.HistoryModel>();

            m_xmlAsset = (TextAsset)Resources.Load(nameXMLfile);
            if (m_xmlAsset != null)
            {
                if (Singleton<ApplicationContainer>.Instance.IsDebugMode && File.Exists(Path.Combine(UnityEngine.Application.dataPath, "../storyAvatars.xml")))
                    m_xmlDocument.Load(Path.Combine(UnityEngine.Application.dataPath, "../storyAvatars.xml"));
                else
                    m_xmlDocument.LoadXml(m_xmlAsset.text);

                XmlNode node = m_xmlDocument.SelectSingleNode("chapters");

                foreach (XmlNode childNode in node.ChildNodes)
                {
                    var chapter = new Models.History.HistoryModel();

                    if (childNode.Attributes.GetNamedItem("number") != null)
                    {
                        int attributeValue = 0;
                        // An unparsable number becomes chapter 0; an absent attribute leaves the
                        // model's default.
                        Int32.TryParse(childNode.Attributes.GetNamedItem("number").Value, out attributeValue);
                        chapter.Chapter = attributeValue;
                    }

                    if (childNode.Attributes.GetNamedItem("type") != null)
                    {
                        string type = childNode.Attributes.GetNamedItem("type").Value;
                        // Exact, case-sensitive match: only the value begin sets IsBegin, any
                        // other value sets it false, and an absent type leaves the default.
                        chapter.IsBegin = (type == "begin");
                    }
                    foreach (XmlNode childNode1 in childNode.ChildNodes)
                    {
                        // Child elements without an index are skipped; an index that fails to
                        // parse is still added, as 0.
                        if (childNode1.Attributes.GetNamedItem("index") != null)
                        {
                            int attributeValue = 0;
                            Int32.TryParse(childNode1.Attributes.GetNamedItem("index").Value, out attributeValue);
                            chapter.AvatarIdList.Add(attributeValue);
                        }
                    }
                    chapters.Add(chapter);
                }
            }

            return chapters;
        }

        /// <summary>
        /// Reads personal-offer presets, one per child of offer_presets. The XML price and discount
        /// only choose which store product the preset uses; the price data is built from what the
        /// purchase service reports for that product. Reward attributes each add one RewardData, in
        /// the fixed order of the checks below rather than their order in the XML.
        /// </summary>
        public List<Models.PersonalOffer.OfferModel> ReadXMLOfferModels(string nameXMLfile)
        {
            var presets = new List<Models.PersonalOffer.OfferModel>();

            m_xmlAsset = (TextAsset)Resources.Load(nameXMLfile);
            // A missing resource yields an empty list before any parsing, so the debug file below
            // cannot stand in for it.
            if (m_xmlAsset == null)
                return presets;

            if (Singleton<ApplicationContainer>.Instance.IsDebugMode && File.Exists(Path.Combine(UnityEngine.Application.dataPath, "../offer_presets.xml")))
                m_xmlDocument.Load(Path.Combine(UnityEngine.Application.dataPath, "../offer_presets.xml"));
            else
                m_xmlDocument.LoadXml(m_xmlAsset.text);

            // Null when the root element is missing, in which case the foreach below throws
            // NullReferenceException.
            var presetNodes = m_xmlDocument.SelectSingleNode("offer_presets")?.ChildNodes;
            foreach (XmlNode childNode in presetNodes)
            {
                // Every child node yields a preset, including comment nodes, whose null Attributes
                // make all checks fail and leave an empty reward list.
                var preset = new Models.PersonalOffer.OfferModel
                {
                    RewardsList = new List<DataTools.PersonalOffer.RewardData>()
                };

                // Both attributes are needed to name a product; with either missing, ProductID and
                // PriceData keep their defaults.
                if (childNode.Attributes?.GetNamedItem("price") != null && childNode.Attributes.GetNamedItem("discount") != null)
                {
                    float.TryParse(childNode.Attributes.GetNamedItem("price").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var price);
                    Int32.TryParse(childNode.Attributes.GetNamedItem("discount").Value, out var discount);
                    // The product is looked up by enum name: prefix, price rounded to a whole
                    // number, underscore, discount. Example: price 4.99 and discount 50 give the
                    // prefix followed by 5_50. Math.Round rounds halves to even, so 2.5 becomes 2,
                    // and a name no ProductID member matches makes Enum.Parse throw
                    // ArgumentException.
                    preset.ProductID = (Assets.Scripts.System.Tools.Purchasing.ProductID)Enum.Parse(typeof(Assets.Scripts.System.Tools.Purchasing.ProductID), $"{Singleton<ApplicationContainer>.Instance.GlobalConst.PERSONAL_OFFER_PURCHASE_PREFIX}{Math.Round(price)}_{discount}");
                    // PriceData pairs the price reported for the chosen product with the XML
                    // discount; the XML price itself is not stored.
                    preset.PriceData = new DataTools.PersonalOffer.PriceData(Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(preset.ProductID), discount);
                }

                if (childNode.Attributes?.GetNamedItem("crystals") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("crystals").Value, out var crystals);
                    // A count that fails to parse still adds a reward, with amount 0.
                    var rewardData = new DataTools.PersonalOffer.RewardData(PersonalOfferElementType.Crystal, crystals);
                    preset.RewardsList.Add(rewardData);
                }

                if (childNode.Attributes?.GetNamedItem("hint") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("hint").Value, out var hint);
                    var rewardData = new DataTools.PersonalOffer.RewardData(PersonalOfferElementType.Hint, hint);
                    preset.RewardsList.Add(rewardData);
                }

                if (childNode.Attributes?.GetNamedItem("timeFreeze") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("timeFreeze").Value, out var timeFreeze);
                    var rewardData = new DataTools.PersonalOffer.RewardData(PersonalOfferElementType.TimeFreeze, timeFreeze);
                    preset.RewardsList.Add(rewardData);
                }

                if (childNode.Attributes?.GetNamedItem("trippleHint") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("trippleHint").Value, out var trippleHint);
                    var rewardData = new DataTools.PersonalOffer.RewardData(PersonalOfferElementType.TrippleHint, trippleHint);
                    preset.RewardsList.Add(rewardData);
                }

                if (childNode.Attributes?.GetNamedItem("doubleScore") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("doubleScore").Value, out var doubleScore);
                    var rewardData = new DataTools.PersonalOffer.RewardData(PersonalOfferElementType.DoubleScore, doubleScore);
                    preset.RewardsList.Add(rewardData);
                }

                if (childNode.Attributes?.GetNamedItem("maxCombo") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("maxCombo").Value, out var maxCombo);
                    var rewardData = new DataTools.PersonalOffer.RewardData(PersonalOfferElementType.MaxCombo, maxCombo);
                    preset.RewardsList.Add(rewardData);
                }

                if (childNode.Attributes?.GetNamedItem("addTime") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("addTime").Value, out var addTime);
                    var rewardData = new DataTools.PersonalOffer.RewardData(PersonalOfferElementType.AddTime, addTime);
                    preset.RewardsList.Add(rewardData);
                }

                if (childNode.Attributes?.GetNamedItem("magnet") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("magnet").Value, out var magnet);
                    var rewardData = new DataTools.PersonalOffer.RewardData(PersonalOfferElementType.Magnet, magnet);
                    preset.RewardsList.Add(rewardData);
                }

                if (childNode.Attributes?.GetNamedItem("wildCard") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("wildCard").Value, out var wildCard);
                    var rewardData = new DataTools.PersonalOffer.RewardData(PersonalOfferElementType.WildCard, wildCard);
                    preset.RewardsList.Add(rewardData);
                }

                if (childNode.Attributes?.GetNamedItem("energy12") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("energy12").Value, out var energy12);
                    var rewardData = new DataTools.PersonalOffer.RewardData(PersonalOfferElementType.Energy12, energy12);
                    preset.RewardsList.Add(rewardData);
                }

                if (childNode.Attributes?.GetNamedItem("energy36") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("energy36").Value, out var energy36);
                    var rewardData = new DataTools.PersonalOffer.RewardData(PersonalOfferElementType.Energy36, energy36);
                    preset.RewardsList.Add(rewardData);
                }

                if (childNode.Attributes?.GetNamedItem("energy60") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("energy60").Value, out var energy60);
                    var rewardData = new DataTools.PersonalOffer.RewardData(PersonalOfferElementType.Energy60, energy60);
                    preset.RewardsList.Add(rewardData);
                }

                if (childNode.Attributes?.GetNamedItem("energy100") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("energy100").Value, out var energy100);
                    var rewardData = new DataTools.PersonalOffer.RewardData(PersonalOfferElementType.Energy100, energy100);
                    preset.RewardsList.Add(rewardData);
                }

                if (childNode.Attributes?.GetNamedItem("energyUnlim") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("energyUnlim").Value, out var energyUnlim);
                    var rewardData = new DataTools.PersonalOffer.RewardData(PersonalOfferElementType.EnergyUnlim, energyUnlim);
                    preset.RewardsList.Add(rewardData);
                }

                // Added even when neither a price nor any reward was found.
                presets.Add(preset);
            }

            return presets;
        }

        /// <summary>
        /// Reads personal-offer timing settings. A setting element supplies the event time and
        /// first discount; elements named unclassified, minnow, dolphin and whale each supply one
        /// cooldown through ReadCoolDown; other names are ignored. A repeated element overwrites
        /// the values set by an earlier one.
        /// </summary>
        public Models.PersonalOffer.OfferSettingsModel ReadXMLOfferSettings(string nameXMLfile)
        {
            Models.PersonalOffer.OfferSettingsModel offerSettingsModel = new Models.PersonalOffer.OfferSettingsModel();
            LoadXmlText(nameXMLfile);
            // A missing offer_settings root leaves this null and the foreach throws
            // NullReferenceException.
            var settingsNodes = m_xmlDocument.SelectSingleNode("offer_settings")?.ChildNodes;

            foreach (XmlNode childNode in settingsNodes)
            {
                switch (childNode.Name)
                {
                    case "setting":
                        if (childNode.Attributes?.GetNamedItem("eventOnTime") != null)
                        {
                            Int32.TryParse(childNode.Attributes.GetNamedItem("eventOnTime").Value, out int eventTime);
                            offerSettingsModel.EventTime = eventTime;
                        }

                        if (childNode.Attributes?.GetNamedItem("firstDiscount") != null)
                        {
                            Int32.TryParse(childNode.Attributes.GetNamedItem("firstDiscount").Value, out int firstDiscount);
                            offerSettingsModel.FirstDiscount = firstDiscount;
                        }

                        break;
                    
                    case "unclassified":
                        // ReadCoolDown can return null, which is stored as-is when the element has
                        // no qualifying child.
                        offerSettingsModel.UnclassifiedCooldown = ReadCoolDown(childNode);
                        break;
                    
                    case "minnow":
                        offerSettingsModel.MinnowCooldown = ReadCoolDown(childNode);
                        break;
                    
                    case "dolphin":
                        offerSettingsModel.DolphinCooldown = ReadCoolDown(childNode);
                        break;
                    
                    case "whale":
                        offerSettingsModel.WhaleCooldown = ReadCoolDown(childNode);
                        break;
                }
            }

            return offerSettingsModel;
            
            // Takes the first child of a tier element that has both actionCooldown and
            // idleCooldown; preCooldown is optional and defaults to 0. The cooldown is stamped
            // with DateTime.Now, the local time at parse. Returns null when no child qualifies.
            DataTools.PersonalOffer.CoolDownData ReadCoolDown(XmlNode buyerNode)
            {
                foreach (XmlNode childNode in buyerNode.ChildNodes)
                {
                    // Children missing either required attribute, and non-element nodes whose
                    // Attributes is null, are skipped rather than failing the tier.
                    if (childNode.Attributes?.GetNamedItem("actionCooldown") == null ||
                        childNode.Attributes?.GetNamedItem("idleCooldown") == null) continue;
                    
                    Int32.TryParse(childNode.Attributes.GetNamedItem("actionCooldown").Value, out var actionCooldown);
                    Int32.TryParse(childNode.Attributes.GetNamedItem("idleCooldown").Value, out var idleCooldown);

                    int preCooldown = 0;
                    if (childNode.Attributes?.GetNamedItem("preCooldown") != null)
                        Int32.TryParse(childNode.Attributes.GetNamedItem("preCooldown").Value, out preCooldown);
                    
                    // Returning here ignores any later qualifying children.
                    return new DataTools.PersonalOffer.CoolDownData(actionCooldown, idleCooldown, preCooldown, DateTime.Now);
                }
                
                return null;
            }
        }
           
        /// <summary>
        /// Reads feature flags for one experiment group from the path FeatureConfigManager gives
        /// for it. Only children named setting are read, and within one setting the checks form an
        /// else-if chain: an element supplies just the first attribute in chain order that it
        /// carries, except inside the nested else blocks where several checks run independently.
        /// Settings apply in document order, so a later one overrides an earlier one.
        /// </summary>
        public Models.FeatureConfig.FeatureConfigModel ReadXMLFeatureConfig(string configGroup)
        {
            Models.FeatureConfig.FeatureConfigModel featureConfig = new Models.FeatureConfig.FeatureConfigModel();
            // The path is resolved twice, once for the log and once for loading, with the same
            // group both times.
            Debug.Log($"[FileManager] read feature config from file: {Singleton<ApplicationContainer>.Instance.FeatureConfigManager.GetConfigXmlPath(configGroup)}");
            LoadXmlText(Singleton<ApplicationContainer>.Instance.FeatureConfigManager.GetConfigXmlPath(configGroup));
            var settingsNodes = m_xmlDocument.SelectSingleNode("feature_config")?.ChildNodes;

            foreach (XmlNode childNode in settingsNodes)
            {
                // Comments, whitespace and elements with other names are skipped; only setting
                // elements reach the chain.
                if (childNode.Name != "setting") continue;
                // Chain order matters: an element such as setting configName=A maxPopupCount=3
                // sets only ConfigName, because the first matching branch ends the chain for that
                // element.
                if (childNode.Attributes?.GetNamedItem("configName") != null)
                    featureConfig.ConfigName = childNode.Attributes.GetNamedItem("configName").Value;
                
                else if (childNode.Attributes?.GetNamedItem("eventBagsEnabled") != null)
                {
                    // bool.TryParse accepts true or false in any case; on any other text it writes
                    // false, so an unreadable value turns the flag off rather than leaving the
                    // default.
                    bool.TryParse(childNode.Attributes.GetNamedItem("eventBagsEnabled").Value, out var eventBagsEnabled);
                    featureConfig.EventBagsEnabled = eventBagsEnabled;
                }
                
                else if (childNode.Attributes?.GetNamedItem("eventFlowersEnabled") != null)
                {
                    bool.TryParse(childNode.Attributes.GetNamedItem("eventFlowersEnabled").Value, out var eventFlowersEnabled);
                    featureConfig.EventFlowersEnabled = eventFlowersEnabled;
                }
                
                else if (childNode.Attributes?.GetNamedItem("beginnerOfferLevelNumber") != null)
                {
                    // Integers use TryParse with the current culture, so an unparsable value
                    // stores 0.
                    Int32.TryParse(childNode.Attributes.GetNamedItem("beginnerOfferLevelNumber").Value, out var beginnerOfferLevelNumber);
                    featureConfig.BeginnerOfferLevelNumber = beginnerOfferLevelNumber;
                }
                
                else if (childNode.Attributes?.GetNamedItem("maxPopupCount") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("maxPopupCount").Value, out var maxPopupCount);
                    featureConfig.MaxPopupCount = maxPopupCount;
                }
                
                else if (childNode.Attributes?.GetNamedItem("totalPopupCount") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("totalPopupCount").Value, out var totalPopupCount);
                    featureConfig.TotalPopupCount = totalPopupCount;
                }
                
                else if (childNode.Attributes?.GetNamedItem("initialPopupPriorityMaxLevel") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("initialPopupPriorityMaxLevel").Value, out var initialPopupPriorityMaxLevel);
                    featureConfig.InitialPopupPriorityMaxLevel = initialPopupPriorityMaxLevel;
                }
                
                else if (childNode.Attributes?.GetNamedItem("enableAdvancedPopupPriorityAlgorithms") != null)
                {
                    bool.TryParse(childNode.Attributes.GetNamedItem("enableAdvancedPopupPriorityAlgorithms").Value, out var enableAdvancedPopupPriorityAlgorithms);
                    featureConfig.EnableAdvancedPopupPriorityAlgorithms = enableAdvancedPopupPriorityAlgorithms;
                }
                
                else if (childNode.Attributes?.GetNamedItem("EnablePopupRespawn") != null)
                {
                    bool.TryParse(childNode.Attributes.GetNamedItem("EnablePopupRespawn").Value, out var enablePopupRespawn);
                    featureConfig.EnablePopupRespawn = enablePopupRespawn;
                }
                else if (childNode.Attributes?.GetNamedItem("adTimeCharges") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("adTimeCharges").Value, out var adTimeCharges);
                    featureConfig.AdTimeCharges = adTimeCharges;
                }
                else if (childNode.Attributes?.GetNamedItem("EnableAdPlacementsForPayingUsers") != null)
                {
                    bool.TryParse(childNode.Attributes.GetNamedItem("EnableAdPlacementsForPayingUsers").Value, out var enableAdPlacementsForPayingUsers);
                    featureConfig.EnableAdPlacementsForPayingUsers = enableAdPlacementsForPayingUsers;
                }

                else if (childNode.Attributes?.GetNamedItem("InterstitialAfterLevel") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("InterstitialAfterLevel").Value, out var interstitialAfterLevel);
                    featureConfig.InterstitialAfterLevel = interstitialAfterLevel;
                }
                else if (childNode.Attributes?.GetNamedItem("InterstitialCooldownEnabled") != null)
                {
                    bool.TryParse(childNode.Attributes.GetNamedItem("InterstitialCooldownEnabled").Value, out var interstitialCooldownEnabled);
                    featureConfig.InterstitialCooldownEnabled = interstitialCooldownEnabled;
                }
                else if (childNode.Attributes?.GetNamedItem("InterstitialCooldownSeconds") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("InterstitialCooldownSeconds").Value, out var interstitialCooldownSeconds);
                    featureConfig.InterstitialCooldownSeconds = interstitialCooldownSeconds;
                }
                else if (childNode.Attributes?.GetNamedItem("InterstitialProhibitingFlagEnabled") != null)
                {
                    bool.TryParse(childNode.Attributes.GetNamedItem("InterstitialProhibitingFlagEnabled").Value, out var interstitialProhibitingFlagEnabled);
                    featureConfig.InterstitialProhibitingFlagEnabled = interstitialProhibitingFlagEnabled;
                }
                else if (childNode.Attributes?.GetNamedItem("InterstitialThresholdPrice") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("InterstitialThresholdPrice").Value, out var interstitialThresholdPrice);
                    featureConfig.InterstitialThresholdPrice = interstitialThresholdPrice;
                }
                else if (childNode.Attributes?.GetNamedItem("IsInterstitialEnabled") != null)
                {
                    bool.TryParse(childNode.Attributes.GetNamedItem("IsInterstitialEnabled").Value, out var isInterstitialEnabled);
                    featureConfig.IsInterstitialEnabled = isInterstitialEnabled;
                }
                else if (childNode.Attributes?.GetNamedItem("EnablePopupsIfAdsNotLoaded") != null)
                {
                    bool.TryParse(childNode.Attributes.GetNamedItem("EnablePopupsIfAdsNotLoaded").Value, out var enablePopupsIfAdsNotLoaded);
                    featureConfig.EnablePopupsIfAdsNotLoaded = enablePopupsIfAdsNotLoaded;
                }
                else if (childNode.Attributes?.GetNamedItem("enableFreeCrystals") != null)
                {
                    bool.TryParse(childNode.Attributes.GetNamedItem("enableFreeCrystals").Value, out var enableFreeCrystals);
                    featureConfig.EnableFreeCrystals = enableFreeCrystals;
                }
                else if (childNode.Attributes?.GetNamedItem("enableCrystalPopupAfterTutorial") != null)
                {
                    bool.TryParse(childNode.Attributes.GetNamedItem("enableCrystalPopupAfterTutorial").Value, out var enableCrystalPopupAfterTutorial);
                    featureConfig.EnableCrystalPopupAfterTutorial = enableCrystalPopupAfterTutorial;
                }
                else if (childNode.Attributes?.GetNamedItem("crystalPopupCooldown") != null)
                {
                    // Parsed as a float, so a fractional value is kept; an unparsable one stores
                    // 0.
                    float.TryParse(childNode.Attributes.GetNamedItem("crystalPopupCooldown").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var crystalPopupCooldown);
                    featureConfig.CrystalPopupCooldown = crystalPopupCooldown;
                }
                else if (childNode.Attributes?.GetNamedItem("crystalPopupCooldownRoyalClub") != null)
                {
                    float.TryParse(childNode.Attributes.GetNamedItem("crystalPopupCooldownRoyalClub").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var crystalPopupCooldownRoyalClub);
                    featureConfig.CrystalPopupCooldownRoyalClub = crystalPopupCooldownRoyalClub;
                }
                else if (childNode.Attributes?.GetNamedItem("crystalPopupLevelNumber") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("crystalPopupLevelNumber").Value, out var crystalPopupLevelNumber);
                    featureConfig.CrystalPopupLevelNumber = crystalPopupLevelNumber;
                }
                else if (childNode.Attributes?.GetNamedItem("enableCrystalPopupAfterFirstCooldown") != null)
                {
                    bool.TryParse(childNode.Attributes.GetNamedItem("enableCrystalPopupAfterFirstCooldown").Value, out var enableCrystalPopupAfterFirstCooldown);
                    featureConfig.EnableCrystalPopupAfterFirstCooldown = enableCrystalPopupAfterFirstCooldown;
                }
                else
                {
                    // First nested fallback: the wheel-of-fortune flag and its cooldown are read
                    // independently of each other, so one element may set both, and then an
                    // exclusive chain resumes with enableWOFPopup.
                    if (childNode.Attributes?.GetNamedItem("enableADSWhellOfFortune") != null)
                    {
                        bool.TryParse(childNode.Attributes.GetNamedItem("enableADSWhellOfFortune").Value, out var enableADSWhellOfFortune);
                        // The enableADSWhellOfFortune attribute feeds IsEnableWhealOfFortune.
                        featureConfig.IsEnableWhealOfFortune = enableADSWhellOfFortune;
                    }
                    if (childNode.Attributes?.GetNamedItem("culdaunWOF") != null)
                    {
                        float.TryParse(childNode.Attributes.GetNamedItem("culdaunWOF").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var culdaunWOF);
                        // The culdaunWOF attribute feeds CuldaunADSWoF as a float.
                        featureConfig.CuldaunADSWoF = culdaunWOF;
                    }
                    if (childNode.Attributes?.GetNamedItem("enableWOFPopup") != null)
                    {
                        bool.TryParse(childNode.Attributes.GetNamedItem("enableWOFPopup").Value, out var enableWOFPopup);
                        featureConfig.EnableWOFPopup = enableWOFPopup;
                    }
                    else if (childNode.Attributes?.GetNamedItem("enableADSBoost") != null)
                    {
                        bool.TryParse(childNode.Attributes.GetNamedItem("enableADSBoost").Value, out var enableADSBoost);
                        featureConfig.IsEnableADSBoost = enableADSBoost;
                    }
                    else if (childNode.Attributes?.GetNamedItem("adsBoostsStartLevel") != null)
                    {
                        Int32.TryParse(childNode.Attributes.GetNamedItem("adsBoostsStartLevel").Value, out var adsBoostStartLevel);
                        featureConfig.ADSBoostStartLevel = adsBoostStartLevel;
                    }
                    else if (childNode.Attributes?.GetNamedItem("hintBoostRewardCount") != null)
                    {
                        Int32.TryParse(childNode.Attributes.GetNamedItem("hintBoostRewardCount").Value, out var hintBoostRewardCount);
                        featureConfig.HintBoostRewardCount = hintBoostRewardCount;
                    }
                    else if (childNode.Attributes?.GetNamedItem("lineHintBoostRewardCount") != null)
                    {
                        Int32.TryParse(childNode.Attributes.GetNamedItem("lineHintBoostRewardCount").Value, out var lineHintBoostRewardCount);
                        featureConfig.LineHintBoostRewardCount = lineHintBoostRewardCount;
                    }
                    else if (childNode.Attributes?.GetNamedItem("enableStarADS") != null)
                    {
                        bool.TryParse(childNode.Attributes.GetNamedItem("enableStarADS").Value, out var enableStarADS);
                        featureConfig.IsEnableStarAds = enableStarADS;
                    }
                    else if (childNode.Attributes?.GetNamedItem("starsADSStartLevel") != null)
                    {
                        Int32.TryParse(childNode.Attributes.GetNamedItem("starsADSStartLevel").Value, out var starsADSStartLevel);
                        featureConfig.StarsADSStartLevel = starsADSStartLevel;
                    }
                    else if (childNode.Attributes?.GetNamedItem("personalOfferStartAfterLevel") != null)
                    {
                        Int32.TryParse(childNode.Attributes.GetNamedItem("personalOfferStartAfterLevel").Value, out var personalOfferStartAfterLevel);
                        featureConfig.PersonalOfferStartAfterLevel = personalOfferStartAfterLevel;
                    }
                    else
                    {
                        // Second nested fallback: personalOfferEnableDegradation is read on its
                        // own, then Buildversion is exclusive with everything further down.
                        if (childNode.Attributes?.GetNamedItem("personalOfferEnableDegradation") != null)
                        {
                            bool.TryParse(childNode.Attributes.GetNamedItem("personalOfferEnableDegradation").Value, out var personalOfferEnableDegradation);
                            featureConfig.PersonalOfferEnableDegradation = personalOfferEnableDegradation;
                        }
                        if (childNode.Attributes?.GetNamedItem("Buildversion") != null)
                        {
                            // Stored as raw text, not parsed.
                            featureConfig.BuildVersion = childNode.Attributes.GetNamedItem("Buildversion").Value;
                        }
                        else
                        {
                            // Third nested fallback: the two beginner-offer flags are checked
                            // independently, then Codeversion and
                            // IsPreLevelBoosterAdsMonetizationActive form a short exclusive pair.
                            if (childNode.Attributes?.GetNamedItem("isBeginnerOfferAlternativeEnabled") != null)
                            {
                                bool.TryParse(childNode.Attributes.GetNamedItem("isBeginnerOfferAlternativeEnabled").Value, out var isBeginnerOfferAlternativeEnabled);
                                featureConfig.IsBeginnerOfferAlternativeEnabled = isBeginnerOfferAlternativeEnabled;
                            }
                            if (childNode.Attributes?.GetNamedItem("isNewBeginnerOfferIconEnabled") != null)
                            {
                                bool.TryParse(childNode.Attributes.GetNamedItem("isNewBeginnerOfferIconEnabled").Value, out var isNewBeginnerOfferIconEnabled);
                                featureConfig.IsNewBeginnerOfferIconEnabled = isNewBeginnerOfferIconEnabled;
                            }
                            if (childNode.Attributes?.GetNamedItem("Codeversion") != null)
                            {
                                Int32.TryParse(childNode.Attributes.GetNamedItem("Codeversion").Value, out var codeVersion);
                                featureConfig.CodeVersion = codeVersion;
                            }
                            else if (childNode.Attributes?.GetNamedItem("IsPreLevelBoosterAdsMonetizationActive") != null)
                            {
                                bool.TryParse(childNode.Attributes.GetNamedItem("IsPreLevelBoosterAdsMonetizationActive").Value, out var isPreLevelBoosterAdsMonetizationActive);
                                featureConfig.IsPreLevelBoosterAdsMonetizationActive = isPreLevelBoosterAdsMonetizationActive;
                            }
                            else
                            {
                                // Innermost fallback: from here down to FPOCooldownTime every
                                // attribute is checked independently, so one setting element can
                                // carry any number of them; the chain that begins at
                                // safeLevelNumber is exclusive again.
                                if (childNode.Attributes?.GetNamedItem("StartLevelIndexForPreLevelBoosterAd") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("StartLevelIndexForPreLevelBoosterAd").Value, out var startLevelIndexForPreLevelBoosterAd);
                                    featureConfig.StartLevelIndexForPreLevelBoosterAd = startLevelIndexForPreLevelBoosterAd;
                                }
                                if (childNode.Attributes?.GetNamedItem("PreLevelBoosterAdCooldown") != null)
                                {
                                    // Parsed with the invariant culture used elsewhere, so a
                                    // decimal point is expected regardless of device locale.
                                    float.TryParse(childNode.Attributes.GetNamedItem("PreLevelBoosterAdCooldown").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var preLevelBoosterAdCooldown);
                                    featureConfig.PreLevelBoosterAdCooldown = preLevelBoosterAdCooldown;
                                }
                                if (childNode.Attributes?.GetNamedItem("PreLevelBoosterAdAvailableForPayingUsers") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("PreLevelBoosterAdAvailableForPayingUsers").Value, out var preLevelBoosterAdAvailableForPayingUsers);
                                    featureConfig.PreLevelBoosterAdAvailableForPayingUsers = preLevelBoosterAdAvailableForPayingUsers;
                                }
                                if (childNode.Attributes?.GetNamedItem("PreLevelBoosterAdAvailableForCommercialLevel") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("PreLevelBoosterAdAvailableForCommercialLevel").Value, out var preLevelBoosterAdAvailableForCommercialLevel);
                                    featureConfig.PreLevelBoosterAdAvailableForCommercialLevel = preLevelBoosterAdAvailableForCommercialLevel;
                                }
                                if (childNode.Attributes?.GetNamedItem("StartLevelIndexForLevelBoosterAd") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("StartLevelIndexForLevelBoosterAd").Value, out var startLevelIndexForLevelBoosterAd);
                                    featureConfig.StartLevelIndexForLevelBoosterAd = startLevelIndexForLevelBoosterAd;
                                }
                                if (childNode.Attributes?.GetNamedItem("GameTimeAdCooldownInSeconds") != null)
                                {
                                    float.TryParse(childNode.Attributes.GetNamedItem("GameTimeAdCooldownInSeconds").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var gameTimeAdCooldownInSeconds);
                                    featureConfig.GameTimeAdCooldownInSeconds = gameTimeAdCooldownInSeconds;
                                }
                                if (childNode.Attributes?.GetNamedItem("LevelAdClipRechargeDuration") != null)
                                {
                                    float.TryParse(childNode.Attributes.GetNamedItem("LevelAdClipRechargeDuration").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var levelAdClipRechargeDuration);
                                    featureConfig.LevelAdClipRechargeDuration = levelAdClipRechargeDuration;
                                }
                                if (childNode.Attributes?.GetNamedItem("LevelBoosterAdAvailableForPayingUsers") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("LevelBoosterAdAvailableForPayingUsers").Value, out var levelBoosterAdAvailableForPayingUsers);
                                    featureConfig.LevelBoosterAdAvailableForPayingUsers = levelBoosterAdAvailableForPayingUsers;
                                }
                                if (childNode.Attributes?.GetNamedItem("isHintAvailableForAdWatch") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("isHintAvailableForAdWatch").Value, out var isHintAvailableForAdWatch);
                                    // Only a true value adds the booster; false or unparsable text
                                    // leaves the collection unchanged and does not remove an entry
                                    // added by an earlier setting.
                                    if (isHintAvailableForAdWatch)
                                    {
                                        featureConfig.BoostersAvailableForAdWatch.Add(ConsumableLevelBoostType.Hint);
                                    }
                                }
                                if (childNode.Attributes?.GetNamedItem("isTimeFreezeAvailableForAdWatch") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("isTimeFreezeAvailableForAdWatch").Value, out var isTimeFreezeAvailableForAdWatch);
                                    if (isTimeFreezeAvailableForAdWatch)
                                    {
                                        featureConfig.BoostersAvailableForAdWatch.Add(ConsumableLevelBoostType.FreezeTime);
                                    }
                                }
                                if (childNode.Attributes?.GetNamedItem("isLineHintAvailableForAdWatch") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("isLineHintAvailableForAdWatch").Value, out var isLineHintAvailableForAdWatch);
                                    if (isLineHintAvailableForAdWatch)
                                    {
                                        featureConfig.BoostersAvailableForAdWatch.Add(ConsumableLevelBoostType.LineHint);
                                    }
                                }
                                if (childNode.Attributes?.GetNamedItem("BoostRewardCountPerAd") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("BoostRewardCountPerAd").Value, out var boostRewardCountPerAd);
                                    featureConfig.BoostRewardCountPerAd = boostRewardCountPerAd;
                                }
                                if (childNode.Attributes?.GetNamedItem("IsLevelBoosterAdsMonetizationActive") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("IsLevelBoosterAdsMonetizationActive").Value, out var isLevelBoosterAdsMonetizationActive);
                                    featureConfig.IsLevelBoosterAdsMonetizationActive = isLevelBoosterAdsMonetizationActive;
                                }
                                if (childNode.Attributes?.GetNamedItem("IsDoubleCrystalAdOfferActive") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("IsDoubleCrystalAdOfferActive").Value, out var isDoubleCrystalAdOfferActive);
                                    featureConfig.IsDoubleCrystalAdOfferActive = isDoubleCrystalAdOfferActive;
                                }
                                if (childNode.Attributes?.GetNamedItem("IsDoubleCrystalAdOfferAvailableOnAllLevels") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("IsDoubleCrystalAdOfferAvailableOnAllLevels").Value, out var isDoubleCrystalAdOfferAvailableOnAllLevels);
                                    featureConfig.IsDoubleCrystalAdOfferAvailableOnAllLevels = isDoubleCrystalAdOfferAvailableOnAllLevels;
                                }
                                if (childNode.Attributes?.GetNamedItem("IsDoubleCrystalAdOfferAvailableForPayingUsers") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("IsDoubleCrystalAdOfferAvailableForPayingUsers").Value, out var isDoubleCrystalAdOfferAvailableForPayingUsers);
                                    featureConfig.IsDoubleCrystalAdOfferAvailableForPayingUsers = isDoubleCrystalAdOfferAvailableForPayingUsers;
                                }
                                if (childNode.Attributes?.GetNamedItem("DoubleCrystalAdOfferStartLevel") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("DoubleCrystalAdOfferStartLevel").Value, out var doubleCrystalAdOfferStartLevel);
                                    featureConfig.DoubleCrystalAdOfferStartLevel = doubleCrystalAdOfferStartLevel;
                                }
                                if (childNode.Attributes?.GetNamedItem("DoubleCrystalAdNonCommercialMultiplier") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("DoubleCrystalAdNonCommercialMultiplier").Value, out var doubleCrystalAdNonCommercialMultiplier);
                                    featureConfig.DoubleCrystalAdNonCommercialMultiplier = doubleCrystalAdNonCommercialMultiplier;
                                }
                                if (childNode.Attributes?.GetNamedItem("DoubleCrystalAdCommercialMultiplier") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("DoubleCrystalAdCommercialMultiplier").Value, out var doubleCrystalAdCommercialMultiplier);
                                    featureConfig.DoubleCrystalAdCommercialMultiplier = doubleCrystalAdCommercialMultiplier;
                                }
                                if (childNode.Attributes?.GetNamedItem("IsCrystalCloudOfferWithSpinActive") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("IsCrystalCloudOfferWithSpinActive").Value, out var isCrystalCloudOfferWithSpinActive);
                                    featureConfig.IsCrystalCloudOfferWithSpinActive = isCrystalCloudOfferWithSpinActive;
                                }
                                if (childNode.Attributes?.GetNamedItem("IsBoosterSettingsExperimentActive") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("IsBoosterSettingsExperimentActive").Value, out var isBoosterSettingsExperimentActive);
                                    featureConfig.IsBoosterSettingsExperimentActive = isBoosterSettingsExperimentActive;
                                }
                                if (childNode.Attributes?.GetNamedItem("PocketWatchAddTimeValue") != null)
                                {
                                    float.TryParse(childNode.Attributes.GetNamedItem("PocketWatchAddTimeValue").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var pocketWatchAddTimeValue);
                                    featureConfig.PocketWatchAddTimeValue = pocketWatchAddTimeValue;
                                }
                                if (childNode.Attributes?.GetNamedItem("TimeFreezeDurationValue") != null)
                                {
                                    float.TryParse(childNode.Attributes.GetNamedItem("TimeFreezeDurationValue").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var timeFreezeDurationValue);
                                    featureConfig.TimeFreezeDurationValue = timeFreezeDurationValue;
                                }
                                if (childNode.Attributes?.GetNamedItem("StartWildCardCount") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("StartWildCardCount").Value, out var startWildCardCount);
                                    featureConfig.StartWildCardCount = startWildCardCount;
                                }
                                if (childNode.Attributes?.GetNamedItem("MagnetPairCountValue") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("MagnetPairCountValue").Value, out var magnetPairCountValue);
                                    featureConfig.MagnetPairCountValue = magnetPairCountValue;
                                }
                                if (childNode.Attributes?.GetNamedItem("IsEnableAdsLevelBoostPlacment") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("IsEnableAdsLevelBoostPlacment").Value, out var isEnableAdsLevelBoostPlacment);
                                    featureConfig.IsEnableAdsLevelBoostPlacment = isEnableAdsLevelBoostPlacment;
                                }
                                if (childNode.Attributes?.GetNamedItem("IsLevelLooseAdPlacementActive") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("IsLevelLooseAdPlacementActive").Value, out var isLevelLooseAdPlacementActive);
                                    featureConfig.IsLevelLooseAdPlacementActive = isLevelLooseAdPlacementActive;
                                }
                                if (childNode.Attributes?.GetNamedItem("DefaultLogicStartLevelIndex") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("DefaultLogicStartLevelIndex").Value, out var defaultLogicStartLevelIndex);
                                    featureConfig.DefaultLogicStartLevelIndex = defaultLogicStartLevelIndex;
                                }
                                if (childNode.Attributes?.GetNamedItem("DefaultLogicPlacementsCount") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("DefaultLogicPlacementsCount").Value, out var defaultLogicPlacementsCount);
                                    featureConfig.DefaultLogicPlacementsCount = defaultLogicPlacementsCount;
                                }
                                if (childNode.Attributes?.GetNamedItem("IsEvolvedLogicEnabled") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("IsEvolvedLogicEnabled").Value, out var isEvolvedLogicEnabled);
                                    featureConfig.IsEvolvedLogicEnabled = isEvolvedLogicEnabled;
                                }
                                if (childNode.Attributes?.GetNamedItem("EvolvedLogicStartLevelIndex") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("EvolvedLogicStartLevelIndex").Value, out var evolvedLogicStartLevelIndex);
                                    featureConfig.EvolvedLogicStartLevelIndex = evolvedLogicStartLevelIndex;
                                }
                                if (childNode.Attributes?.GetNamedItem("EvolvedLogicPlacementsCount") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("EvolvedLogicPlacementsCount").Value, out var evolvedLogicPlacementsCount);
                                    featureConfig.EvolvedLogicPlacementsCount = evolvedLogicPlacementsCount;
                                }
                                if (childNode.Attributes?.GetNamedItem("AdditionalTimeRewardInSecondsValue") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("AdditionalTimeRewardInSecondsValue").Value, out var additionalTimeRewardInSecondsValue);
                                    featureConfig.AdditionalTimeRewardInSecondsValue = additionalTimeRewardInSecondsValue;
                                }
                                if (childNode.Attributes?.GetNamedItem("SecondRewardCountValue") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("SecondRewardCountValue").Value, out var secondRewardCountValue);
                                    featureConfig.SecondRewardCountValue = secondRewardCountValue;
                                }
                                if (childNode.Attributes?.GetNamedItem("ThirdRewardCountValue") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("ThirdRewardCountValue").Value, out var thirdRewardCountValue);
                                    featureConfig.ThirdRewardCountValue = thirdRewardCountValue;
                                }
                                if (childNode.Attributes?.GetNamedItem("RoyalClubOfferAvailable") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("RoyalClubOfferAvailable").Value, out var royalClubOfferAvailable);
                                    featureConfig.RoyalClubOfferAvailable = royalClubOfferAvailable;
                                }
                                if (childNode.Attributes?.GetNamedItem("RoyalClubBigOfferAvailable") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("RoyalClubBigOfferAvailable").Value, out var royalClubBigOfferAvailable);
                                    featureConfig.RoyalClubBigOfferAvailable = royalClubBigOfferAvailable;
                                }
                                if (childNode.Attributes?.GetNamedItem("RoyalClubOfferDurationMins") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("RoyalClubOfferDurationMins").Value, out var royalClubOfferDurationMins);
                                    featureConfig.RoyalClubOfferDurationMins = royalClubOfferDurationMins;
                                }
                                if (childNode.Attributes?.GetNamedItem("RoyalClubExpensiveSubscription") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("RoyalClubExpensiveSubscription").Value, out var royalClubExpensiveSubscription);
                                    featureConfig.RoyalClubExpensiveSubscription = royalClubExpensiveSubscription;
                                }
                                if (childNode.Attributes?.GetNamedItem("RoyalClubNewOfferEnabled") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("RoyalClubNewOfferEnabled").Value, out var royalClubNewOfferEnabled);
                                    featureConfig.RoyalClubNewOfferEnabled = royalClubNewOfferEnabled;
                                }
                                if (childNode.Attributes?.GetNamedItem("FPOIsOfferEnabled") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("FPOIsOfferEnabled").Value, out var fpoIsOfferEnabled);
                                    featureConfig.FPOIsOfferEnabled = fpoIsOfferEnabled;
                                }
                                if (childNode.Attributes?.GetNamedItem("FPOBoostersMultiplier") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("FPOBoostersMultiplier").Value, out var fpoBoostersMultiplier);
                                    featureConfig.FPOBoostersMultiplier = fpoBoostersMultiplier;
                                }
                                if (childNode.Attributes?.GetNamedItem("FPOStartAfterLevel") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("FPOStartAfterLevel").Value, out var fpoStartAfterLevel);
                                    featureConfig.FPOStartAfterLevel = fpoStartAfterLevel;
                                }
                                if (childNode.Attributes?.GetNamedItem("FPOCrystalsMultiplier") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("FPOCrystalsMultiplier").Value, out var fpoCrystalsMultiplier);
                                    featureConfig.FPOCrystalsMultiplier = fpoCrystalsMultiplier;
                                }
                                if (childNode.Attributes?.GetNamedItem("FPOOfferTimes") != null)
                                {
                                    // Comma list that replaces any earlier list; each entry that
                                    // fails to parse is stored as 0. Example: 30,60,x gives 30, 60
                                    // and 0.
                                    var FPOOfferTimesArray = childNode.Attributes.GetNamedItem("FPOOfferTimes").Value.Split(',');
                                    var FPOOfferTimes = new List<int>();
                                    foreach (var item in FPOOfferTimesArray)
                                    {
                                        Int32.TryParse(item, out var FPOOfferTime);
                                        FPOOfferTimes.Add(FPOOfferTime);
                                    }

                                    featureConfig.FPOOfferTimes = FPOOfferTimes;
                                }
                                if (childNode.Attributes?.GetNamedItem("FPOCooldownTime") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("FPOCooldownTime").Value, out var FPOCooldownTime);
                                    featureConfig.FPOCooldownTime = FPOCooldownTime;
                                }
                                // Exclusive chain again: an element that reaches this point
                                // supplies only the first of these attributes it carries.
                                if (childNode.Attributes?.GetNamedItem("safeLevelNumber") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("safeLevelNumber").Value, out var safeLevelNumber);
                                    featureConfig.SafeLevelNumber = safeLevelNumber;
                                }
                                else if (childNode.Attributes?.GetNamedItem("alternativeSafeViewEnabled") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("alternativeSafeViewEnabled").Value, out var alternativeSafeViewEnabled);
                                    featureConfig.AlternativeSafeViewEnabled = alternativeSafeViewEnabled;
                                }
                                else if (childNode.Attributes?.GetNamedItem("EnergyAdCharges") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("EnergyAdCharges").Value, out var energyadcharges);
                                    featureConfig.EnergyAdCharges = energyadcharges;
                                }
                                else if (childNode.Attributes?.GetNamedItem("IsLoseLevelSecondChanceOptionOverriden") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("IsLoseLevelSecondChanceOptionOverriden").Value, out var IsLoseLevelSecondChanceOptionOverriden);
                                    featureConfig.IsLoseLevelSecondChanceOptionOverriden = IsLoseLevelSecondChanceOptionOverriden;
                                }
                                else if (childNode.Attributes?.GetNamedItem("WFOIsEnabled") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("WFOIsEnabled").Value, out var wfoIsEnabled);
                                    featureConfig.WFOIsEnabled = wfoIsEnabled;
                                }
                                else if (childNode.Attributes?.GetNamedItem("WFOStartAfterLevel") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("WFOStartAfterLevel").Value, out var wfoStartAfterLevel);
                                    featureConfig.WFOStartAfterLevel = wfoStartAfterLevel;
                                }
                                else if (childNode.Attributes?.GetNamedItem("WFOTimeMins") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("WFOTimeMins").Value, out var wfoTimeMins);
                                    featureConfig.WFOTimeMins = wfoTimeMins;
                                }
                                else if (childNode.Attributes?.GetNamedItem("DROIsEnabled") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("DROIsEnabled").Value, out var droIsEnabled);
                                    featureConfig.DROIsEnabled = droIsEnabled;
                                }
                                else if (childNode.Attributes?.GetNamedItem("DROChances") != null)
                                {
                                    // Comma list of floats read with the invariant culture, so
                                    // each entry must use a dot as its decimal mark, the comma
                                    // already being the separator; an unparsable entry stores 0.
                                    // Example: 0.5,0.25 gives 0.5 and 0.25, and the list replaces
                                    // any earlier one.
                                    var DroChancesArray = childNode.Attributes.GetNamedItem("DROChances").Value.Split(',');
                                    List<float> DroChances = new List<float>();
                                    foreach (var item in DroChancesArray)
                                    {
                                        float.TryParse(item, NumberStyles.Float, CultureInfo.InvariantCulture, out var DroChance);
                                        DroChances.Add(DroChance);
                                    }
                                    featureConfig.DROChances = DroChances;
                                }
                                else if (childNode.Attributes?.GetNamedItem("CupsStartAfterLevel") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("CupsStartAfterLevel").Value, out var cupsStartAfterLevel);
                                    featureConfig.CupsStartAfterLevel = cupsStartAfterLevel;
                                }
                                else if (childNode.Attributes?.GetNamedItem("SOIsEnabled") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("SOIsEnabled").Value, out var soIsEnabled);
                                    featureConfig.SOIsEnabled = soIsEnabled;
                                }
                                else if (childNode.Attributes?.GetNamedItem("SOStartAfterLevel") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("SOStartAfterLevel").Value, out var soStartAfterLevel);
                                    featureConfig.SOStartAfterLevel = soStartAfterLevel;
                                }
                                else if (childNode.Attributes?.GetNamedItem("SOTimeMins") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("SOTimeMins").Value, out var soTimeMins);
                                    featureConfig.SOTimeMins = soTimeMins;
                                }
                                else if (childNode.Attributes?.GetNamedItem("SORespawnMins") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("SORespawnMins").Value, out var soRespawnMins);
                                    featureConfig.SORespawnMins = soRespawnMins;
                                }
                                else if (childNode.Attributes?.GetNamedItem("SPOIsEnabled") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("SPOIsEnabled").Value, out var spoIsEnabled);
                                    featureConfig.SPOIsEnabled = spoIsEnabled;
                                }
                                else if (childNode.Attributes?.GetNamedItem("SPOStartAfterLevel") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("SPOStartAfterLevel").Value, out var spoStartAfterLevel);
                                    featureConfig.SPOStartAfterLevel = spoStartAfterLevel;
                                }
                                else if (childNode.Attributes?.GetNamedItem("IsSbDoubleRewardCloudActive") != null)
                                {
                                    bool.TryParse(childNode.Attributes.GetNamedItem("IsSbDoubleRewardCloudActive").Value, out var isSbDoubleRewardCloudActive);
                                    featureConfig.IsSbDoubleRewardCloudActive = isSbDoubleRewardCloudActive;
                                }
                                else if (childNode.Attributes?.GetNamedItem("SbDoubleRewardMultiplier") != null)
                                {
                                    Int32.TryParse(childNode.Attributes.GetNamedItem("SbDoubleRewardMultiplier").Value, out var sbDoubleRewardMultiplier);
                                    featureConfig.SbDoubleRewardMultiplier = sbDoubleRewardMultiplier;
                                }
                                else
                                {
                                    // Last fallback: these two flags are read independently of
                                    // each other.
                                    if (childNode.Attributes?.GetNamedItem("HasTipAnyPurchaseDisableInter") != null)
                                    {
                                        bool.TryParse(childNode.Attributes.GetNamedItem("HasTipAnyPurchaseDisableInter").Value, out var hasTipAnyPurchaseDisableInter);
                                        featureConfig.HasTipAnyPurchaseDisableInter = hasTipAnyPurchaseDisableInter;
                                    }
                                    if (childNode.Attributes?.GetNamedItem("SubscriptionOfferIsEnabled") != null)
                                    {
                                        bool.TryParse(childNode.Attributes.GetNamedItem("SubscriptionOfferIsEnabled").Value, out var subscriptionOfferIsEnabled);
                                        featureConfig.SubscriptionOfferIsEnabled = subscriptionOfferIsEnabled;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Properties that no setting element touched keep the defaults of a new
            // FeatureConfigModel.
            return featureConfig;
        }

        /// <summary>
        /// Builds popup queue definitions from setting elements under popup_settings. A load
        /// failure is logged and returns an empty list. Each element needs a type and a priority to
        /// produce an item; class, subClass, firstPriority, initialPriority and respawnMins are
        /// optional.
        /// </summary>
        public List<Assets.Scripts.System.Tools.Popup.PopupQueueItemModel> ReadXMLPopupSettings(string nameXMLfile)
        {
            List<Assets.Scripts.System.Tools.Popup.PopupQueueItemModel> result = new();

            if (!LoadXmlText(nameXMLfile))
            {
                Application.Console.LOG($"[FileManager] Error. Xml was not loaded {nameXMLfile}");
                return result;
            }

            var settingsNode = m_xmlDocument.SelectSingleNode("popup_settings")?.ChildNodes;

            foreach (XmlNode node in settingsNode)
            {
                if (node.Name != "setting")
                    continue;
                // Nullable so that a missing type attribute can be told apart from any real
                // PopupType value at the check before adding.
                PopupType? newPopupType = null;
                if (node.Attributes?.GetNamedItem("type") != null)
                {
                    // Enum.Parse is case-sensitive and throws ArgumentException for a name
                    // PopupType does not define, which aborts the whole read.
                    newPopupType = (PopupType)Enum.Parse(typeof(PopupType), node.Attributes.GetNamedItem("type").Value);
                }

                // Fallback class when the attribute is absent; a present but unknown name throws
                // like the type parse.
                PopupClass newPopupClass = PopupClass.Other;
                if (node.Attributes?.GetNamedItem("class") != null)
                {
                    newPopupClass = (PopupClass)Enum.Parse(typeof(PopupClass), node.Attributes.GetNamedItem("class").Value);
                }

                // Fallback subclass when the attribute is absent; a present but unknown name
                // throws.
                Application.PopupSubClass newPopupSubClass = Application.PopupSubClass.Regular;
                if (node.Attributes?.GetNamedItem("subClass") != null)
                {
                    newPopupSubClass = (Application.PopupSubClass)Enum.Parse(typeof(Application.PopupSubClass), node.Attributes.GetNamedItem("subClass").Value);
                }

                // -1 marks a missing priority; the check before adding uses it to skip the
                // element.
                int intPriorityMajor = -1;
                int intPriorityMinor = 0;
                if (node.Attributes?.GetNamedItem("priority") != null)
                {
                    var string1 = node.Attributes?.GetNamedItem("priority").Value;
                    // Priority is major.minor. Example: 5.2 gives major 5 and minor 2; 7 gives
                    // major 7 and minor 0; 5.25 gives minor 25, since the part after the dot is
                    // read as a whole integer. An unparsable major becomes 0, which passes the -1
                    // check, while an explicit -1 is skipped like a missing priority.
                    string[] values = string1.Split('.');
                    Int32.TryParse(values[0], out intPriorityMajor);
                    if (values.Length > 1)
                        Int32.TryParse(values[1], out intPriorityMinor);
                }
                
                // firstPriority and initialPriority fall back to the major priority when absent;
                // present but unparsable values become 0.
                int intFirstPriority = intPriorityMajor;
                if (node.Attributes?.GetNamedItem("firstPriority") != null)
                {
                    Int32.TryParse(node.Attributes?.GetNamedItem("firstPriority").Value, out intFirstPriority);
                }
                
                int intInitialPriority = intPriorityMajor;
                if (node.Attributes?.GetNamedItem("initialPriority") != null)
                {
                    Int32.TryParse(node.Attributes?.GetNamedItem("initialPriority").Value, out intInitialPriority);
                }

                var respawnMins = 0.0f;
                if (node.Attributes?.GetNamedItem("respawnMins") != null)
                {
                    // Fractional minutes are allowed; absent or unparsable gives 0.
                    float.TryParse(node.Attributes?.GetNamedItem("respawnMins").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out respawnMins);
                }

                // Elements with a type but no priority, or a priority but no type, are dropped
                // without a log line.
                if (newPopupType.HasValue && intPriorityMajor != -1)
                {
                    result.Add(new Assets.Scripts.System.Tools.Popup.PopupQueueItemModel()
                    {
                        Type = newPopupType.Value,
                        Class = newPopupClass,
                        SubClass = newPopupSubClass,
                        PriorityMajor = intPriorityMajor,
                        PriorityMinor = intPriorityMinor,
                        FirstPriority = intFirstPriority,
                        InitialPriority = intInitialPriority,
                        RespawnMins = respawnMins
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// Folds the children of an event node into one TimedGameEventConfig. A rewards child with
        /// content goes to ParseTimedGameEventRewards; every other child has its scheduling
        /// attributes read, later children overwriting earlier ones. Attributes that no child
        /// carries keep the config's defaults.
        /// </summary>
        private TimedGameEventConfig ParseTimedGameEventConfig(XmlNode node)
        {
            var result = new TimedGameEventConfig();
            foreach (XmlNode childNode in node?.ChildNodes)
            {
                // HasChildNodes keeps an empty rewards element away from the reward parser; such
                // an element falls through to the attribute reads instead.
                if (childNode.HasChildNodes && childNode.Name == "rewards")
                {
                    ParseTimedGameEventRewards(childNode, result);
                    continue;
                }

                // Every other child is expected to be an element, since its Attributes collection
                // is read directly.
                var maxRewardsLevel = childNode.Attributes.GetNamedItem("maxRewardsLevel");
                var startDayAttribute = childNode.Attributes.GetNamedItem("startDay");
                var finishDayAttribute = childNode.Attributes.GetNamedItem("finishDay");
                var minLevelAttribute = childNode.Attributes.GetNamedItem("minLevel");
                var levelsCountAttribute = childNode.Attributes.GetNamedItem("levelsCountToUpgrade");
                var activeDaysAttribute = childNode.Attributes.GetNamedItem("daysActive");
                // The attribute is spelled daysWeit in the XML and feeds DaysWait.
                var waitDaysAttribute = childNode.Attributes.GetNamedItem("daysWeit");
                if (maxRewardsLevel != null)
                {
                    int.TryParse(maxRewardsLevel.Value, out var maxRewardsLevel1);
                    result.MaxRewardsLevel = maxRewardsLevel1;
                }

                if (startDayAttribute != null)
                {
                    Int32.TryParse(startDayAttribute.Value, out var startDate);
                    result.StartDay = startDate;
                }

                if (finishDayAttribute != null)
                {
                    Int32.TryParse(finishDayAttribute.Value, out var endDate);
                    result.FinishDay = endDate;
                }

                if (minLevelAttribute != null)
                {
                    Int32.TryParse(minLevelAttribute.Value, out var minLevel);
                    result.MinLevel = minLevel;
                }

                if (levelsCountAttribute != null)
                {
                    Int32.TryParse(levelsCountAttribute.Value, out var levelsCount);
                    result.LevelsCountToUpgrade = levelsCount;
                }

                if (activeDaysAttribute != null)
                {
                    Int32.TryParse(activeDaysAttribute.Value, out var activeDays);
                    result.DaysActive = activeDays;
                }

                if (waitDaysAttribute != null)
                {
                    Int32.TryParse(waitDaysAttribute.Value, out var waitDays);
                    result.DaysWait = waitDays;
                }
            }

            return result;
        }

        /// <summary>
        /// Adds one GameEventsRewardsModel per child of a rewards element to config.rewardsCount,
        /// keyed by the child's level attribute. Each grandchild becomes one treasure-path reward,
        /// and the wildcard, triple-hint, level-upgrade and time-freeze counts come from the
        /// child's own attributes.
        /// </summary>
        private void ParseTimedGameEventRewards(XmlNode node, TimedGameEventConfig config)
        {
            foreach (XmlNode childNode in node?.ChildNodes)
            {
                var levelAttribute = childNode.Attributes.GetNamedItem("level");
                var levelsCountUpgrateAttribute = childNode.Attributes.GetNamedItem("levelsCountUpgrade");
                var wildcardCountAttribute = childNode.Attributes.GetNamedItem("wildcardCount");
                var tripleHintsCountAttribute = childNode.Attributes.GetNamedItem("tripleHintsCount");
                var timeFreezeAttribute = childNode.Attributes.GetNamedItem("timeFreez");
                // The level attribute has to be present, as its Value is read without a check; an
                // unparsable level becomes key 0.
                Int32.TryParse(levelAttribute.Value, out var levelResult);
                var rewardModel = new GameEventsRewardsModel();
                foreach (XmlNode node1 in childNode.ChildNodes)
                {
                    // None is kept only when the type attribute is absent; when it is present but
                    // not a known name, Enum.TryParse overwrites it with the enum's zero value.
                    var rewardType = ItemRewardType.None;
                    // -1 marks a missing value attribute; a present but unparsable value becomes
                    // 0, so the two cases stay distinguishable downstream.
                    var amount = -1f;
                    if (node1.Attributes.GetNamedItem("type") != null)
                        Enum.TryParse(node1.Attributes.GetNamedItem("type").Value, out rewardType);
                    if (node1.Attributes.GetNamedItem("value") != null)
                        Single.TryParse(node1.Attributes.GetNamedItem("value").Value,
                            NumberStyles.Float, CultureInfo.InvariantCulture,
                            out amount);
                    var pathReward = new GameEventTreasurePathRewrdsModel(rewardType, amount);
                    rewardModel.rewardTreasurePath.Add(pathReward);
                }

                // TryParse writes straight into the model's fields; a present but unparsable
                // attribute sets the field to 0, an absent one leaves it alone.
                if (wildcardCountAttribute != null) Int32.TryParse(wildcardCountAttribute.Value, out rewardModel.wildcardCount);
                if (tripleHintsCountAttribute != null) Int32.TryParse(tripleHintsCountAttribute.Value, out rewardModel.tripleHintsCount);
                if (levelsCountUpgrateAttribute != null) Int32.TryParse(levelsCountUpgrateAttribute.Value, out rewardModel.levelsCountUpgrade);
                if (timeFreezeAttribute != null) Int32.TryParse(timeFreezeAttribute.Value, out rewardModel.timeFreeze);
                config.rewardsCount.Add(levelResult, rewardModel);
            }
        }

        /// <summary>
        /// Turns each child of a difficulty section into one DifficultySettingsModel, in document
        /// order. Absent attributes keep the model defaults and present but unparsable ones become
        /// 0; multiplier is a float read with the invariant culture.
        /// </summary>
        private List<Models.Difficulty.DifficultySettingsModel> ParseDifficultySettings(XmlNode node)
        {
            var result = new List<Models.Difficulty.DifficultySettingsModel>();
            foreach (XmlNode childNode in node.ChildNodes)
            {
                var loseCountAttribute = childNode.Attributes.GetNamedItem("loseCount");
                var difficultyAttribute = childNode.Attributes.GetNamedItem("difficulty");
                var multiplierAttribute = childNode.Attributes.GetNamedItem("multiplier");
                var fakesToRemoveAttribute = childNode.Attributes.GetNamedItem("fakesToRemove");
                var maxRadiusAttribute = childNode.Attributes.GetNamedItem("maxRadius");
                var difficultyModel = new Models.Difficulty.DifficultySettingsModel();
                if (loseCountAttribute != null)
                {
                    int.TryParse(loseCountAttribute.Value, out var loseCount);
                    difficultyModel.LoseCount = loseCount;
                }

                if (difficultyAttribute != null)
                {
                    Int32.TryParse(difficultyAttribute.Value, out var difficultyResult);
                    difficultyModel.Difficulty = difficultyResult;
                }

                if (multiplierAttribute != null)
                {
                    Single.TryParse(multiplierAttribute.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var multiplier);
                    difficultyModel.Multiplier = multiplier;
                }

                if (fakesToRemoveAttribute != null)
                {
                    Int32.TryParse(fakesToRemoveAttribute.Value, out var fakesToRemove);
                    difficultyModel.FakesToRemove = fakesToRemove;
                }

                if (maxRadiusAttribute != null)
                {
                    Int32.TryParse(maxRadiusAttribute.Value, out var maxRadius);
                    difficultyModel.MaxRadius = maxRadius;
                }

                result.Add(difficultyModel);
            }

            return result;
        }

        /// <summary>
        /// Reads level-range difficulty rules from difficulty_settings. Each child gives one
        /// DifficultyModel whose tools_removing, time_freezing, cardspot and memories sections are
        /// parsed by ParseDifficultySettings; other child names are ignored, and a repeated section
        /// replaces the earlier list. The result of LoadXmlText is not consulted before reading.
        /// </summary>
        public List<Models.Difficulty.DifficultyModel> ReadXMLDifficultySettings(string nameXMLfile)
        {
            List<Models.Difficulty.DifficultyModel> levelModels = new List<Models.Difficulty.DifficultyModel>();
            LoadXmlText(nameXMLfile);

            var settingsNode = m_xmlDocument.SelectSingleNode("difficulty_settings")?.ChildNodes;

            foreach (XmlNode childNode in settingsNode)
            {
                var levelModel = new Models.Difficulty.DifficultyModel();
                // Same range handling as the bot reader: absent bounds keep the model defaults,
                // unparsable ones become 0.
                int levelMin = 0;
                int levelMax = int.MaxValue;
                if (childNode.Attributes.GetNamedItem("minlevel") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("minlevel").Value, out levelMin);
                    levelModel.LevelMin = levelMin;
                }

                if (childNode.Attributes.GetNamedItem("maxlevel") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("maxlevel").Value, out levelMax);
                    levelModel.LevelMax = levelMax;
                }

                foreach (XmlNode childNode1 in childNode.ChildNodes)
                {
                    switch (childNode1.Name)
                    {
                        case "tools_removing":
                            levelModel.ToolsRemovingSettings = ParseDifficultySettings(childNode1);
                            break;
                        case "time_freezing":
                            levelModel.TimeFreezingSettings = ParseDifficultySettings(childNode1);
                            break;
                        case "cardspot":
                            levelModel.CardspotSettings = ParseDifficultySettings(childNode1);
                            break;
                        case "memories":
                            levelModel.MemoriesSettings = ParseDifficultySettings(childNode1);
                            break;
                    }
                }

                levelModels.Add(levelModel);
            } // level

            return levelModels;
        }

        /// <summary>
        /// Loads the config for one game event type and returns it as T. The file path comes from
        /// FeatureConfigManager by event key; Bags, Flowers and TreasurePath are parsed as timed
        /// events and Cups as a permanent event. An unmapped type or a file that fails to parse
        /// returns null, and so does a T that does not match the parsed kind, because of the as
        /// cast.
        /// </summary>
        public T ReadXMLGameEventConfig<T>(GameEventType type) where T : GameEventConfigBase
        {
            string fileName = string.Empty;
            GameEventConfigBase result = null;
            switch (type)
            {
                case GameEventType.Flowers:
                    fileName = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.GetFileXmlPath("flowers");
                    break;
                case GameEventType.Bags:
                    fileName = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.GetFileXmlPath("bags");
                    break;
                case GameEventType.Cups:
                    fileName = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.GetFileXmlPath("cups");
                    break;
                case GameEventType.TreasurePath:
                    fileName = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.GetFileXmlPath("treasure_path");
                    break;
                // Types without a file mapping log an error and return before any file access.
                default:
                    Debug.LogError($"Path for game event config by type [{type}] is not resolved");
                    return null;
            }

            if (!LoadXmlText(fileName))
            {
                Application.Console.LOG($"[FileManager] Error. Xml was not loaded {fileName}");
                return null;
            }

            // The parsers iterate this node's children without a null check, so the event root has
            // to be present.
            var eventNode = m_xmlDocument.SelectSingleNode("event");
            if (type == GameEventType.Bags || type == GameEventType.Flowers || type == GameEventType.TreasurePath)
                result = ParseTimedGameEventConfig(eventNode);
            else
                result = ParsePermanentGameEventConfig(eventNode);
            // Example: requesting PermanentGameEventConfig for Flowers yields null here, since
            // Flowers is parsed into a TimedGameEventConfig.
            return result as T;
        }

        /// <summary>
        /// Builds the Cups event config from an event node. A rewards child with content supplies
        /// leaderboard tiers, copied pair by pair into LeaderboardTierRewards; every other child
        /// sets the start day, finish day and score-counting duration, later children overwriting
        /// earlier ones.
        /// </summary>
        private PermanentGameEventConfig ParsePermanentGameEventConfig(XmlNode eventNode)
        {
            var result = new PermanentGameEventConfig();
            foreach (XmlNode childNode in eventNode?.ChildNodes)
            {
                if (childNode.HasChildNodes && childNode.Name == "rewards")
                {
                    var tierRewards = ParseCupsEventRewardsTier(childNode);
                    // Pairs are added one at a time, so tiers from several rewards elements
                    // accumulate in the same collection.
                    foreach (var pair in tierRewards)
                    {
                        result.LeaderboardTierRewards.Add(pair.Key,pair.Value);
                    }

                    continue;
                }

                var startDayAttribute = childNode.Attributes.GetNamedItem("startDay");
                var finishDayAttribute = childNode.Attributes.GetNamedItem("finishDay");
                var durationOfScoreCountingAttribute = childNode.Attributes.GetNamedItem("durationOfScoreCounting");
                if (startDayAttribute != null)
                {
                    Int32.TryParse(startDayAttribute.Value, out var startDate);
                    result.StartDay = startDate;
                }

                if (finishDayAttribute != null)
                {
                    Int32.TryParse(finishDayAttribute.Value, out var endDate);
                    result.FinishDay = endDate;
                }
                
                if (durationOfScoreCountingAttribute != null)
                {
                    Int32.TryParse(durationOfScoreCountingAttribute.Value, out var durationScore);
                    result.DurationOfScoreCounting = durationScore;
                }
            }

            return result;
        }

        /// <summary>
        /// Maps each tier element under a rewards node to its position rewards. The tier key
        /// combines tier type, start day and end day, with fallbacks Tier1, 0 and 0; every child of
        /// the tier element becomes one CupsEventRewardModel in document order.
        /// </summary>
        private Dictionary<CupsRewardTierModel, List<CupsEventRewardModel>> ParseCupsEventRewardsTier( XmlNode rewardsNode)
        {
            Dictionary<CupsRewardTierModel, List<CupsEventRewardModel>> result = new();
            // Enumerating an XmlNode walks its direct children, the same as iterating ChildNodes.
            foreach (XmlNode childNode in rewardsNode)
            {
                var tierTypeAttribute = ReturnNodeAttribute(childNode, "tierType");
                var startDayAttribute = ReturnNodeAttribute(childNode, "startDay");
                var endDayAttribute = ReturnNodeAttribute(childNode, "endDay");
                CupsRewardTierModel key;
                var tierType = CupsRewardTierType.Tier1;
                var startDay = 0;
                var endDay = 0;
                var leaderboardPositionReward = new List<CupsEventRewardModel>();

                // Enum.TryParse replaces the Tier1 fallback with the enum's zero value when the
                // text is not a known name; the day parses likewise leave 0 on failure.
                if (tierTypeAttribute.Value != null)
                    Enum.TryParse(tierTypeAttribute.Value, out tierType);
                if (startDayAttribute.Value != null)
                    Int32.TryParse(startDayAttribute.Value, out startDay);

                if (endDayAttribute.Value != null)
                    Int32.TryParse(endDayAttribute.Value, out endDay);

                foreach (XmlNode node1 in childNode)
                {
                    
                    var eventReward = ParseCupsEventRewardModel(node1);
                    leaderboardPositionReward.Add(eventReward);
                }

                key = new CupsRewardTierModel(tierType, startDay, endDay);
                result.Add(key, leaderboardPositionReward);
            }

            return result;
        }

        /// <summary>
        /// Reads position, reward type and count from one reward element straight into the model's
        /// fields; a present but unparsable value leaves 0 or the enum's zero value.
        /// </summary>
        private CupsEventRewardModel ParseCupsEventRewardModel(XmlNode rewardNode)
        {
            var cupsEventReward = new CupsEventRewardModel();
            var leaderboardPositionAttribute = ReturnNodeAttribute(rewardNode, "position");
            var rewardTypeAttribute = ReturnNodeAttribute(rewardNode, "rewardType");
            var rewardCountAttribute = ReturnNodeAttribute(rewardNode, "rewardCount");
            if (leaderboardPositionAttribute.Value != null)
                Int32.TryParse(leaderboardPositionAttribute.Value, out cupsEventReward.LeaderboardPosition);
            if (rewardTypeAttribute.Value != null)
                Enum.TryParse(rewardTypeAttribute.Value, out cupsEventReward.RewardType);
            if (rewardCountAttribute.Value != null)
                Int32.TryParse(rewardCountAttribute.Value, out cupsEventReward.RewardCount);
            return cupsEventReward;
        }

        /// <summary>
        /// Reads the Cups level list from game &gt; levels at a file path, returning an empty list
        /// when the XML fails to parse. Each level element either becomes one bonus parent holding
        /// its children as sub-levels or, for any other type, contributes one LevelModel per child,
        /// all sharing the level's number and background index.
        /// </summary>
        public List<Models.Level.LevelModel> ReadXMLCupsLevelModel(string nameXMLfile)
        {
            var result = new List<Models.Level.LevelModel>();

            if (!LoadXmlText(nameXMLfile))
            {
                Application.Console.LOG($"[FileManager] Error. Xml was not loaded {nameXMLfile}");
                return result;
            }

            XmlNode levels = m_xmlDocument.SelectSingleNode("game").SelectSingleNode("levels");

            foreach (XmlNode childNode in levels.ChildNodes)
            {
                int intLevelNumber = 0;
                if (childNode.Attributes.GetNamedItem("levelNumber") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("levelNumber").Value, out intLevelNumber);
                }

                // Ends as the parsed bgIndex, or 0 when the attribute is absent or not a number.
                int intBgIndex = -1;
                if (childNode.Attributes.GetNamedItem("bgIndex") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("bgIndex").Value, out intBgIndex);
                }
                else
                {
                    intBgIndex = 0;
                }

                // Exact match on the value bonuse selects the bonus layout; any other type, or
                // none, takes the regular branch.
                if (childNode.Attributes.GetNamedItem("type") != null
                    && childNode.Attributes.GetNamedItem("type").Value == "bonuse")
                {
                    var levelModelParent = new Models.Level.LevelModel();
                    levelModelParent.LevelNumber = intLevelNumber;
                    levelModelParent.BgIndex = intBgIndex;
                    levelModelParent.Type = "bonuse";
                    // Sub-level indexes are 1-based: the first child gets IndexBonuseLevel 1.
                    int index = 0;
                    foreach (XmlNode childNode1 in childNode.ChildNodes)
                    {

                        var levelModel = new Models.Level.LevelModel();
                        levelModel.LevelNumber = intLevelNumber;
                        // XMLNodeParse does not touch LevelNumber or BgIndex, so assigning them
                        // before or after the call gives the same result; it does copy the child's
                        // own type attribute into Type.
                        levelModel = XMLNodeParse(childNode1, levelModel);
                        levelModel.BgIndex = intBgIndex;
                        index++;
                        levelModel.IndexBonuseLevel = index;

                        levelModelParent.SubLevels.Add(levelModel);
                    }
                    result.Add(levelModelParent);
                }
                else
                {
                    // A regular level element contributes one result per child, so a level with
                    // three children produces three LevelModels with the same LevelNumber.
                    foreach (XmlNode childNode1 in childNode.ChildNodes)
                    {
                        var levelModelBase = new Models.Level.LevelModel();
                        levelModelBase = XMLNodeParse(childNode1, levelModelBase);
                        levelModelBase.LevelNumber = intLevelNumber;
                        levelModelBase.BgIndex = intBgIndex;
                        result.Add(levelModelBase);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Copies one level element's attributes onto model and returns the same instance. Absent
        /// attributes leave the model untouched, except typeGP, which falls back to the All
        /// progress type. Several fields use Parse rather than TryParse, so bad input there throws:
        /// every bool flag through bool.Parse, and the box, task, moves, anchorsOnField and
        /// currentMatchLevelNumber values through int.Parse.
        /// </summary>
        private Models.Level.LevelModel XMLNodeParse(XmlNode node, Models.Level.LevelModel model)
        {
            // Shared out targets reused by each TryParse below; every call overwrites them, with 0
            // on failure.
            int intValue = 0;
            float floatValue = 0;
            string stringValue = string.Empty;

            // typeGP is kept as a string; the fallback is the name of ProgresType.All.
            if (node.Attributes.GetNamedItem("typeGP") != null) model.TypeGP = node.Attributes.GetNamedItem("typeGP").Value.ToString();
            else model.TypeGP = Application.ProgresType.All.ToString();

            if (node.Attributes.GetNamedItem("totalScore") != null)
            {
                Int32.TryParse(node.Attributes.GetNamedItem("totalScore").Value, out intValue);
                model.TotalScore = intValue;
            }

            if (node.Attributes.GetNamedItem("difficulty") != null)
            {
                stringValue = node.Attributes.GetNamedItem("difficulty").Value;
                model.Difficulty = stringValue;
            }

            if (node.Attributes.GetNamedItem("type") != null)
            {
                model.Type = node.Attributes.GetNamedItem("type").Value;
            }

            if (node.Attributes.GetNamedItem("class") != null)
            {
                Int32.TryParse(node.Attributes.GetNamedItem("class").Value, out intValue);
                model.LevelClass = intValue;
            }

            if (node.Attributes.GetNamedItem("time") != null)
            {
                Int32.TryParse(node.Attributes.GetNamedItem("time").Value, out intValue);
                model.Time = intValue;
            }

            if (node.Attributes.GetNamedItem("crystalCount") != null)
            {
                Int32.TryParse(node.Attributes.GetNamedItem("crystalCount").Value, out intValue);
                model.CristalCount = intValue;
            }

            if (node.Attributes.GetNamedItem("pairsCount") != null)
            {
                Int32.TryParse(node.Attributes.GetNamedItem("pairsCount").Value, out intValue);
                model.PairCount = intValue;
            }

            if (node.Attributes.GetNamedItem("secondPairsCount") != null)
            {
                Int32.TryParse(node.Attributes.GetNamedItem("secondPairsCount").Value, out intValue);
                model.SecondPairCount = intValue;
            }

            if (node.Attributes.GetNamedItem("trainSpeed") != null)
            {
                Single.TryParse(node.Attributes.GetNamedItem("trainSpeed").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue);
                model.TrainSpeed = floatValue;
            }

            if (node.Attributes.GetNamedItem("thirdPairsCount") != null)
            {
                Int32.TryParse(node.Attributes.GetNamedItem("thirdPairsCount").Value, out intValue);
                model.ThirdPairCount = intValue;
            }

            if (node.Attributes.GetNamedItem("fakeCount") != null)
            {
                Int32.TryParse(node.Attributes.GetNamedItem("fakeCount").Value, out intValue);
                model.FakeCount = intValue;
            }

            if (node.Attributes.GetNamedItem("platformCount") != null)
            {
                Int32.TryParse(node.Attributes.GetNamedItem("platformCount").Value, out intValue);
                model.PlatformCount = intValue;
            }

            // bool.Parse accepts only true or false, in any case and with surrounding whitespace;
            // anything else throws FormatException.
            if (node.Attributes.GetNamedItem("isDouble") != null)
            {
                model.IsDouble = bool.Parse(node.Attributes.GetNamedItem("isDouble").Value);
            }

            if (node.Attributes.GetNamedItem("isBW") != null)
            {
                model.IsBlackWhite = bool.Parse(node.Attributes.GetNamedItem("isBW").Value);
            }

            if (node.Attributes.GetNamedItem("isMoving") != null)
            {
                model.IsMoving = bool.Parse(node.Attributes.GetNamedItem("isMoving").Value);
            }

            if (node.Attributes.GetNamedItem("isStaying") != null)
            {
                model.IsStaying = bool.Parse(node.Attributes.GetNamedItem("isStaying").Value);
            }

            if (node.Attributes.GetNamedItem("isHeap") != null)
            {
                model.IsHeap = bool.Parse(node.Attributes.GetNamedItem("isHeap").Value);
            }

            if (node.Attributes.GetNamedItem("trainSpeed") != null)
            {
                Single.TryParse(node.Attributes.GetNamedItem("trainSpeed").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue);
                model.TrainSpeed = floatValue;
            }

            // Comma list of group indexes appended to Groups; an entry that fails to parse is
            // added as 0.
            if (node.Attributes.GetNamedItem("groups") != null)
            {
                var strGroupIndices = node.Attributes.GetNamedItem("groups").Value.Split(',');
                foreach (var element in strGroupIndices)
                {
                    int.TryParse(element, out intValue);
                    model.Groups.Add(intValue);
                }
            }

            // --- bombs
            if (node.Attributes.GetNamedItem("countOfBombs") != null)
            {
                Int32.TryParse(node.Attributes.GetNamedItem("countOfBombs").Value, out intValue);
                model.CountOfBombs = intValue;
            }

            if (node.Attributes.GetNamedItem("countOfLeaves") != null)
            {
                Int32.TryParse(node.Attributes.GetNamedItem("countOfLeaves").Value, out intValue);
                model.CountOfLeaves = intValue;
            }

            if (node.Attributes.GetNamedItem("speed") != null)
            {
                Single.TryParse(node.Attributes.GetNamedItem("speed").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue);
                model.Speed = floatValue;
            }

            if (node.Attributes.GetNamedItem("botSpeed") != null)
            {
                Single.TryParse(node.Attributes.GetNamedItem("botSpeed").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue);
                model.BotSpeed = floatValue;
            }

            if (node.Attributes.GetNamedItem("botWaitTime") != null)
            {
                Single.TryParse(node.Attributes.GetNamedItem("botWaitTime").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue);
                model.BotWaitTime = floatValue;
            }

            if (node.Attributes.GetNamedItem("botFighter") != null)
            {
                Int32.TryParse(node.Attributes.GetNamedItem("botFighter").Value, out intValue);
                model.BotFighter = intValue;
            }

            if (node.Attributes.GetNamedItem("siluet") != null)
            {
                Int32.TryParse(node.Attributes.GetNamedItem("siluet").Value, out intValue);
                model.Siluet = intValue;
            }

            if (node.Attributes.GetNamedItem("word") != null)
            {
                Int32.TryParse(node.Attributes.GetNamedItem("word").Value, out intValue);
                model.Word = intValue;
            }

            if (node.Attributes.GetNamedItem("cardSpot") != null)
            {
                Int32.TryParse(node.Attributes.GetNamedItem("cardSpot").Value, out intValue);
                model.CardSpot = intValue;
            }

            if (node.Attributes.GetNamedItem("itemsOnCard") != null)
            {
                Int32.TryParse(node.Attributes.GetNamedItem("itemsOnCard").Value, out intValue);
                model.ItemsOnCard = intValue;
            }

            if (node.Attributes.GetNamedItem("falseCard") != null)
            {
                Int32.TryParse(node.Attributes.GetNamedItem("falseCard").Value, out intValue);
                model.FalseCard = intValue;
            }

            if (node.Attributes.GetNamedItem("isColor") != null)
            {
                model.IsColor = bool.Parse(node.Attributes.GetNamedItem("isColor").Value);
            }

            if (node.Attributes.GetNamedItem("isHalves") != null)
            {
                model.IsHalves = bool.Parse(node.Attributes.GetNamedItem("isHalves").Value);
            }

            if (node.Attributes.GetNamedItem("isRotate") != null)
            {
                model.IsRotate = bool.Parse(node.Attributes.GetNamedItem("isRotate").Value);
            }

            if (node.Attributes.GetNamedItem("isFog") != null)
            {
                model.IsFog = bool.Parse(node.Attributes.GetNamedItem("isFog").Value);
            }

            // Box pairs need both the type and the count. A box1 pair resets PairCount to its own
            // count, discarding pairsCount; box2 to box4 then add theirs. Example: pairsCount 10,
            // box1Count 4 and box2Count 3 give 7; without box1, pairsCount 10 and box2Count 3 give
            // 13.
            if (node.Attributes.GetNamedItem("box1") != null && node.Attributes.GetNamedItem("box1Count") != null)
            {
                // The box type is parsed by name with Enum.Parse and the count with int.Parse, so
                // an unknown name or a non-numeric count throws.
                model.Boxes.Add(new KeyValuePair<Application.BoxType, int>((Application.BoxType)Enum.Parse(typeof(Application.BoxType), node.Attributes.GetNamedItem("box1").Value), int.Parse(node.Attributes.GetNamedItem("box1Count").Value)));
                // Last() is the pair just added, so this takes box1's count.
                model.PairCount = model.Boxes.Last().Value;
            }


            if (node.Attributes.GetNamedItem("box2") != null && node.Attributes.GetNamedItem("box2Count") != null)
            {
                model.Boxes.Add(new KeyValuePair<Application.BoxType, int>((Application.BoxType)Enum.Parse(typeof(Application.BoxType), node.Attributes.GetNamedItem("box2").Value), int.Parse(node.Attributes.GetNamedItem("box2Count").Value)));

                model.PairCount = model.PairCount + model.Boxes.Last().Value;
            }

            if (node.Attributes.GetNamedItem("box3") != null && node.Attributes.GetNamedItem("box3Count") != null)
            {
                model.Boxes.Add(new KeyValuePair<Application.BoxType, int>((Application.BoxType)Enum.Parse(typeof(Application.BoxType), node.Attributes.GetNamedItem("box3").Value), int.Parse(node.Attributes.GetNamedItem("box3Count").Value)));

                model.PairCount = model.PairCount + model.Boxes.Last().Value;
            }

            if (node.Attributes.GetNamedItem("box4") != null && node.Attributes.GetNamedItem("box4Count") != null)
            {
                model.Boxes.Add(new KeyValuePair<Application.BoxType, int>((Application.BoxType)Enum.Parse(typeof(Application.BoxType), node.Attributes.GetNamedItem("box4").Value), int.Parse(node.Attributes.GetNamedItem("box4Count").Value)));

                model.PairCount = model.PairCount + model.Boxes.Last().Value;
            }

            // -- Match Three

            if (node.Attributes.GetNamedItem("taskOneType") != null)
            {
                // Task types are numbers converted with Enum.ToObject, which accepts any integer,
                // including values that name no MatchThreeElementType member.
                model.taskOneType = (Application.MatchThreeElementType)Enum.ToObject(typeof(Application.MatchThreeElementType), int.Parse(node.Attributes.GetNamedItem("taskOneType").Value));
            }

            if (node.Attributes.GetNamedItem("taskTwoType") != null)
            {
                model.taskTwoType = (Application.MatchThreeElementType)Enum.ToObject(typeof(Application.MatchThreeElementType), int.Parse(node.Attributes.GetNamedItem("taskTwoType").Value));
            }


            // int.Parse here, so a non-numeric task count throws FormatException.
            if (node.Attributes.GetNamedItem("taskOneCount") != null)
            {
                model.taskOneCount = int.Parse(node.Attributes.GetNamedItem("taskOneCount").Value);
            }

            if (node.Attributes.GetNamedItem("taskTwoCount") != null)
            {
                model.taskTwoCount = int.Parse(node.Attributes.GetNamedItem("taskTwoCount").Value);
            }

            if (node.Attributes.GetNamedItem("moves") != null)
            {
                model.movesCount = int.Parse(node.Attributes.GetNamedItem("moves").Value);
            }

            // items is a comma list filled into a grid of SIZE_PEPLINE_FIELD.y rows by x columns,
            // row by row. Example with x equal to 3: entries 0 to 2 fill row 0 and entry 3 starts
            // row 1. Fewer entries than x times y leave the trailing cells null; more throw
            // IndexOutOfRangeException.
            if (node.Attributes.GetNamedItem("items") != null)
            {
                var staringIElements = node.Attributes.GetNamedItem("items").Value;

                string[][] _grid = new string[Singleton<ApplicationContainer>.Instance.GlobalConst.SIZE_PEPLINE_FIELD.y][];
                for (int j = 0; j < Singleton<ApplicationContainer>.Instance.GlobalConst.SIZE_PEPLINE_FIELD.y; j++)
                {
                    _grid[j] = new string[Singleton<ApplicationContainer>.Instance.GlobalConst.SIZE_PEPLINE_FIELD.x];
                }

                int r = 0;
                int k = 0;

                string[] currentItems = staringIElements.Split(',');

                for (int i = 0; i < currentItems.Length; i++)
                {
                    // Starts a new row every x entries; the i > 0 guard keeps the first entry in
                    // row 0.
                    if (i > 0 && i % Singleton<ApplicationContainer>.Instance.GlobalConst.SIZE_PEPLINE_FIELD.x == 0)
                    {
                        k = 0;
                        r++;
                    }

                    _grid[r][k] = currentItems[i];
                    k++;
                }

                model.ItemsPepline = _grid;
            }

            // Each character is one layer digit, not a comma-separated list. Example: 1203 gives
            // 1, 2, 0 and 3; any non-digit character, a comma included, adds 0.
            if (node.Attributes.GetNamedItem("layers") != null)
            {
                var font = node.Attributes.GetNamedItem("layers").Value;

                var intLayerValue = 0;
                var intList = new List<int>();
                foreach (var character in font)
                {
                    int.TryParse(character.ToString(), out intLayerValue);
                    intList.Add(intLayerValue);
                }

                model.Layers = intList;
            }

            // Read one character per entry, the same way as layers.
            if (node.Attributes.GetNamedItem("layerWidth") != null)
            {
                var font = node.Attributes.GetNamedItem("layerWidth").Value;

                var intLayerWidth = 0;
                var intList = new List<int>();
                foreach (var character in font)
                {
                    int.TryParse(character.ToString(), out intLayerWidth);
                    intList.Add(intLayerWidth);
                }

                model.LayerWidth = intList;
            }

            if (node.Attributes.GetNamedItem("layerHeight") != null)
            {
                var font = node.Attributes.GetNamedItem("layerHeight").Value;

                var intlayerHeigh = 0;
                var intList = new List<int>();
                foreach (var character in font)
                {
                    int.TryParse(character.ToString(), out intlayerHeigh);
                    intList.Add(intlayerHeigh);
                }

                model.LayerHeight = intList;
            }

            // int.Parse, so a non-numeric value throws FormatException.
            if (node.Attributes.GetNamedItem("anchorsOnField") != null)
            {
                model.AnchorsOnField = int.Parse(node.Attributes.GetNamedItem("anchorsOnField").Value);
            }

            if (node.Attributes.GetNamedItem("currentMatchLevelNumber") != null)
            {
                model.CurrentMatchLevelNumber = int.Parse(node.Attributes.GetNamedItem("currentMatchLevelNumber").Value);
            }

            return model;
        }

        /// <summary>
        /// Loads every .png in the splash folder under StreamingAssets as a full-frame sprite. The
        /// folder name is appended to streamingAssetsPath without a separator, so
        /// SPLASH_FOLDER_NAME has to carry its own leading slash. Returns null, not an empty list,
        /// when the folder is missing or holds no png files.
        /// </summary>
        public List<Sprite> LoadSplashImages()
        {
            var result = new List<Sprite>();
            if (Directory.Exists(UnityEngine.Application.streamingAssetsPath + Singleton<ApplicationContainer>.Instance.GlobalConst.SPLASH_FOLDER_NAME))
            {
                foreach (var filePath in Directory.GetFiles(UnityEngine.Application.streamingAssetsPath + Singleton<ApplicationContainer>.Instance.GlobalConst.SPLASH_FOLDER_NAME))
                {
                    // EndsWith is case-sensitive here, so a file ending in .PNG is skipped.
                    if (filePath.EndsWith(".png"))
                    {
                        // LoadImage replaces this placeholder size with the image's own, while the
                        // sprite rect below stays fixed at 1920 by 1080 with a centered pivot, so
                        // the images are expected at that size.
                        var texture = new Texture2D(1920, 1080);
                        var fileRead = File.Open(filePath, FileMode.Open);
                        var reader = new BinaryReader(fileRead);
                        var data = reader.ReadBytes((int)fileRead.Length);
                        texture.LoadImage(data);
                        result.Add(Sprite.Create(texture, new Rect(0, 0, 1920, 1080), new Vector2(0.5f, 0.5f)));
                    }
                }
            }

            if (result.Count == 0)
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Reads the main level list from game &gt; levels at a file path and records the scenario
        /// version from game &gt; info when present. Level elements are expanded as in
        /// ReadXMLCupsLevelModel: a bonus element becomes one parent with sub-levels, any other
        /// element adds one model per child. The game root must exist, as it is used without a null
        /// check.
        /// </summary>
        public List<Models.Level.LevelModel> ReadXMLLevelModel(string nameXMLfile)
        {
            var result = new List<Models.Level.LevelModel>();
            LoadXmlText(nameXMLfile);
            XmlNode game = m_xmlDocument.SelectSingleNode("game");

            var infoNode = game.SelectSingleNode("info");
            if (infoNode != null)
            {
                var versionNode = infoNode.Attributes.GetNamedItem("version");
                if (versionNode != null)
                {
                    // Overwrites the field GetVersionScenario returns; without a version attribute
                    // the previous value, default or from an earlier read, stays.
                    version = versionNode.Value;
                }
            }

            Debug.Log("[FileManager] Read scenario version: " + version);

            XmlNode levels = game.SelectSingleNode("levels");
            foreach (XmlNode childNode in levels.ChildNodes)
            {
                int intLevelNumber = 0;
                if (childNode.Attributes.GetNamedItem("levelNumber") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("levelNumber").Value, out intLevelNumber);
                }
                
                int intBgIndex = -1;
                if (childNode.Attributes.GetNamedItem("bgIndex") != null)
                {
                    Int32.TryParse(childNode.Attributes.GetNamedItem("bgIndex").Value, out intBgIndex);
                }
                else
                {
                    intBgIndex = 0;
                }

                if (childNode.Attributes.GetNamedItem("type") != null
                    && childNode.Attributes.GetNamedItem("type").Value == "bonuse")
                {
                    var levelModelParent = new Models.Level.LevelModel();
                    levelModelParent.LevelNumber = intLevelNumber;
                    levelModelParent.BgIndex = intBgIndex;
                    levelModelParent.Type = "bonuse";
                    int index = 0;
                    foreach (XmlNode childNode1 in childNode.ChildNodes)
                    {

                        var levelModel = new Models.Level.LevelModel();
                        levelModel.LevelNumber = intLevelNumber;
                        levelModel = XMLNodeParse(childNode1, levelModel);
                        levelModel.BgIndex = intBgIndex;
                        index++;
                        levelModel.IndexBonuseLevel = index;

                        levelModelParent.SubLevels.Add(levelModel);
                    }
                    result.Add(levelModelParent);
                }
                else
                {
                    foreach (XmlNode childNode1 in childNode.ChildNodes)
                    {
                        var levelModelBase = new Models.Level.LevelModel();
                        levelModelBase = XMLNodeParse(childNode1, levelModelBase);
                        levelModelBase.LevelNumber = intLevelNumber;
                        levelModelBase.BgIndex = intBgIndex;
                        result.Add(levelModelBase);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Reads one match-three level layout by name. A loose file under MatchThreeMarkup/Levels
        /// one level above the data folder is preferred whenever it exists, in any mode; otherwise
        /// the Resources asset of the same name is used. An empty name returns a fresh model with
        /// nothing read, a missing asset or a field without id returns null, and the attributes,
        /// tasks, factorySettings and fields sections must all be present.
        /// </summary>
        public Models.Level.MatchThreeModel ReadMatchThreeXML(string nameXMLfile)
        {
            var result = new Models.Level.MatchThreeModel();
            if (!string.IsNullOrEmpty(nameXMLfile))
            {
                // for memory clear
                m_xmlDocument = new XmlDocument();
                TextAsset xmlAsset = null;
                if (File.Exists(Path.Combine(UnityEngine.Application.dataPath, "../MatchThreeMarkup/Levels/" + nameXMLfile + ".xml")))
                {
                    m_xmlDocument.Load(Path.Combine(UnityEngine.Application.dataPath, "../MatchThreeMarkup/Levels/" + nameXMLfile + ".xml"));
                }
                else
                {
                    xmlAsset = (TextAsset)Resources.Load("MatchThreeMarkup/Levels/" + nameXMLfile);
                    // Returns null rather than an empty model, unlike the empty-name case.
                    if (xmlAsset == null) return null;
                    m_xmlDocument.LoadXml(xmlAsset.text);
                }

                // level is the root; each section below is fetched from it by name and read
                // without a null check.
                var level = m_xmlDocument.SelectSingleNode("level");
                var node = level.SelectSingleNode("attributes");
                int intValue = 0;
                if (node.Attributes.GetNamedItem("moves") != null)
                {
                    Int32.TryParse(node.Attributes.GetNamedItem("moves").Value, out intValue);
                    result.Atributes.moves = intValue;
                }

                if (node.Attributes.GetNamedItem("score") != null)
                {
                    Int32.TryParse(node.Attributes.GetNamedItem("score").Value, out intValue);
                    result.Atributes.score = intValue;
                }

                if (node.Attributes.GetNamedItem("anchorsOnMoment") != null)
                {
                    Int32.TryParse(node.Attributes.GetNamedItem("anchorsOnMoment").Value, out intValue);
                    result.Atributes.AnchorsOnMoment = intValue;
                }

                if (node.Attributes.GetNamedItem("balloonsOnField") != null)
                {
                    Int32.TryParse(node.Attributes.GetNamedItem("balloonsOnField").Value, out intValue);
                    result.Atributes.BalloonsOnField = intValue;
                }

                // Each task child gives one Task with element and count, both 0 when absent or
                // unparsable.
                node = level.SelectSingleNode("tasks");

                foreach (XmlNode childNode in node.ChildNodes)
                {
                    int count = 0;
                    int element = 0;
                    if (childNode.Attributes.GetNamedItem("element") != null)
                    {
                        Int32.TryParse(childNode.Attributes.GetNamedItem("element").Value, out element);
                    }

                    if (childNode.Attributes.GetNamedItem("count") != null)
                    {
                        Int32.TryParse(childNode.Attributes.GetNamedItem("count").Value, out count);
                    }

                    result.Tasks.Add(new Models.Level.Task() { count = count, element = element
                    });

                }

                node = level.SelectSingleNode("factorySettings");

                foreach (XmlNode childNode in node.ChildNodes)
                {
                    int count = 0;
                    int coeficient = 0;
                    int element = 0;
                    // The percent sign decides how coefficient is read: 25% stores 25 in
                    // coeficient and leaves count 0, while 3 stores 3 in count and leaves
                    // coeficient 0. Text after the sign is dropped, since Remove cuts from the
                    // sign to the end.
                    char symbol = '%';
                    if (childNode.Attributes.GetNamedItem("value") != null)
                        Int32.TryParse(childNode.Attributes.GetNamedItem("value").Value, out element);
                    if (childNode.Attributes.GetNamedItem("coefficient") != null)
                    {
                        var value = childNode.Attributes.GetNamedItem("coefficient").Value;
                        if (value.Contains(symbol))
                        {
                            value = value.Remove(value.IndexOf(symbol));
                            Int32.TryParse(value, out coeficient);
                        }
                        else
                        {
                            Int32.TryParse(value, out count);
                        }
                    }

                    result.FactorySetinngs.Add(new Models.Level.FactorySeting()
                    {
                        coeficient = coeficient,
                        count = count,
                        element = element
                    });
                }
                // Each field has an id and a size and holds row-like children whose own children
                // are the cells.
                node = level.SelectSingleNode("fields");

                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.Attributes.GetNamedItem("id") != null)
                    {
                        Int32.TryParse(childNode.Attributes.GetNamedItem("id").Value, out intValue);
                    }
                    else
                    {
                        Debug.Log("Can not id field");
                        // Returning null here discards everything parsed so far, including earlier
                        // fields.
                        return null;
                    }
                    int id = intValue;

                    // Registers an empty cell list under the field id; the cells below are
                    // appended to it through Fields[id].
                    result.Fields.Add(intValue, new List<Models.Level.Cell>());

                    int rows = 0;
                    int cols = 0;
                    if (childNode.Attributes.GetNamedItem("rows") != null)
                    {
                        Int32.TryParse(childNode.Attributes.GetNamedItem("rows").Value, out rows);
                    }
                    if (childNode.Attributes.GetNamedItem("cols") != null)
                    {
                        Int32.TryParse(childNode.Attributes.GetNamedItem("cols").Value, out cols);
                    }

                    // Vector2 stores rows in x and columns in y.
                    result.SizeFields.Add(new Vector2(rows, cols));

                    // values is typed object because foreach over the non-generic XmlNodeList
                    // yields object; it is cast back to XmlNode for its children.
                    foreach (var values in childNode.ChildNodes)
                    {
                        foreach (XmlNode childNode1 in ((XmlNode)values).ChildNodes)
                        {
                            var cell = new Models.Level.Cell();
                            if (childNode1.Attributes.GetNamedItem("row") != null)
                            {
                                Int32.TryParse(childNode1.Attributes.GetNamedItem("row").Value, out intValue);
                            }
                            cell.row = intValue;
                            if (childNode1.Attributes.GetNamedItem("col") != null)
                            {
                                Int32.TryParse(childNode1.Attributes.GetNamedItem("col").Value, out intValue);
                            }
                            cell.col = intValue;
                            // The isFactory attribute's presence alone marks the cell; its value
                            // is not read. The same holds for isAnchorGetter and
                            // isBalloonGenerator.
                            if (childNode1.Attributes.GetNamedItem("isFactory") != null)
                            {
                                cell.isFactory = true;

                                if (childNode1.Attributes.GetNamedItem("generatorIcon") != null)
                                {
                                    var urlIcon = childNode1.Attributes.GetNamedItem("generatorIcon").Value;

                                    cell.generatorIcon = urlIcon;
                                }

                                if (childNode1.Attributes.GetNamedItem("generatorPatern") != null)
                                {
                                    // Factory pattern entries use int.Parse, so a non-numeric
                                    // entry throws. A value of 200 anywhere in any factory's
                                    // pattern sets IsAnchorGenratorLevel for the whole level.
                                    string[] intPatern = childNode1.Attributes.GetNamedItem("generatorPatern").Value.Split(',');
                                    cell.generatorPatern = new List<int>();
                                    foreach (var p in intPatern)
                                    {
                                        int _intPatern = int.Parse(p);
                                        if (!result.IsAnchorGenratorLevel)
                                            if (_intPatern == 200) result.IsAnchorGenratorLevel = true;
                                        cell.generatorPatern.Add(int.Parse(p));
                                    }
                                }
                            }
                            if (childNode1.Attributes.GetNamedItem("isAnchorGetter") != null)
                            {
                                cell.isAnchorGetter = true;
                            }

                            if (childNode1.Attributes.GetNamedItem("isBalloonGenerator") != null)
                            {
                                cell.isBalloonGenerator = true;
                            }

                            // Each child carrying an element attribute adds one ElementInCell to
                            // the cell, in document order; children without it are skipped.
                            foreach (XmlNode childNode2 in childNode1.ChildNodes)
                            {
                                if (childNode2.Attributes.GetNamedItem("element") != null)
                                {
                                    Int32.TryParse(childNode2.Attributes.GetNamedItem("element").Value, out intValue);
                                    var elementInCell = new Models.Level.ElementInCell();
                                    elementInCell.elementIndex = intValue;
                                    if (childNode2.Attributes.GetNamedItem("part") != null)
                                    {
                                        // part is two numbers separated by a semicolon, object
                                        // index then part index; example 4;1 sets
                                        // objectCollectingIndex 4 and partCollectingIndex 1. Both
                                        // must exist and be numeric or the indexing and Parse
                                        // calls throw.
                                        var splits = childNode2.Attributes.GetNamedItem("part").Value.Split(';');

                                        var partIndex = int.Parse(splits[0]);
                                        var isPartCollecting = int.Parse(splits[1]);

                                        var collecting = new Models.Level.CollectingObject();
                                        collecting.objectCollectingIndex = partIndex;
                                        collecting.partCollectingIndex = isPartCollecting;

                                        if (childNode2.Attributes.GetNamedItem("bodyOrientation") != null)
                                        {
                                            // bodyOrientation lists columns, rows and rotation in
                                            // that order. Example: 2;3;90 gives 3 rows, 2 columns
                                            // and rotation 90.
                                            var splitsOrintation = childNode2.Attributes.GetNamedItem("bodyOrientation").Value.Split(';');

                                            collecting.objectRowsCount = int.Parse(splitsOrintation[1]);
                                            collecting.objectColumnsCount = int.Parse(splitsOrintation[0]);
                                            collecting.objectRotation = int.Parse(splitsOrintation[2]);
                                        }

                                        elementInCell.collectingObject.Add(collecting);
                                    }

                                    if (childNode2.Attributes.GetNamedItem("portalConnect") != null)
                                    {
                                        // Writes into the element's existing portalConnect array
                                        // at positions 0 and 1 rather than allocating one.
                                        var splits = childNode2.Attributes.GetNamedItem("portalConnect").Value.Split(';');
                                        elementInCell.portalConnect[0] = int.Parse(splits[0]);
                                        elementInCell.portalConnect[1] = int.Parse(splits[1]);
                                    }

                                    if (childNode2.Attributes.GetNamedItem("addMove") != null)
                                    {
                                        elementInCell.addMoveCount = int.Parse(childNode2.Attributes.GetNamedItem("addMove").Value);
                                    }

                                    cell.items.Add(elementInCell);
                                }
                            }

                            // Cells are appended to the list for the current field id in document
                            // order.
                            result.Fields[id].Add(cell);
                        }
                    }

                }
            }
            return result;
        }

        /// <summary>
        /// Saves downloaded XML text under persistentDataPath/Scenario and announces it. fileName
        /// may include subfolders and gets .xml appended; missing directories are created. After
        /// writing, the exact names scenario and difficulty_settings complete their load events, a
        /// feature_config path for the active experiment group reloads the feature config, and
        /// OnReReadXML fires. Empty or null text writes nothing and reports both loads as failed
        /// without OnReReadXML.
        /// </summary>
        public void WriteFileScenario(string text, string fileName)
        {
            Debug.Log("[FileManager] Write xml file: " + fileName + ". text: '" + text + "'");
            if (!string.IsNullOrEmpty(text))
            {
                string filePath = UnityEngine.Application.persistentDataPath + "/Scenario/" + fileName + ".xml";
                // GetDirectoryName includes any subfolders carried in fileName, so nested paths
                // get their folders created.
                string directory = Path.GetDirectoryName(filePath);

                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                // WriteAllText replaces any earlier file of the same name.
                File.WriteAllText(filePath, text);

                // Exact comparison, so a scenario file in a subfolder does not fire this event.
                if (fileName == "scenario")
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadScenarioDone(NetworkFTPStatus.complete);
                }

                if (fileName == "difficulty_settings")
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadDifficultySettings(NetworkFTPStatus.complete);
                }

                // Contains rather than equality, so any path holding feature_config reaches the
                // group check.
                if (fileName.Contains("feature_config"))
                {
                    string[] configFilePathItems = fileName.Split('/');
                    // The folder just above the file must equal the active experiment group.
                    // Example: group_b/feature_config splits into group_b and feature_config, and
                    // group_b is compared with ExperimentGroup; a bare feature_config has one part
                    // and is skipped.
                    if (configFilePathItems.Length > 1 && configFilePathItems[configFilePathItems.Length - 2] == Singleton<ApplicationContainer>.Instance.FeatureConfigManager.ExperimentGroup)
                    {
                        // Config files for other groups are saved but do not trigger a reload.
                        Singleton<ApplicationContainer>.Instance.FeatureConfigManager.ReadConfigData();
                    }
                }
                
                Singleton<ApplicationContainer>.Instance.EventHolder.OnReReadXML();
            }
            else
            {
                // An empty payload fails both loads whichever file was meant.
                Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadScenarioDone(NetworkFTPStatus.error);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadDifficultySettings(NetworkFTPStatus.error);
            }
        }

        /// <summary>
        /// Reads the mystery balloon offer from a config root with settings, balloon and reward
        /// children, other names ignored. Settings give availability, the real-level threshold and
        /// the first guaranteed reward, the last settings element winning; every balloon and reward
        /// element adds one entry. Type, status and reward-type names go through Enum.Parse and
        /// throw on unknown values, while numbers fall back to 0.
        /// </summary>
        public MysteryBalloonConfigurationData ReadXMLMysteryBalloonOffer(string nameXMLfile)
        {
            bool available = false;
            int availableAfterLevelReal = 0;
            // Left as a default-constructed reward when no settings element exists.
            var firstGuaranteedReward = new MysteryBalloonRewardData();
            var balloons = new List<MysteryBalloonData>();
            var rewards = new List<MysteryBalloonRewardData>();
            LoadXmlText(nameXMLfile);
            var settingsNodes = m_xmlDocument.SelectSingleNode("config")?.ChildNodes;
            foreach (XmlNode childNode in settingsNodes)
            {
                switch (childNode.Name)
                {
                    case "settings":
                        if (childNode.Attributes?.GetNamedItem("available") != null)
                        {
                            bool.TryParse(childNode.Attributes?.GetNamedItem("available").Value, out available);
                        }

                        if (childNode.Attributes?.GetNamedItem("availableAfterLevelReal") != null)
                        {
                            Int32.TryParse(childNode.Attributes?.GetNamedItem("availableAfterLevelReal").Value,
                                out availableAfterLevelReal);
                        }

                        // Crystal is the fallback type when the attribute is absent.
                        var firstGuaranteedRewardType = ItemRewardType.Crystal;
                        if (childNode.Attributes?.GetNamedItem("firstGuaranteedRewardType") != null)
                        {
                            firstGuaranteedRewardType = (ItemRewardType)Enum.Parse(typeof(ItemRewardType),
                                childNode.Attributes.GetNamedItem("firstGuaranteedRewardType").Value);
                        }

                        var firstGuaranteedRewardCount = 0;
                        if (childNode.Attributes?.GetNamedItem("firstGuaranteedRewardCount") != null)
                        {
                            Int32.TryParse(childNode.Attributes?.GetNamedItem("firstGuaranteedRewardCount").Value,
                                out firstGuaranteedRewardCount);
                        }

                        firstGuaranteedReward = new MysteryBalloonRewardData(firstGuaranteedRewardType,
                            firstGuaranteedRewardCount);
                        break;
                    case "balloon":
                        // Fallbacks for a balloon without status or type are Active and
                        // StarBuildingBalloon; the three float timings fall back to 0.
                        var status = MysteryBalloonStatus.Active;

                        if (childNode.Attributes?.GetNamedItem("status") != null)
                        {
                            status = (MysteryBalloonStatus)Enum.Parse(typeof(MysteryBalloonStatus),
                                childNode.Attributes.GetNamedItem("status").Value);
                        }

                        var type = MysteryBalloonType.StarBuildingBalloon;

                        if (childNode.Attributes?.GetNamedItem("type") != null)
                        {
                            type = (MysteryBalloonType)Enum.Parse(typeof(MysteryBalloonType),
                                childNode.Attributes.GetNamedItem("type").Value);
                        }

                        var respawnDurationSeconds = 0f;

                        if (childNode.Attributes?.GetNamedItem("respawnDurationSeconds") != null)
                        {
                            float.TryParse(childNode.Attributes?.GetNamedItem("respawnDurationSeconds").Value,
                                NumberStyles.Float, CultureInfo.InvariantCulture, out respawnDurationSeconds);
                        }

                        var royalRespawnDurationSeconds = 0f;
                        if (childNode.Attributes?.GetNamedItem("royalRespawnDurationSeconds") != null)
                        {
                            float.TryParse(childNode.Attributes?.GetNamedItem("royalRespawnDurationSeconds").Value,
                                NumberStyles.Float, CultureInfo.InvariantCulture, out royalRespawnDurationSeconds);
                        }

                        var moveSpeed = 0f;
                        if (childNode.Attributes?.GetNamedItem("moveSpeed") != null)
                        {
                            float.TryParse(childNode.Attributes?.GetNamedItem("moveSpeed").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out moveSpeed);
                        }

                        balloons.Add(new MysteryBalloonData(status, type, respawnDurationSeconds, royalRespawnDurationSeconds, moveSpeed));
                        break;
                    case "reward":
                        var rewardType = ItemRewardType.Crystal;
                        if (childNode.Attributes?.GetNamedItem("type") != null)
                        {
                            rewardType = (ItemRewardType)Enum.Parse(typeof(ItemRewardType),
                                childNode.Attributes.GetNamedItem("type").Value);
                        }

                        var rewardCount = 0;
                        if (childNode.Attributes?.GetNamedItem("count") != null)
                        {
                            Int32.TryParse(childNode.Attributes?.GetNamedItem("count").Value, out rewardCount);
                        }

                        // The percent value is kept as written, for example 12.5; no conversion to
                        // a fraction happens here.
                        var dropRate = 0.0f;
                        if (childNode.Attributes?.GetNamedItem("dropRateInPercent") != null)
                        {
                            float.TryParse(childNode.Attributes.GetNamedItem("dropRateInPercent").Value,
                                NumberStyles.Float,
                                CultureInfo.InvariantCulture,
                                out dropRate);
                        }

                        rewards.Add(new MysteryBalloonRewardData(rewardType, rewardCount, dropRate));
                        break;
                }
            }

            // Balloons and rewards keep document order.
            return new MysteryBalloonConfigurationData(available, availableAfterLevelReal, balloons, rewards,
                firstGuaranteedReward);
        }

        /// <summary>
        /// Reads cloud-offer animation settings and three multiplier tier lists, one per level
        /// kind, from a config root. The settings element and the commercialTiers,
        /// nonCommercialTiers and oneShotTiers elements are expected to exist; missing attributes
        /// read as 0.
        /// </summary>
        public CloudOfferConfigurationData ReadXMLCloudOfferConfigurationData(string nameXMLfile)
        {
            LoadXmlText(nameXMLfile);
            
            var rootNode = m_xmlDocument.SelectSingleNode("config");
            var settingsNode = rootNode?.SelectSingleNode("settings");

            float afterAnimPauseDuration = GetNodeAttributeValueFloat(settingsNode, "afterAnimPauseDuration");
            float animationSpeed = GetNodeAttributeValueFloat(settingsNode, "animationSpeed");
            
            var commercialTiers = ReadCloudOfferTiersData(rootNode, "commercialTiers", "multiplier");
            var nonCommercialTiers = ReadCloudOfferTiersData(rootNode, "nonCommercialTiers", "multiplier");
            var oneShotTiers = ReadCloudOfferTiersData(rootNode, "oneShotTiers", "multiplier");

            // Each level kind maps to its tiers in document order.
            var levelTierMap = new Dictionary<CloudOfferLevelType, List<CloudOfferTierData>>();
            levelTierMap.Add(CloudOfferLevelType.CommercialLevel, commercialTiers);
            levelTierMap.Add(CloudOfferLevelType.NonCommercialLevel, nonCommercialTiers);
            levelTierMap.Add(CloudOfferLevelType.OneShot, oneShotTiers);

            return new CloudOfferConfigurationData(afterAnimPauseDuration, animationSpeed, levelTierMap);
        }

        //Wrapper over nullable node attributes
        private float GetNodeAttributeValueFloat(XmlNode childNode, string attributeName)
        {
            // Absent and unparsable attributes both give 0, so a configured 0 cannot be told apart
            // from a missing one.
            if (childNode.Attributes?.GetNamedItem(attributeName) != null)
            {
                float.TryParse(childNode.Attributes.GetNamedItem(attributeName).Value, NumberStyles.Float,
                    CultureInfo.InvariantCulture, out var value);
                return value;
            }

            return 0f;
        }

        /// <summary>
        /// Each child of the named element becomes one tier, typed by its element name through
        /// GetTierType and carrying the float attribute named by multiplierName.
        /// </summary>
        private List<CloudOfferTierData> ReadCloudOfferTiersData(XmlNode parentNode, string nodeName, string multiplierName)
        {
            var tierListNode = parentNode.SelectSingleNode(nodeName);
            var cloudOfferTierDataList = new List<CloudOfferTierData>();
            foreach (XmlNode childNode in tierListNode)
            {
                var tierType = GetTierType(childNode.Name);
                float multiplier = GetNodeAttributeValueFloat(childNode, multiplierName);

                cloudOfferTierDataList.Add(new CloudOfferTierData(tierType, multiplier));
            }

            return cloudOfferTierDataList;
        }

        /// <summary>
        /// Any name other than tier1, tier2 or tier3 counts as the first tier, so an unexpected
        /// element or a comment node still adds a FirstTier entry with multiplier 0.
        /// </summary>
        private CloudOfferTierType GetTierType(string tierNodeName)
        {
            switch (tierNodeName)
            {
                case "tier1":
                    return CloudOfferTierType.FirstTier;
                case "tier2":
                    return CloudOfferTierType.SecondTier;
                case "tier3":
                    return CloudOfferTierType.ThirdTier;
                default:
                    return CloudOfferTierType.FirstTier;
            }
        }

        /// <summary>
        /// Sets the priority index of each loose-priority model listed in the
        /// loose_priority_scenario file and may update maxElementsDisplayedCount. The dictionary's
        /// models are updated in place; listed types with no model are ignored. A load failure logs
        /// and returns without touching either argument.
        /// </summary>
        public void ReadLoosePriorityXML(Dictionary<LoosePriorityType, ILoosePriorityModel> models, ref int maxElementsDisplayedCount)
        {
            var fileName = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.GetFileXmlPath("loose_priority_scenario");
            if (!LoadXmlText(fileName)) {
                Application.Console.LOG($"[FileManager] Error. Xml was not loaded {fileName}");
                return;
            }

            XmlNode priorityNode = m_xmlDocument.SelectSingleNode("priority");
            var settingsNode = priorityNode.SelectSingleNode("settings");
            var elementsNodes = priorityNode.SelectSingleNode("elements");

            var maxElementsDisplayedCountAttribute = ReturnNodeAttribute(settingsNode, "maxElementsDisplayedCount");
            // The ref value changes only when the attribute exists, and then becomes 0 if it fails
            // to parse.
            if (maxElementsDisplayedCountAttribute != null)
            {
                int.TryParse(maxElementsDisplayedCountAttribute.Value, out maxElementsDisplayedCount);
            }

            // Declared outside the loop, so an element lacking type or priorityIndex reuses the
            // previous element's value.
            var type = LoosePriorityType.None;
            var priorityIndex = 0;
            foreach (XmlNode childNode in elementsNodes)
            {
                var typeNode = ReturnNodeAttribute(childNode, "type");
                var priorityIndexNode = ReturnNodeAttribute(childNode, "priorityIndex");

                // An unknown type name sets the enum's zero value through TryParse.
                if (typeNode != null)
                    Enum.TryParse(typeNode.Value, out type);
                if (priorityIndexNode != null)
                    Int32.TryParse(priorityIndexNode.Value, out priorityIndex);

                if (models.TryGetValue(type, out var priorityModel))
                {
                    priorityModel.SetPriorityIndex(priorityIndex);
                }
            }
        }

        /// <summary>
        /// Builds the avatar list from the avatars resource: default_avatars children first, then
        /// changeble_avatars children, each through ParseAvatarNode with season 0. Both sections
        /// are expected to exist, and the document is only reloaded when the resource loads.
        /// </summary>
        public List<AvatarContainerModel> ReadXMLAvatarsScenario(string nameXMLfile)
        {
            var avatarContainerModels = new List<AvatarContainerModel>();

            m_xmlAsset = (TextAsset)Resources.Load(nameXMLfile);
            if (m_xmlAsset != null)
                m_xmlDocument.LoadXml(m_xmlAsset.text);
            var additionalCharacterNodes = m_xmlDocument.SelectSingleNode("avatars");
            var defaultNodes = additionalCharacterNodes?.SelectSingleNode("default_avatars");
            var unlockableNodes = additionalCharacterNodes?.SelectSingleNode("changeble_avatars");

            foreach (XmlNode childNode in defaultNodes.ChildNodes)
            {
                AvatarContainerModel model = ParseAvatarNode(childNode);
                avatarContainerModels.Add(model);
            }

            foreach (XmlNode childNode in unlockableNodes.ChildNodes)
            {
                AvatarContainerModel model = ParseAvatarNode(childNode);
                avatarContainerModels.Add(model);
            }

            return avatarContainerModels;
        }

        /// <summary>
        /// One model per child of the season node, each tagged with seasonIndex.
        /// </summary>
        private List<AvatarContainerModel> ParseRewardedAvatars(int seasonIndex, XmlNode seasonNode)
        {
            var result = new List<AvatarContainerModel>();

            foreach (XmlNode avatarNode in seasonNode.ChildNodes)
            {
                AvatarContainerModel model = ParseAvatarNode(avatarNode, seasonIndex);
                result.Add(model);
            }

            return result;
        }

        /// <summary>
        /// Reads the file only when m_xmlText is empty. Clears m_xmlText after every parse
        /// attempt, successful or not. A missing file throws from File.ReadAllText; only XmlException is caught and
        /// turned into false. backupFile is never read.
        /// </summary>
        private bool LoadXmlText(string nameXMLfile, string backupFile = "")
        {
            // nameXMLfile is a file system path passed to File.ReadAllText, unlike the resource
            // names used by the TextAsset readers; a relative path resolves against the process
            // working directory.
            if (string.IsNullOrEmpty(m_xmlText))
                m_xmlText = File.ReadAllText(nameXMLfile);
            else
                Debug.Log("FTP Dounload");
            Debug.Log("[FileManager] Load xml. File: " + nameXMLfile + ". text = '" + m_xmlText + "'");
            
            try
            {
                // Replaces the shared document's content with the new text.
                m_xmlDocument.LoadXml(m_xmlText);
            }
            catch (XmlException e)
            {
                Application.Console.LOG(string.Format("[FileManager] Caught XML exception! File: {0}, problem: {1}, l:{2},p:{3}", nameXMLfile, e.Message, e.LineNumber, e.LinePosition));
                m_xmlText = string.Empty;
                return false;
            }
            
            // Clearing here is what lets the next call read its own file. On the false path above,
            // the text is cleared as well.
            m_xmlText = string.Empty;
            return true;
        }

        /// <summary>
        /// Reads one avatar element. Absent attributes keep the fallbacks -1 for index, chapter and
        /// level, an empty name and AvatarType.Default; present but unparsable numbers become 0,
        /// and an unknown avatarType becomes the enum's zero value.
        /// </summary>
        private AvatarContainerModel ParseAvatarNode(XmlNode avatarNode, int seasonIndex = 0)
        {
            var avatarNameAttribute = ReturnNodeAttribute(avatarNode, "avatarName");
            var avatarIndexAttribute = ReturnNodeAttribute(avatarNode, "avatarIndex");
            var unlockChapterAttribute = ReturnNodeAttribute(avatarNode, "unlockChapter");
            var unlockLevelAttribute = ReturnNodeAttribute(avatarNode, "unlockLevel");
            var avatarTypeAttribute = ReturnNodeAttribute(avatarNode, "avatarType");

            var avatarID = -1;
            var avatarName = string.Empty;
            var unlockChapter = -1;
            var unlockLevel = -1;
            var avatarType = AvatarType.Default;

            if (avatarIndexAttribute != null)
                Int32.TryParse(avatarIndexAttribute.Value, out avatarID);
            if (avatarNameAttribute != null)
                avatarName = avatarNameAttribute.Value;
            if (unlockChapterAttribute != null)
                Int32.TryParse(unlockChapterAttribute.Value, out unlockChapter);
            if (unlockLevelAttribute != null)
                Int32.TryParse(unlockLevelAttribute.Value, out unlockLevel);
            if (avatarTypeAttribute != null)
                Enum.TryParse(avatarTypeAttribute.Value, out avatarType);

            return new AvatarContainerModel() { 
                AvatarID = avatarID, 
                AvatarName = avatarName, 
                AvatarType = avatarType, 
                SeasonIndex = seasonIndex,
                UnLockChapter = unlockChapter,
                UnLockLevel = unlockLevel
            };
        }

        /// <summary>
        /// Reads waterfall bundles: each bundle child of the waterfall root becomes one list of
        /// rewards in document order. Child nodes with other names, comments included since their
        /// name is #comment, are skipped. Reward types go through Enum.Parse and throw on unknown
        /// names; counts fall back to 0.
        /// </summary>
        public List<List<WaterfallRewardModel>> ReadXMLWaterfallOffer(string nameXMLfile)
        {
            LoadXmlText(nameXMLfile);

            var rootNode = m_xmlDocument.SelectSingleNode("waterfall");
            var packs = new List<List<WaterfallRewardModel>>();

            // A missing waterfall root makes the child list null and the foreach throws
            // NullReferenceException.
            foreach (XmlNode childNode in rootNode?.ChildNodes)
            {
                if (childNode.Name != "bundle")
                    continue;

                var bundle = new List<WaterfallRewardModel>();

                foreach (XmlNode rewardNode in childNode?.ChildNodes)
                {
                    if (rewardNode.Name != "reward")
                        continue;
                    
                    // Crystal and 0 are the fallbacks for a reward element without type or count.
                    ItemRewardType newType = ItemRewardType.Crystal;
                    int newCount = 0;

                    if (rewardNode.Attributes?.GetNamedItem("type") != null)
                    {
                        newType = (ItemRewardType) Enum.Parse(typeof(ItemRewardType),
                            rewardNode.Attributes.GetNamedItem("type").Value);
                    }

                    if (rewardNode.Attributes?.GetNamedItem("count") != null)
                    {
                        Int32.TryParse(rewardNode.Attributes?.GetNamedItem("count").Value, out newCount);
                    }

                    bundle.Add(new WaterfallRewardModel() { RewardType = newType, Count = newCount });
                }
                packs.Add(bundle);
            }

            return packs;
        }

        /// <summary>
        /// Reads daily calendar bundles, each with a day number and its rewards, from a
        /// daily_calendar_rewards root. Filtering and fallbacks match the waterfall reader; Day
        /// keeps its default when the attribute is absent and becomes 0 when it is not a number.
        /// </summary>
        public List<CalendarBundleModel> ReadXMLDailyCalendarReward(string nameXMLfile)
        {
            LoadXmlText(nameXMLfile);

            var rootNode = m_xmlDocument.SelectSingleNode("daily_calendar_rewards");
            var packs = new List<CalendarBundleModel>();

            foreach (XmlNode childNode in rootNode?.ChildNodes)
            {
                if (childNode.Name != "bundle")
                    continue;

                var bundle = new CalendarBundleModel();
                bundle.Rewards = new List<CalendarRewardModel>();
                if (childNode.Attributes?.GetNamedItem("day") != null)
                {
                    Int32.TryParse(childNode.Attributes?.GetNamedItem("day").Value, out var strDay);
                    bundle.Day = strDay;
                }

                foreach (XmlNode rewardNode in childNode?.ChildNodes)
                {
                    if (rewardNode.Name != "reward")
                        continue;

                    ItemRewardType newType = ItemRewardType.Crystal;
                    int newCount = 0;

                    if (rewardNode.Attributes?.GetNamedItem("type") != null)
                    {
                        newType = (ItemRewardType)Enum.Parse(typeof(ItemRewardType),
                            rewardNode.Attributes.GetNamedItem("type").Value);
                    }

                    if (rewardNode.Attributes?.GetNamedItem("count") != null)
                    {
                        Int32.TryParse(rewardNode.Attributes?.GetNamedItem("count").Value, out newCount);
                    }

                    bundle.Rewards.Add(new CalendarRewardModel() { RewardType = newType, Count = newCount });
                }


                packs.Add(bundle);
            }

            return packs;
        }

        /// <summary>
        /// Reads daily tarot bundles: bundle &gt; deck &gt; reward, each level filtered by element
        /// name. A bundle carries its day, each deck its index, and each reward a type, count and
        /// tier with fallbacks Crystal, 0 and Base. Type and tier names go through Enum.Parse and
        /// throw on unknown values.
        /// </summary>
        public List<TarotBundleModel> ReadXMLDailyTarotRewards(string nameXMLfile)
        {
            LoadXmlText(nameXMLfile);

            var rootNode = m_xmlDocument.SelectSingleNode("daily_tarot_rewards");
            var packs = new List<TarotBundleModel>();

            foreach (XmlNode childNode in rootNode?.ChildNodes)
            {
                if (childNode.Name != "bundle")
                    continue;

                var bundle = new TarotBundleModel();
                bundle.Decks = new List<TarotDeckModel>();
                if (childNode.Attributes?.GetNamedItem("day") != null)
                {
                    Int32.TryParse(childNode.Attributes?.GetNamedItem("day").Value, out var strDay);
                    bundle.Day = strDay;
                }

                foreach (XmlNode deckNode in childNode?.ChildNodes)
                {
                    if (deckNode.Name != "deck")
                        continue;

                    TarotDeckModel deck = new TarotDeckModel();
                    if (deckNode.Attributes?.GetNamedItem("index") != null)
                    {
                        Int32.TryParse(deckNode.Attributes?.GetNamedItem("index").Value, out var strDeckIndex);
                        deck.Index = strDeckIndex;
                    }

                    deck.Rewards = new List<TarotRewardModel>();

                    foreach (XmlNode rewardNode in deckNode?.ChildNodes)
                    {
                        if (rewardNode.Name != "reward")
                            continue;

                        ItemRewardType newType = ItemRewardType.Crystal;
                        int newCount = 0;
                        TarotRewardTier newTier = TarotRewardTier.Base;

                        if (rewardNode.Attributes?.GetNamedItem("type") != null)
                        {
                            newType = (ItemRewardType)Enum.Parse(typeof(ItemRewardType),
                                rewardNode.Attributes.GetNamedItem("type").Value);
                        }

                        if (rewardNode.Attributes?.GetNamedItem("count") != null)
                        {
                            Int32.TryParse(rewardNode.Attributes?.GetNamedItem("count").Value, out newCount);
                        }
                        if (rewardNode.Attributes?.GetNamedItem("tier") != null)
                        {
                            newTier = (TarotRewardTier)Enum.Parse(typeof(TarotRewardTier),
                                rewardNode.Attributes.GetNamedItem("tier").Value);
                        }

                        deck.Rewards.Add(new TarotRewardModel() { RewardType = newType, Count = newCount, Tier = newTier });
                    }
                    bundle.Decks.Add(deck);
                }


                packs.Add(bundle);
            }

            return packs;
        }


        /// <summary>
        /// Reads snake offer groups: group &gt; bundle &gt; reward, filtered by element name, with
        /// group and bundle indexes. A reward keeps whatever SnakeOfferRewardModel starts with for
        /// any absent attribute; type and claimType use Enum.Parse and throw on unknown names.
        /// </summary>
        public List<SnakeOfferGroupModel> ReadXMLSnakeOffer(string nameXMLfile)
        {
            LoadXmlText(nameXMLfile);

            var rootNode = m_xmlDocument.SelectSingleNode("snake_offer");
            var packs = new List<SnakeOfferGroupModel>();

            foreach (XmlNode childNode in rootNode?.ChildNodes)
            {
                if (childNode.Name != "group")
                    continue;
                
                var group = new SnakeOfferGroupModel();
                group.Bundles = new List<SnakeOfferBundleModel>();
                if (childNode.Attributes?.GetNamedItem("index") != null)
                {
                    Int32.TryParse(childNode.Attributes?.GetNamedItem("index").Value, out var index);
                    group.Index = index;
                }

                foreach (XmlNode bundleNode in childNode?.ChildNodes)
                {
                    if (bundleNode.Name != "bundle")
                        continue;
                    
                    var bundle = new SnakeOfferBundleModel();
                    bundle.Rewards = new List<SnakeOfferRewardModel>();
                    
                    if (bundleNode.Attributes?.GetNamedItem("index") != null)
                    {
                        Int32.TryParse(bundleNode.Attributes?.GetNamedItem("index").Value, out var strIndex);
                        bundle.Index = strIndex;
                    }

                    foreach (XmlNode rewardNode in bundleNode?.ChildNodes)
                    {
                        if (rewardNode.Name != "reward")
                            continue;

                        var reward = new SnakeOfferRewardModel();
                        
                        if (rewardNode.Attributes?.GetNamedItem("type") != null)
                        {
                            reward.Type = (ItemRewardType) Enum.Parse(typeof(ItemRewardType),
                                rewardNode.Attributes.GetNamedItem("type").Value);
                        }

                        if (rewardNode.Attributes?.GetNamedItem("count") != null)
                        {
                            Int32.TryParse(rewardNode.Attributes?.GetNamedItem("count").Value, out var count);
                            reward.Count = count;
                        }
                        
                        if (rewardNode.Attributes?.GetNamedItem("claimType") != null)
                        {
                            reward.ClaimType = (SnakeOfferConst.SnakeOfferClaimType) Enum.Parse(typeof(SnakeOfferConst.SnakeOfferClaimType),
                                rewardNode.Attributes.GetNamedItem("claimType").Value);
                        }
                        
                        bundle.Rewards.Add(reward);
                    }
                    
                    group.Bundles.Add(bundle);
                }

                packs.Add(group);
            }


            return packs;
        }

        /// <summary>
        /// Reads starter packs: each pack child of starter_pack carries an index and reward
        /// children with type and count, fallbacks Crystal and 0. Enum.Parse throws on an unknown
        /// type name.
        /// </summary>
        public List<StarterPackPackModel> ReadXMLStarterPackOffer(string nameXMLfile)
        {
            LoadXmlText(nameXMLfile);

            var rootNode = m_xmlDocument.SelectSingleNode("starter_pack");
            var packs = new List<StarterPackPackModel>();

            foreach (XmlNode childNode in rootNode?.ChildNodes)
            {
                if (childNode.Name != "pack")
                    continue;
                
                var pack = new StarterPackPackModel();
                pack.Rewards = new List<StarterPackRewardModel>();
                if (childNode.Attributes?.GetNamedItem("index") != null)
                {
                    Int32.TryParse(childNode.Attributes?.GetNamedItem("index").Value, out var index);
                    pack.Index = index;
                }

                foreach (XmlNode rewardNode in childNode?.ChildNodes)
                {
                    if (rewardNode.Name != "reward")
                        continue;

                    ItemRewardType type = ItemRewardType.Crystal;
                    int count = 0;
                    
                    if (rewardNode.Attributes?.GetNamedItem("type") != null)
                    {
                        type = (ItemRewardType) Enum.Parse(typeof(ItemRewardType),
                            rewardNode.Attributes.GetNamedItem("type").Value);
                    }

                    if (rewardNode.Attributes?.GetNamedItem("count") != null)
                    {
                        Int32.TryParse(rewardNode.Attributes?.GetNamedItem("count").Value, out count);
                    }

                    pack.Rewards.Add(new StarterPackRewardModel(){Type = type, Count = count});
                }
                
                packs.Add(pack);
            }


            return packs;
        }
        
        /// <summary>
        /// Reads ad campaign settings as a tree: config &gt; network &gt; campaign &gt; adgroup,
        /// each level filtered by element name and named by its name attribute. A config also
        /// carries a scenario name and the interstitial flag. A load failure is logged and gives an
        /// empty list.
        /// </summary>
        public List<AdCampaignConfigModel> ReadXMLAdCampaignConfigs(string nameXMLfile)
        {
            var campaignConfigModels = new List<AdCampaignConfigModel>();
            if (!LoadXmlText(nameXMLfile))
            {
                Application.Console.LOG($"[FileManager] Error. Xml was not loaded {nameXMLfile}");
                return campaignConfigModels;
            }
        
            var settingsNodes = m_xmlDocument.SelectSingleNode("campaign_config")?.ChildNodes;
        
            // A missing campaign_config root leaves settingsNodes null and the foreach throws.
            foreach (XmlNode childNode in settingsNodes) 
            {
                if (childNode.Name == "config")
                {
                    var campaignConfigModel = new AdCampaignConfigModel();
                    if (childNode.Attributes?.GetNamedItem("scenarioName") != null)
                    {
                        var attributeValue = childNode.Attributes.GetNamedItem("scenarioName").Value;
                        campaignConfigModel.ScenarioName = attributeValue;
                    }
                    
                    if (childNode.Attributes?.GetNamedItem("interstitialEnabled") != null)
                    {
                        bool.TryParse(childNode.Attributes.GetNamedItem("interstitialEnabled").Value, out var isInterstitialEnabled);
                        campaignConfigModel.IsInterstitialEnabled = isInterstitialEnabled;
                    }
                    
                    // Each level appends to a collection on its parent model, so networks,
                    // campaigns and ad groups keep document order.
                    foreach (XmlNode node in childNode?.ChildNodes) 
                    {
                        if (node.Name == "network")
                        {
                            var networkModel = new NetworkModel();
                            if (node.Attributes?.GetNamedItem("name") != null)
                            {
                                var networkName = node.Attributes.GetNamedItem("name").Value;
                                networkModel.Name = networkName;
                            }
                            
                            foreach (XmlNode networkNode in node?.ChildNodes)
                            {
                                if (networkNode.Name == "campaign")
                                {
                                    var campaignModel = new CampaignModel();
                                    if (networkNode.Attributes?.GetNamedItem("name") != null)
                                    {
                                        var campaignName = networkNode.Attributes.GetNamedItem("name").Value;
                                        campaignModel.Name = campaignName;
                                    }
                                    
                                    foreach (XmlNode campaignNode in networkNode?.ChildNodes)
                                    {
                                        if (campaignNode.Name == "adgroup")
                                        {
                                            var adGroupModel = new AdGroupModel();
                                            if (campaignNode.Attributes?.GetNamedItem("name") != null)
                                            {
                                                var adGroupName = campaignNode.Attributes.GetNamedItem("name").Value;
                                                adGroupModel.Name = adGroupName;
                                            }
                                            campaignModel.AdGroups.Add(adGroupModel);
                                        }
                                    }
                                    networkModel.Campaigns.Add(campaignModel);
                                }
                            }
                            campaignConfigModel.Networks.Add(networkModel);
                        }
                    }
                    campaignConfigModels.Add(campaignConfigModel);
                }
            }
        
            return campaignConfigModels;
        }
        
        /// <summary>
        /// Reads product metadata from a Resources asset: one ProductMeta per child of product_meta
        /// with store ids and a product type. Absent ids stay empty strings, an absent name falls
        /// back to CrystalPack_1 and an absent type to Consumable; a name or type that no enum
        /// member matches makes Enum.Parse throw. A missing asset returns an empty list.
        /// </summary>
        public List<Assets.Scripts.System.Tools.Purchasing.ProductMeta> ReadXMLProductMeta(string nameXMLfile)
        {
            var productMetaModels = new List<Assets.Scripts.System.Tools.Purchasing.ProductMeta>();
            m_xmlAsset = (TextAsset)Resources.Load(nameXMLfile);
            if (m_xmlAsset == null)
                return productMetaModels;

            m_xmlDocument.LoadXml(m_xmlAsset.text);

            XmlNode productsXmlNode = m_xmlDocument.SelectSingleNode("product_meta");
            
            // Every child node is read, so a comment inside product_meta adds an entry built
            // entirely from the fallbacks.
            foreach (XmlNode productNode in productsXmlNode?.ChildNodes)
            {
                ProductID productId = ProductID.CrystalPack_1;
                string googleId = "";
                string appleId = "";
                string steamId = "";
                ProductType type = ProductType.Consumable;

                if (productNode.Attributes?.GetNamedItem("name") != null)
                {
                    productId = (ProductID)Enum.Parse(typeof(ProductID),
                        productNode.Attributes.GetNamedItem("name").Value);
                }

                if (productNode.Attributes?.GetNamedItem("googleId") != null)
                {
                    googleId = productNode.Attributes.GetNamedItem("googleId").Value;
                }

                if (productNode.Attributes?.GetNamedItem("appleId") != null)
                {
                    appleId = productNode.Attributes.GetNamedItem("appleId").Value;
                }

                if (productNode.Attributes?.GetNamedItem("steamId") != null)
                {
                    steamId = productNode.Attributes.GetNamedItem("steamId").Value;
                }

                if (productNode.Attributes?.GetNamedItem("type") != null)
                {
                    type = (ProductType)Enum.Parse(typeof(ProductType),
                        productNode.Attributes.GetNamedItem("type").Value);
                }

                var productMeta = new ProductMeta(productId, googleId, appleId, steamId, type);
                productMetaModels.Add(productMeta);
            }

            return productMetaModels;
        }

        /// <summary>
        /// Returns the named attribute node, or null when the attribute is absent or parentNode is
        /// null; the null-parent case also writes a log line.
        /// </summary>
        private XmlNode ReturnNodeAttribute(XmlNode parentNode, string attributeName)
        {
            if (parentNode != null)
                return parentNode.Attributes.GetNamedItem(attributeName);
            else
                Debug.Log("While returning " + attributeName + " null Exception was caught");

            return null;
        }

        /// <summary>
        /// Resets downloaded configs when the app build changes. With no stored version, or a
        /// stored one that differs from Application.version, the experiment group is cleared and
        /// the Scenario/Configs folder is deleted; the running version is then stored in every
        /// case. Example: stored 1.2.0 and running 1.3.0 trigger the reset once, after which both
        /// match. Files written by WriteFileScenario directly under Scenario are not removed.
        /// </summary>
        public void CheckVersion()
        {
            string currentVersion = UnityEngine.Application.version;

            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(KEY_VERSION_FILEMANAGER))
            {
                var xmlConfigVersion = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateStringValue(KEY_VERSION_FILEMANAGER);
                if (xmlConfigVersion != currentVersion)
                {
                    // Writes an empty string to the experiment-group key rather than removing the
                    // key.
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.FC_EXPERIMENT_GROUP_KEY, string.Empty);
                    var path = UnityEngine.Application.persistentDataPath + "/Scenario/Configs/";
                    if (Directory.Exists(path))
                    {
                        // The recursive delete removes the extracted archive contents, subfolders
                        // included.
                        Directory.Delete(path, true);
                    }
                }
            }
            else
            {
                var path = UnityEngine.Application.persistentDataPath + "/Scenario/Configs/";
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.FC_EXPERIMENT_GROUP_KEY, string.Empty);
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
            }

            // Stored after any reset, so the next launch of the same build skips it.
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(KEY_VERSION_FILEMANAGER, currentVersion);
        }
    }
}
