/*
 * Lose-level controller contract: mode view from a modification type string, current and max pairs
 * count, header text chosen by isBot, the event bubble and difficulty colours.
 */
namespace Assets.Scripts.UI.Window.MessageWindow.Controller
{
    public interface ILoseLevelController
    {
        void InitializeCurrentModeView(string levelModificationType);
        void InitializePairsCount(int currentPairsCount, int maxPairsCount);
        void SetHeaderText(bool isBot);
        void ResolveEventBubble();
        void UpdateSpritesDifficultyColor();
    }
}
