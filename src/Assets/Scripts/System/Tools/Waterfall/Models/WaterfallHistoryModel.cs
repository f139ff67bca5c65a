/*
 * Serializable record of recently used bundle indexes, kept so bundles are not repeated.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.System.Tools.Waterfall.Models
{
    [Serializable]
    public class WaterfallHistoryModel
    {
        public List<int> LastUsedBundleIndexList;
    }
}
