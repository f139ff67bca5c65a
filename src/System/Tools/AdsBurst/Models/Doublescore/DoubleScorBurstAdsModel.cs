/*
 * Empty subclass whose marker interface lets AdsBurstService find this model by type.
 */
using System.Tools.AdsBurst.Service;

namespace System.Tools.AdsBurst.Models.Doublescore
{
    public class DoubleScorBurstAdsModel : PlelevelAdsBurstModel, IDoubleBurstAdsModel
    {
    }
}
