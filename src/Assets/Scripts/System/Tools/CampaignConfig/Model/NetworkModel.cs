/*
 * A named ad network holding its campaigns; the list starts empty rather than null.
 */
using System.Collections.Generic;

namespace Assets.Scripts.System.Tools.CampaignConfig.Model
{
    public class NetworkModel
    {
        public string Name { get; set; }
        public List<CampaignModel> Campaigns = new List<CampaignModel>();
    }
}
