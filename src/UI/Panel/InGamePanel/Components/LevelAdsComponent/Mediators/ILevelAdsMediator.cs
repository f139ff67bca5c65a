/*
 * Mediator contract that receives its view model through SetModel.
 */
using UI.Panel.InGamePanel.Components.LevelAdsComponent.Models;

namespace UI.Panel.InGamePanel.Components.LevelAdsComponent.Mediators
{
    public interface ILevelAdsMediator
    {
        void SetModel(ILevelAdsViewModel viewModel);
    }
}
