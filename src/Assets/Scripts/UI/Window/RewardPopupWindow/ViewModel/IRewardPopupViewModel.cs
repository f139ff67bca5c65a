/*
 * Lists the reward popup's title and reward texts, energy and crystal objects, a buy button with
 * its price text, and a close button.
 */
namespace Assets.Scripts.UI.Window.RewardPopupWindow.ViewModel
{
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;

    public interface IRewardPopupViewModel : IViewModel
    {
        TextMeshProUGUI TitleText { get; }
        TextMeshProUGUI RewardText { get; }
        GameObject EnergyObject { get; }
        GameObject CrystalObject { get; }
        Button BuyButton { get; }
        TextMeshProUGUI BuyButtonPriceText { get; }
        Button CloseButton { get; }
        /// <summary>
        /// The view also carries an energy counter with an infinity sign, bar rect and button, a
        /// crystal counter with its own button and a free-crystals button, an ad label with timer
        /// text, and a BwMaterial.
        /// </summary>
        TextMeshProUGUI EnergyCount { get; }
        Image InfinityEnergySign { get; }
        RectTransform EnergyBarRect { get; }
        Button EnergyButton { get; }
        TextMeshProUGUI CrystalCount { get; }
        Button CrystalsButton { get; }
        Button GetFreeCrystalsButton { get; }
        GameObject CrystalsAdLabel { get; }
        TextMeshProUGUI CrystalsAdTimerText { get; }
        Material BwMaterial { get; }
    }
}
