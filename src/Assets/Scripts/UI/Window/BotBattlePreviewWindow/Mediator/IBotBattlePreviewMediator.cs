/*
 * Mediator contract: display window content and handle the close click.
 */
namespace Assets.Scripts.UI.Window.BotBattlePreviewWindow.Mediator
{
    public interface IBotBattlePreviewMediator : IMediator
    {
        void DisplayWindowContent();
        void OnCloseButtonClick();
    }
}
