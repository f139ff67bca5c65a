/*
 * Mediator that keeps a level-ads model passed to its constructor and a view model assigned later
 * through SetModel. It registers no events.
 */
using Assets.Scripts.Core.NewLevels.LevelADS.Models;
using UI.Panel.InGamePanel.Components.LevelAdsComponent.Models;

namespace UI.Panel.InGamePanel.Components.LevelAdsComponent.Mediators {

    public class LevelAdsMediator : ILevelAdsMediator {
        private ILevelAdsModel  m_levelAdsModel = null;
        private ILevelAdsViewModel m_viewModel = null;

        public LevelAdsMediator(ILevelAdsModel levelAdsModel) {
            this.m_levelAdsModel = levelAdsModel;

            this.InitEvents();
        }

        public void SetModel(ILevelAdsViewModel viewModel)=>this.m_viewModel = viewModel;

        private void InitEvents() {
        }
    }
}
