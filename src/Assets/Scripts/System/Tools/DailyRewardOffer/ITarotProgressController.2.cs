using Assets.Scripts.System.Tools.DailyRewardOffer.Model;
using System.Collections.Generic;

namespace Assets.Scripts.System.Tools.DailyRewardOffer
{
    /// <summary>
    /// Bundles are chosen by day progress.
    /// </summary>
    public interface ITarotProgressController
    {
        int DayProgress { get; }
        
        List<TarotBundleModel> Bundles { get; }

        void Initialize();
        
        TarotBundleModel GetCurrentBundle();
        
        TarotDeckModel GetActualDeckForBundle(TarotBundleModel bundle);

        void UpdateUserProgress();

        /// <summary>
        /// Returns the current tier as a DailyPopupTier value.
        /// </summary>
        DailyPopupTier GetParsedCurrentTier();
    }
}
