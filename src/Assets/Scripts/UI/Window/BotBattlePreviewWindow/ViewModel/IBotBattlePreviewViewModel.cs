/*
 * View-model contract for the bot battle preview: a text label, bot and player images with their
 * names, a tap label object, a VS content holder, and a close button.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.BotBattlePreviewWindow.ViewModel
{
    public interface IBotBattlePreviewViewModel : IViewModel
    {
        TextMeshProUGUI TextLabel { get; }
        Image BotImage { get; }
        TextMeshProUGUI BotName { get; }
        Image PlayerImage { get; }
        TextMeshProUGUI PlayerName { get; }
        GameObject TapLabelObject { get; }
        GameObject VSBotContentHolder { get; }
        Button CloseButton { get; }
    }
}
