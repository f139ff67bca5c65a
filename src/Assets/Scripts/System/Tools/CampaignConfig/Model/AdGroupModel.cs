/*
 * Leaf of the network, campaign and ad group tree, holding only a name.
 */
namespace Assets.Scripts.System.Tools.CampaignConfig.Model
{
    public class AdGroupModel
    {
        public string Name { get; set; }
    }
}
