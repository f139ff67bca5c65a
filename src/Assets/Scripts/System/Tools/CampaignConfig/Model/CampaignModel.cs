/*
 * A named campaign holding its ad groups; the list starts empty rather than null.
 */
using System.Collections.Generic;

namespace Assets.Scripts.System.Tools.CampaignConfig.Model
{
    public class CampaignModel
    {
        public string Name { get; set; }
        public List<AdGroupModel> AdGroups = new List<AdGroupModel>();
    }
}
