/*
 * View model exposing one LevelAdsView component as ThisComponent.
 */
namespace UI.Panel.InGamePanel.Components.LevelAdsComponent.Models
{
    public interface ILevelAdsViewModel
    {
        LevelAdsView ThisComponent { get; }
    }
}
