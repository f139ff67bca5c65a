/*
 * Preview element contract: SetUp takes a LevelModel and UpdateElementView refreshes the element.
 * It does not extend IMediator.
 */
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow.Elements.OneShot.Mediator
{
    public interface IOneShotLevelPreviewMediator
    {
        void SetUp(LevelModel levelModel);
        void UpdateElementView();
    }
}
