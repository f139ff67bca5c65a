/*
 * One campaign config: its network tree, an interstitial switch and a scenario name that starts
 * empty.
 */
using System.Collections.Generic;

namespace Assets.Scripts.System.Tools.CampaignConfig.Model
{
    public class AdCampaignConfigModel
    {
        public List<NetworkModel> Networks = new List<NetworkModel>();
        public bool IsInterstitialEnabled;
        public string ScenarioName = string.Empty;
    }
}
