/*
 * Holds the experiment group and name, kept in game state, and the feature config loaded for that
 * group. Initialize reads both from game state, falling back to the global defaults, then calls
 * ReadConfigData. That method reads the config for the group's name through FileManager, raises
 * OnConfigLoaded and reinitialises the dependent controllers and offer services, but only when the
 * group differs from the one last loaded. ChangeExperimentGroup sets a new group and name from a
 * group name and reloads the same way. The path helpers choose between a copy under the persistent
 * data folder and the streaming assets copy, split by group and paying status.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.FeatureConfig;
using Assets.Scripts.System.Tools.BundlePurchase.Storage;
using I2.Loc;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.System.Tools
{
    public class FeatureConfigManager
    {
        public string ExperimentName => m_experimentName;
        /// <summary>
        /// Enum.GetName gives the member name as it is stored in game state, or null for a value
        /// with no member.
        /// </summary>
        public string ExperimentGroup => Enum.GetName(typeof(ExperimentGroup), m_experimentGroup);
        public FeatureConfigModel Config => m_configData;
        public Action OnConfigLoaded
        {
            get { return m_onConfigLoaded; }
            set { m_onConfigLoaded = value; }
        }
        
        private FeatureConfigModel m_configData;
        private bool m_isRemoteDataReceived;

        private ExperimentGroup m_experimentGroup;
        /// <summary>
        /// Null until the first load, so the first ReadConfigData always loads: a null compared
        /// with any group is unequal.
        /// </summary>
        private ExperimentGroup? m_cachedGroup;
        private string m_experimentName;

        private Action m_onConfigLoaded;
        private readonly Dictionary<string, object> m_defaults = new Dictionary<string, object>();
        private PurchaseBundleStorage m_storage;

        private bool m_groupFromConsoleSet;
        
        /// <summary>
        /// Injected by Zenject; the storage is reinitialised at the end of every reload.
        /// </summary>
        [Inject]
        FeatureConfigManager(PurchaseBundleStorage storage)
        {
            m_storage = storage;
        }

        public void Initialize()
        {
            // Group and name must be set before ReadConfigData, which loads by m_experimentGroup.
            m_experimentGroup = GetExperimentGroup();
            m_experimentName = GetExperimentName();

            Debug.Log("[FeatureConfig] Init data");
            
            // Dictionary.Add throws on a key already present, so Initialize can run only once per
            // instance.
            m_defaults.Add(ApplicationContainer.Instance.GlobalConst.FC_EXPERIMENT_GROUP_KEY, Enum.GetName(typeof(ExperimentGroup), ApplicationContainer.Instance.GlobalConst.FC_EXPERIMENT_GROUP_DEFAULT));
            m_defaults.Add(ApplicationContainer.Instance.GlobalConst.FC_EXPERIMENT_NAME_KEY, ApplicationContainer.Instance.GlobalConst.FC_EXPERIMENT_NAME_DEFAULT);
            
            ReadConfigData();
        }

        public void FetchDataIfNeeded()
        {

        }
        
        public void ReadConfigData()
        {
            // Reloads only on a change: after a load of group X, ChangeExperimentGroup with X
            // leaves the config as it is.
            if (!(m_cachedGroup == m_experimentGroup))
            {
                Debug.Log($"[FeatureConfig] Read config data for group: {m_experimentGroup}");
                m_configData = ApplicationContainer.Instance.FileManager.ReadXMLFeatureConfig(Enum.GetName(typeof(ExperimentGroup), m_experimentGroup));
                // Subscribers run before the controllers and services below are reinitialised.
                OnConfigLoaded?.Invoke();
                ApplicationContainer.Instance.CampaignConfigManager.Initialize();
                ApplicationContainer.Instance.DataBaseHolder.LevelDataController.ReloadScenario();
                ApplicationContainer.Instance.FirstPurchaseOfferController.Initialize();
                ApplicationContainer.Instance.DataBaseHolder.LevelDataController.ReloadDifficulty();
                ApplicationContainer.Instance.WaterfallController.Initialize();
                ApplicationContainer.Instance.CloundOfferService.Initialize();
                ApplicationContainer.Instance.StarterPackOfferService.Initialize();
                ApplicationContainer.Instance.SnakeOfferService.Initialize();
                ApplicationContainer.Instance.EventHolder.OnReInitPopUpQueue();
                m_storage.Initialize();
                // Cached only after every step succeeds, so if one throws, the next call repeats
                // the whole reload.
                m_cachedGroup = m_experimentGroup;
            }
        }

        private ExperimentGroup GetExperimentGroup()
        {
            string value = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateStringValue(ApplicationContainer.Instance.GlobalConst.FC_EXPERIMENT_GROUP_KEY);
            // Only an empty string falls back to the default; any other value must be an exact
            // ExperimentGroup member name, or Enum.Parse throws.
            if (value != string.Empty)
                return (ExperimentGroup)Enum.Parse(typeof(ExperimentGroup), value);
            return ApplicationContainer.Instance.GlobalConst.FC_EXPERIMENT_GROUP_DEFAULT;
        }

        private void SetExperimentGroup(ExperimentGroup value)
        {
            m_experimentGroup = value;
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.FC_EXPERIMENT_GROUP_KEY, Enum.GetName(typeof(ExperimentGroup), value));
        }

        public void UpdateStates()
        {
            // Stores the values held in memory, which may be the defaults if game state had none.
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.FC_EXPERIMENT_GROUP_KEY, Enum.GetName(typeof(ExperimentGroup), m_experimentGroup));
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.FC_EXPERIMENT_NAME_KEY, m_experimentName);
        }

        private string GetExperimentName()
        {
            string value = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateStringValue(ApplicationContainer.Instance.GlobalConst.FC_EXPERIMENT_NAME_KEY);
            if (value != string.Empty)
                return value;
            return ApplicationContainer.Instance.GlobalConst.FC_EXPERIMENT_NAME_DEFAULT;
        }

        private void SetExperimentName(string value)
        {
            m_experimentName = value;
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.FC_EXPERIMENT_NAME_KEY, value);
        }

        public bool ChangeExperimentGroup(string value)
        {
            // Checks against the exact, case-sensitive member names, so Enum.Parse below cannot
            // throw; a numeric string such as "1" is rejected.
            if (!Enum.GetNames(typeof(ExperimentGroup)).Contains(value))
                return false;
            
            ExperimentGroup configGroup = (ExperimentGroup)Enum.Parse(typeof(ExperimentGroup), value);
            // The experiment name becomes the same string as the group name.
            var expName = value;
            
            SetExperimentGroup(configGroup);
            SetExperimentName(expName);
            
            // If the group equals the last loaded one this does nothing, yet the method still
            // returns true.
            ReadConfigData();
            m_groupFromConsoleSet = true;
            return true;
        }
        
        /// <summary>
        /// Example: group G with IsPayingUserOnSessionStart true gives
        /// persistentDataPath/Scenario/Configs/Features/G/Paying/feature_config.xml when that file
        /// exists, otherwise the same relative path under streamingAssetsPath.
        /// </summary>
        public string GetConfigXmlPath(string configGroup)
        {
                
            string payerGroup = "NotPaying";
            if (ApplicationContainer.Instance.PurchaseController.IsPayingUserOnSessionStart)
            {
                Debug.Log("[FeatureConfigManager] IsPayeng = true");
                payerGroup = "Paying";
            }
                
            string localPath = $"/Configs/Features/{configGroup}/{payerGroup}/feature_config.xml";

            
            string persistPath = UnityEngine.Application.persistentDataPath +  "/Scenario" + localPath;
            string streamingPath = UnityEngine.Application.streamingAssetsPath + localPath;

            string fileDirectory = Path.GetDirectoryName(persistPath);
            
            Debug.Log($"[FileManager] Check file exists: {File.Exists(persistPath)} on path {persistPath}");

            // The persistent copy is used only when the file exists there; otherwise the streaming
            // assets path is returned without checking it.
            string resultFilePath = 
                Directory.Exists(fileDirectory) && File.Exists(persistPath) 
                    ? persistPath 
                    : streamingPath;

            // A local scenario always uses the streaming assets copy, whatever exists under the
            // persistent folder.
            if (ApplicationContainer.Instance.IsLocalScenario)
            {
                resultFilePath = streamingPath;
            }

            return resultFilePath;
        }
        
        /// <summary>
        /// Same lookup as GetConfigXmlPath, for any file name and with the current group name
        /// instead of a parameter.
        /// </summary>
        public string GetFileXmlPath(string nameFile, bool returnPersistentPath = false)
        {
            string payerGroup = "NotPaying";
            if (ApplicationContainer.Instance.PurchaseController.IsPayingUserOnSessionStart)
            {
                Debug.Log("[FeatureConfigManager] IsPayeng = true");
                payerGroup = "Paying";
            }
                
            // ExperimentGroup here is the string property, not the enum type.
            string localPath = $"/Configs/Features/{ExperimentGroup}/{payerGroup}/{nameFile}.xml";

            
            string persistPath = UnityEngine.Application.persistentDataPath +  "/Scenario" + localPath;
            string streamingPath = UnityEngine.Application.streamingAssetsPath + localPath;
                
            Debug.Log($"[FileManager] Check file exists: {File.Exists(persistPath)} on path {persistPath}");

            string fileDirectory = Path.GetDirectoryName(persistPath);

            // With returnPersistentPath the persistent path is returned without checking that the
            // file exists, unless the scenario is local.
            if (returnPersistentPath && ApplicationContainer.Instance.IsLocalScenario == false)
            {
                return persistPath;
            }

            string resultFilePath = 
                Directory.Exists(fileDirectory) && File.Exists(persistPath) 
                    ? persistPath 
                    : streamingPath;

            if (ApplicationContainer.Instance.IsLocalScenario)
            {
                resultFilePath = streamingPath;
            }

            return resultFilePath;
        }

    }
}
