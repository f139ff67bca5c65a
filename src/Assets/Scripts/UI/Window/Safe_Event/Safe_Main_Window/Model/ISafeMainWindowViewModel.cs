/*
 * Exposes the safe main window: a progress bar holder, body and current crystal texts, min, needed
 * and max progress texts, safe price and currency texts, four buttons, a bonus badge with crystal
 * and percent texts, and a NoAdsBadge.
 */
using Assets.Scripts.UI.Window.Safe_Event.Safe_Main_Window.Data;

namespace Assets.Scripts.UI.Window.Safe_Event.Safe_Main_Window.Model
{
    using global::System.Collections.Generic;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public interface ISafeMainWindowViewModel : IViewModel
    {
        GameObject ProgressBarHolder { get; }
        TextMeshProUGUI MainBodyText { get; }
        TextMeshProUGUI CurrentCrystalsText { get; }
        TextMeshProUGUI MinCrystalProgressText { get; }
        TextMeshProUGUI NeededCrystalProgressText { get; }
        TextMeshProUGUI MaxCrystalProgressText { get; }
        TextMeshProUGUI SafePriceText { get; }
        TextMeshProUGUI SafeCurrencyText { get; }
        Button HelpButton { get; }
        Button BuyButton { get; }
        Button CloseButton { get; }
        Button FirstTimeOpenButton { get; }    
        /// <summary>
        /// The buy and close buttons also expose their Image, next to a BwButtonMaterial and gray
        /// and green text materials.
        /// </summary>
        Image BuyButtonImage { get; }
        Image CloseButtonImage { get; }
        /// <summary>
        /// ProgressBarsData holds a list of SafeProgressBarData entries beside the single
        /// ProgressBarHolder object.
        /// </summary>
        List<SafeProgressBarData> ProgressBarsData { get; }
        Material BwButtonMaterial { get; }
        Material GrayTextMaterial { get; }
        Material GreenTextMaterial { get; }

        GameObject CurrentCrystalsCounter { get; }
        GameObject BonusBadge { get; }
        TextMeshProUGUI BonusCrystalsText { get; }
        TextMeshProUGUI BonusPercentText { get; }
        GameObject NoAdsBadge { get; }
    }
}
