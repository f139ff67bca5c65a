/*
 * Shared base holding the on/off flag that AdsBurstService toggles for each boost.
 */
using System.Tools.AdsBurst.Service;

namespace System.Tools.AdsBurst.Models
{
    public class PlelevelAdsBurstModel : IPreLevelAdsBurst
    {
        public bool IsEnable { get; set; }
    }
}
