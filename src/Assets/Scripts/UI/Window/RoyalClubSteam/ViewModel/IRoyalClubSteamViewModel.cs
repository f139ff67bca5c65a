/*
 * Exposes the royal club Steam window: separate header objects for first entry and resubscription,
 * matching the two RoyalSteamWindowEntryType values, small and big crystal reward texts, purchase,
 * body and resubscription body texts, and close and purchase buttons.
 */
namespace Assets.Scripts.UI.Window.RoyalClubSteam.ViewModel
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public interface IRoyalClubSteamViewModel : IViewModel
    {
        GameObject HeaderFirstEntryText { get; }
        GameObject HeaderReSubText { get; }
        TextMeshProUGUI SmallCrystalRewardText { get; }
        TextMeshProUGUI BigCrystalRewardText { get; }
        TextMeshProUGUI PurchaseText { get; }
        TextMeshProUGUI BodyText { get; }
        TextMeshProUGUI ResubBodyText { get; }

        Button CloseButton { get; }
        Button PurchaseButton { get; }
    }
}
