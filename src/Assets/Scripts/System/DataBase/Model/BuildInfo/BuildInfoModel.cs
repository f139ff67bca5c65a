/*
 * Only holds values: every property is a plain settable auto-property with no checks, so each one
 * reads null, false or 0 until a caller sets it.
 */
namespace Assets.Scripts.System.DataBase.Model.BuildInfo
{
    /// <summary>
    /// Build, account, offer and remote-config settings shown in the build info window. Offer times
    /// are in minutes.
    /// </summary>
    public class BuildInfoModel
    {
        /// <summary>
        /// Both strings stay null until set, and nothing here ties the hash to the version.
        /// </summary>
        public string BuildVersion { get; set; }
        public string BuildHash { get; set; }

        public string ScenarioVersion { get; set; }
        public bool IsOnlyLocalScenario { get; set; }

        public string Config { get; set; }
        public bool IsDebugBuild { get; set; }
        public bool IsDebugPurchases { get; set; }

        public string DeviceId { get; set; }
        public string PlayFabId { get; set; }
        public bool IsPayingUser { get; set; }
        public bool IsPayingUserOnSessionStart { get; set; }

        /// <summary>
        /// These integers are stored as given, with no range or sign check, so a zero or negative
        /// value passes through unchanged.
        /// </summary>
        public int BeginnerOfferTime { get; set; }
        public int PreDelayMinnow { get; set; }
        public int PreDelayOther { get; set; }
        public int MinnowOfferTime { get; set; }
        public int MinnowOfferCooldown { get; set; }
        public int DolphinOfferTime { get; set; }
        public int DolphinOfferCooldown { get; set; }
        public int WhaleOfferTime { get; set; }
        public int WhaleOfferCooldown { get; set; }
        public int PersonalOfferStartDiscount { get; set; }

        /// <summary>
        /// Name and group are set separately, so either can be null while the other holds a value.
        /// </summary>
        public string RemoteConfigExperimentName { get; set; }
        public string RemoteConfigExperimentGroup { get; set; }

        public bool IsEventBagsActive { get; set; }
        public bool IsEventFlowersActive { get; set; }
    }
}
