/*
 * Loads a list of ad campaign configs from an XML file and, in a scheduled async task, picks the
 * current config and reloads the level scenario when one is chosen. Initialize must run first: it
 * reads the list and schedules the task. The current config is set only inside that task. Until
 * then the getters return fallbacks: "scenario" for the name and false for interstitials.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools.CampaignConfig.Model;
using Assets.Scripts.System.Tools.TaskManager;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace Assets.Scripts.System.Tools.CampaignConfig
{
    public class CampaignConfigManager
    {
        public AdCampaignConfigModel Config => m_currentConfig;
        private FeatureConfigManager m_featureConfigManager;
        private FileManager m_fileManager;

        private List<AdCampaignConfigModel> m_configs;
        private AdCampaignConfigModel m_currentConfig;

        private CampaignConfigManager(FeatureConfigManager featureConfigManager, FileManager fileManager)
        {
            m_featureConfigManager = featureConfigManager;
            m_fileManager = fileManager;

            InitializeAdjustAttributes();
        }

        /// <summary>
        /// Reads the configs from the campaign_config XML path, then queues
        /// WaitForAttributesAvailable on the game task manager at default priority. Config stays
        /// null until that task has run.
        /// </summary>
        public void Initialize()
        {
            var path = m_featureConfigManager.GetFileXmlPath("campaign_config", false);
            m_configs = m_fileManager.ReadXMLAdCampaignConfigs(path);
            Singleton<ApplicationContainer>.Instance.GameTaskManager.ScheduleAsyncTask(WaitForAttributesAvailable, null, EnumGameTaskPriority.Default, null, true);
        }

        private void InitCurrentConfig()
        {
            Debug.Log("[CampaignConfig] Init Current Config");
            InitializeAdjustAttributes();
            m_currentConfig = GetSuitableConfig();

            Debug.Log("[CampaignConfig] Got config with scenario: " + m_currentConfig?.ScenarioName);
        }

        /// <summary>
        /// Returns the literal "scenario" when no config is chosen or its ScenarioName is empty.
        /// The model defaults the name to string.Empty, so a config with no name also gets the
        /// fallback.
        /// </summary>
        public string GetScenarioName()
        {
            var result = "scenario";
            if(m_currentConfig != null && m_currentConfig.ScenarioName != string.Empty)
            {
                result = m_currentConfig.ScenarioName;
            }

            return result;
        }

        /// <summary>
        /// Returns false while no config is chosen.
        /// </summary>
        public bool GetInterstitialEnabled()
        {
            var result = false;
            if (m_currentConfig != null)
            {
                result = m_currentConfig.IsInterstitialEnabled;
            }

            return result;
        }

        private AdCampaignConfigModel GetSuitableConfig()
        {
            return null;
        }

        private void InitializeAdjustAttributes()
        {
        }

        /// <summary>
        /// Runs as the scheduled task. The level scenario is reloaded only when a config was
        /// chosen; with none, the level data is left untouched.
        /// </summary>
        private async UniTask WaitForAttributesAvailable()
        {
            InitCurrentConfig();

            if (Config != null)
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.ReloadScenario();
            }
        }
    }
}
