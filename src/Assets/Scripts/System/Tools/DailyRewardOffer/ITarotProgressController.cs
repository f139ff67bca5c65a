using System.Collections.Generic;
using Assets.Scripts.System.Tools.DailyRewardOffer.Model;
using JetBrains.Annotations;

namespace Assets.Scripts.System.Tools.DailyRewardOffer
{
    /// <summary>
    /// Day-streak progress for the tarot offer, plus the deck chosen for each day.
    /// Bundles are chosen by day progress.
    /// </summary>
    public interface ITarotProgressController
    {
        int DayProgress { get; }
        List<TarotBundleModel> Bundles { get; }
        
        void Initialize();

        [CanBeNull]
        TarotBundleModel GetCurrentBundle();
        /// <summary>
        /// Each call moves the stored deck index forward for that bundle's day.
        /// </summary>
        TarotDeckModel GetActualDeckForBundle(TarotBundleModel bundle);
        void UpdateUserProgress();
        /// <summary>
        /// Returns the current tier as a DailyPopupTier value.
        /// </summary>
        DailyPopupTier GetParsedCurrentTier();
    }
}
