/*
 * A group of reward bundles identified by Index. Both properties can be set freely.
 */
using System.Collections.Generic;

namespace Scripts.System.Tools.SnakeOfferFeature.Internal.Model
{
    public class SnakeOfferGroupModel
    {
        public int Index { get; set; }
        public List<SnakeOfferBundleModel> Bundles { get; set; }
    }
}
