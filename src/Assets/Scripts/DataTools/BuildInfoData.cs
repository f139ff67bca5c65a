/*
 * Builds a diagnostic snapshot of the running app. It reads the version and build hash from a
 * bundled resource. It also reads scenario, config, debug, purchase, player account, offer
 * cooldown, remote-config experiment and event flags from the ApplicationContainer singleton. The
 * field starts null, so RefreshBuildInfo must run before BuildInfo is read. Each call replaces the
 * whole snapshot with the values read at that moment.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Model.BuildInfo;
using UnityEngine;

namespace Assets.Scripts.DataTools
{
    public class BuildInfoData
    {
        private BuildInfoModel m_buildInfo;
        public BuildInfoModel BuildInfo => m_buildInfo;

        public void RefreshBuildInfo()
        {
            var appContainer = ApplicationContainer.Instance;
            
            // The asset named buildInfoBundleVersion must exist in a Resources folder: if the load
            // gives null, reading BuildNumber below throws.
            var fileBundleVersionData = Resources.Load<BuildInfoBundleVersionData>("buildInfoBundleVersion");
            
            // BuildVersion puts the build number in parentheses after Application.version, so
            // 1.4.0 and 212 give "1.4.0 (212)". A null hash is stored as an empty string.
            // BeginnerOfferTime takes the debug cooldown constant when debug mode is on.
            // PreDelayOther reads the dolphin cooldown's PreTime.
            m_buildInfo = new BuildInfoModel()
            {
                BuildVersion = Application.version + " (" + fileBundleVersionData.BuildNumber + ")",
                BuildHash = fileBundleVersionData.BuildHash ?? "",

                ScenarioVersion = appContainer.DataBaseHolder.SessionData.ScenarioVersion,
                IsOnlyLocalScenario = appContainer.IsLocalScenario,

                Config = appContainer.FeatureConfigManager.Config.ConfigName,
                IsDebugBuild = appContainer.IsDebugMode,
                IsDebugPurchases = appContainer.PurchaseController.IsDebugMode,

                DeviceId = ApplicationContainer.Instance.DataBaseHolder.PlayFabService.DeviceId,
                PlayFabId = ApplicationContainer.Instance.DataBaseHolder.PlayFabService.PlayFabId,
                IsPayingUser = appContainer.PurchaseController.IsPayingUser,
                IsPayingUserOnSessionStart = appContainer.PurchaseController.IsPayingUserOnSessionStart,

                BeginnerOfferTime = appContainer.IsDebugMode
                    ? appContainer.GlobalConst.BEGINNER_OFFER_COOLDOWN_DEBUG
                    : appContainer.GlobalConst.BEGINNER_OFFER_COOLDOWN,

                PreDelayMinnow = appContainer.PersonalOfferController.OfferSettings.MinnowCooldown.PreTime,
                PreDelayOther = appContainer.PersonalOfferController.OfferSettings.DolphinCooldown.PreTime,
                
                MinnowOfferTime = appContainer.PersonalOfferController.OfferSettings.MinnowCooldown.ActionTime,
                MinnowOfferCooldown = appContainer.PersonalOfferController.OfferSettings.MinnowCooldown.IdleTime,
                
                DolphinOfferTime = appContainer.PersonalOfferController.OfferSettings.DolphinCooldown.ActionTime,
                DolphinOfferCooldown = appContainer.PersonalOfferController.OfferSettings.DolphinCooldown.IdleTime,
                
                WhaleOfferTime = appContainer.PersonalOfferController.OfferSettings.WhaleCooldown.ActionTime,
                WhaleOfferCooldown = appContainer.PersonalOfferController.OfferSettings.WhaleCooldown.IdleTime,
                
                PersonalOfferStartDiscount = appContainer.PersonalOfferController.OfferSettings.FirstDiscount,
                
                RemoteConfigExperimentName = appContainer.FeatureConfigManager.ExperimentName,
                RemoteConfigExperimentGroup = appContainer.FeatureConfigManager.ExperimentGroup,

                IsEventBagsActive = appContainer.FeatureConfigManager.Config.EventBagsEnabled,
                IsEventFlowersActive = appContainer.FeatureConfigManager.Config.EventFlowersEnabled,
            };
        }
    }
}
