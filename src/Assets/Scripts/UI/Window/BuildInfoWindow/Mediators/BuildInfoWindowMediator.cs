/*
 * Fills a diagnostic text panel from a build info record and handles its close button. SetModel
 * receives the view model, ExecutShow writes the whole report into its text field in one go, and
 * OnCloseButtonClick closes the owning window and then runs an optional callback from the data
 * model. SetModel must be called before the other two, and the data model's BuildInfo must be set
 * before ExecutShow.
 */
namespace Assets.Scripts.UI.Window.BuildInfoWindow.Mediators
{
    using Assets.Scripts.System.Application;
    using Assets.Scripts.System.Tools;
    using Assets.Scripts.UI.Window.BuildInfoWindow.Models;
    using global::System;
    using Zenject;

    public class BuildInfoWindowMediator : IBuildInfoWindowMediator, IMediator
    {
        // Fields
        private BuildInfoWindowDataModel m_buildInfoWindowDataModel;
        private IBuildInfoWindowViewModel m_buildInfoWindowViewModel;

        // Methods
        public BuildInfoWindowMediator(BuildInfoWindowDataModel buildInfoWindowDataModel)
        {
            // Only the data model object is kept here; its BuildInfo and OnWindowClosed are read
            // later, at show and close time, so they can still change after construction.
            this.m_buildInfoWindowDataModel = buildInfoWindowDataModel;
        }

        public void ExecutShow()
        {
            this.InitText();
        }

        private void InitText()
        {
            // Builds the report as one object array joined by string.Concat, which calls ToString
            // on each element and treats null elements as empty. Most flags pass through
            // StringUtils.BoolToYesNo, but the two paying-user flags go through string.Format and
            // so appear as True or False. The offer timing values are printed as they are,
            // followed by a minutes suffix.
            object[] objArray1 = new object[] { 
                "PlayFab:\n\nDevice Id: ", this.m_buildInfoWindowDataModel.BuildInfo.DeviceId, "\nPlayFab Id: ", this.m_buildInfoWindowDataModel.BuildInfo.PlayFabId, "\nBuild version: ", this.m_buildInfoWindowDataModel.BuildInfo.BuildVersion, "\nBuild hash: ", this.m_buildInfoWindowDataModel.BuildInfo.BuildHash, "\n\nScenario version: ", this.m_buildInfoWindowDataModel.BuildInfo.ScenarioVersion, "\nIs only local scenario: ", StringUtils.BoolToYesNo(this.m_buildInfoWindowDataModel.BuildInfo.IsOnlyLocalScenario), 
                "\nConfig name: ", this.m_buildInfoWindowDataModel.BuildInfo.Config, "\n\nDebug build: ", StringUtils.BoolToYesNo(this.m_buildInfoWindowDataModel.BuildInfo.IsDebugBuild), "\nDebug purchases: ", StringUtils.BoolToYesNo(this.m_buildInfoWindowDataModel.BuildInfo.IsDebugPurchases), "\n\n\nPaying status:\n\n", string.Format("Is Paying User: {0}\n", this.m_buildInfoWindowDataModel.BuildInfo.IsPayingUser), string.Format("Is Paying User (on session start): {0}\n", this.m_buildInfoWindowDataModel.BuildInfo.IsPayingUserOnSessionStart), "\nOffer settings:\n\n", string.Format("Beginner offer time: {0} min\n", this.m_buildInfoWindowDataModel.BuildInfo.BeginnerOfferTime), string.Format("Delay after Beginner Offer (minnow): {0} min\n", this.m_buildInfoWindowDataModel.BuildInfo.PreDelayMinnow), string.Format("Delay after Beginner Offer (other): {0} min\n", this.m_buildInfoWindowDataModel.BuildInfo.PreDelayOther), 
                string.Format("Minnow offer time: {0} min\n", this.m_buildInfoWindowDataModel.BuildInfo.MinnowOfferTime), string.Format("Minnow offer cooldown: {0} min\n", this.m_buildInfoWindowDataModel.BuildInfo.MinnowOfferCooldown), string.Format("Dolphin offer time: {0} min\n", this.m_buildInfoWindowDataModel.BuildInfo.DolphinOfferTime), string.Format("Dolphin offer cooldown: {0} min\n", this.m_buildInfoWindowDataModel.BuildInfo.DolphinOfferCooldown), string.Format("Whale offer time: {0} min\n", this.m_buildInfoWindowDataModel.BuildInfo.WhaleOfferTime), string.Format("Whale offer cooldown: {0} min\n", this.m_buildInfoWindowDataModel.BuildInfo.WhaleOfferCooldown), 
                string.Format("Discount for first offer (dolphin/whale): {0}%\n", this.m_buildInfoWindowDataModel.BuildInfo.PersonalOfferStartDiscount), "\nRemote config (A/B test) settings:\n\nCurrent experiment name: ", this.m_buildInfoWindowDataModel.BuildInfo.RemoteConfigExperimentName, "\nCurrent experiment group: ", this.m_buildInfoWindowDataModel.BuildInfo.RemoteConfigExperimentGroup, "\nEvent bags active: ", StringUtils.BoolToYesNo(this.m_buildInfoWindowDataModel.BuildInfo.IsEventBagsActive), "\nEvent flowers active: ", StringUtils.BoolToYesNo(this.m_buildInfoWindowDataModel.BuildInfo.IsEventFlowersActive), "\n"
             };
            // Throws NullReferenceException if SetModel was never called, or if it was given a
            // view model that is not an IBuildInfoWindowViewModel.
            this.m_buildInfoWindowViewModel.Text.text = string.Concat(objArray1);
        }

        public void OnCloseButtonClick()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(ApplicationContainer.Instance.GlobalConst.BUTTON_CLICK);
            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(this.m_buildInfoWindowViewModel.ThisWindow, true, true);
            // The callback is copied to a local before the null check, so it is read from the data
            // model only once.
            Action onWindowClosed = this.m_buildInfoWindowDataModel.OnWindowClosed;
            if (onWindowClosed != null)
            {
                onWindowClosed();
            }
        }

        public void SetModel(IViewModel viewModel)
        {
            // The as cast yields null for any other view model type instead of throwing, so the
            // failure shows up at the first later use.
            this.m_buildInfoWindowViewModel = viewModel as IBuildInfoWindowViewModel;
        }
    }
}
