/*
 * Empty subclass whose marker interface lets AdsBurstService find this model by type.
 */
using System.Tools.AdsBurst.Service;

namespace System.Tools.AdsBurst.Models.AddTime
{
    public class AddTimeAdsBurstMdel : PlelevelAdsBurstModel, IAddTimeAdsBurstModel
    {
    }
}
