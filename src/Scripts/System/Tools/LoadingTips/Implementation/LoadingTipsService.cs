/*
 * Picks a random localized loading-screen tip from a fixed set of I2 localization terms.
 * Initialize fills the number-to-term map and copies its keys into a list for random picks.
 * UpdateListAccordingToConfig can drop tip 8 when the booster settings experiment flag is on, then
 * rebuilds that list. PickAndReturnRandomTip draws a uniform position in the list and translates
 * the matching term. Initialize must run before either of the other public methods, because both
 * read the map it creates.
 */
using System.Collections.Generic;
using I2.Loc;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Purchases.PurchaseService;
using Assets.Scripts.System.Tools.Purchasing;

namespace Scripts.System.Tools.LoadingTips.Implementation
{
    public class LoadingTipsService
    {
        private readonly FeatureConfigManager m_featureConfigManager;
        private readonly global::System.Random m_random;

        /// <summary>
        /// Maps a tip number to its localization term. The numbers are not contiguous: 6 is absent,
        /// so picks go through the key list, never a plain 1..N range.
        /// </summary>
        private Dictionary<int, string> m_registeredTipsKeysList;
        /// <summary>
        /// Snapshot of the map's keys. It must be rebuilt after every change to the map, or a pick
        /// could return a key that was already removed and the lookup would throw.
        /// </summary>
        private IReadOnlyList<int> m_parsedListForRandom;
        
        private IPurchaseService _purchaseService;

        public LoadingTipsService(FeatureConfigManager featureConfigManager)
        {
            m_featureConfigManager = featureConfigManager;
            m_random =new ();
        }

        public void Initialize()
        {
            _purchaseService = Singleton<ApplicationContainer>.Instance.PurchaseService;
            
            m_registeredTipsKeysList = new Dictionary<int, string>
            {
                { 1, "Help/loadingscreen_tip_1" },
                { 2, "Help/loadingscreen_tip_2" },
                { 3, "Help/loadingscreen_tip_3" },
                {4,  "Help/loadingscreen_tip_4" },
                {5,  "Help/loadingscreen_tip_5" },
                {7,  "Help/loadingscreen_tip_7" },
                {8,  "Help/loadingscreen_tip_8" },
                {9,  "Help/loadingscreen_tip_9" },
            };
            
            PrepareListForRandom();
        }

        public void UpdateListAccordingToConfig()
        {
            // Removing a missing key is a no-op, so repeated calls are harmless.
            if(m_featureConfigManager.Config.IsBoosterSettingsExperimentActive)
                m_registeredTipsKeysList.Remove(8);
                
            PrepareListForRandom();
        }

        /// <summary>
        /// Next(count) returns a value from 0 to count-1, which is used as a position in the key
        /// list. For example, with eight keys a draw of 5 gives key 7. If the list is empty,
        /// Next(0) returns 0 and indexing the empty list throws.
        /// </summary>
        public string PickAndReturnRandomTip()
        {
            int parsedListForRandomCount = m_parsedListForRandom.Count;
            int selectedIndex = m_parsedListForRandom[index: m_random.Next(maxValue: parsedListForRandomCount)];
            return ReturnLocalizedTip(tipKey: selectedIndex);
        }

        private string ReturnLocalizedTip(int tipKey) =>
            LocalizationManager.GetTranslation(term: m_registeredTipsKeysList[key: tipKey]);

        private bool IsRemoveInterstitialIndex(int tipKey) => tipKey is 10;

        /// <summary>
        /// Fills placeholder {0} with the threshold price and {1} with the currency of
        /// CrystalPack_1, both taken from the purchase service.
        /// </summary>
        private string ApplyInterStringFormatting(string localizedString)
        {
            float threshold = _purchaseService.GetThresholdPrice();
            
            return string.Format(format: localizedString, arg0: threshold, 
                arg1: _purchaseService.GetCurrency(productID: ProductID.CrystalPack_1));
        }

        /// <summary>
        /// Copies the keys instead of keeping a live view, so the list stays fixed until it is
        /// rebuilt here.
        /// </summary>
        private void PrepareListForRandom() => m_parsedListForRandom = new List<int>(m_registeredTipsKeysList.Keys);
    }
}
