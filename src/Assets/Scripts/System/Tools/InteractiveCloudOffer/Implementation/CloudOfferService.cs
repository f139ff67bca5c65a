/*
 * Loads cloud-offer settings from an XML file located through the feature config manager and
 * answers every query from that one loaded copy. Initialize must run before any getter, since each
 * getter reads m_configurationData, which stays null until then.
 */
namespace Assets.Scripts.System.Tools.InteractiveCloudOffer.Implementation
{
    using Abstraction;
    using DataBase.Tools;
    using Data;
    using global::System.Collections.Generic;
    
    public sealed class CloudOfferService : ICloudOfferService
    {
        private const string CONFIG_NAME = "cloud_offer";

        private readonly FileManager m_fileManager;
        private readonly FeatureConfigManager m_featureConfigManager;
        private CloudOfferConfigurationData m_configurationData;
        
        public CloudOfferService(FileManager fileManager, FeatureConfigManager featureConfigManager)
        {
            m_fileManager = fileManager;
            m_featureConfigManager = featureConfigManager;
        }

        public void Initialize()
        {
            string configPath = m_featureConfigManager.GetFileXmlPath(CONFIG_NAME, false);
            m_configurationData = m_fileManager.ReadXMLCloudOfferConfigurationData(configPath);
        }

        public float GetAnimationPauseDuration()
        {
            return m_configurationData.AfterAnimationPauseDuration;
        }

        public float GetAnimationSpeed()
        {
            return m_configurationData.AnimationSpeedDuration;
        }

        public List<CloudOfferTierData> GetOfferTierData(CloudOfferLevelType levelType)
        {
            // A level type with no entry in the dictionary throws KeyNotFoundException; the
            // returned list is the stored one, so changes to it alter the loaded configuration.
            return m_configurationData.TierData[levelType];
        }
    }
}
