/*
 * Runs the wheel-of-fortune window: each DisplayWindow creates a fresh wheel controller and picks
 * one of two window controllers, the no-free-spin one when the wheel's A/B test is active and the
 * free-spin one otherwise. The chosen controller is initialized, shown and has its buttons
 * refreshed, and it calls back into ShowSpinningAnimation with the winning sector. The spin state
 * is saved in game state (1 while spinning, 0 once the reward is due, -1 after rewards are
 * displayed), so reopening the window replays an interrupted spin or shows a reward that was never
 * given. Sector indices 0 to 7 map to reward types in ShowGetReward.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.ShopWindow;
using Assets.Scripts.UI.Window.WheelOfFortune.Controllers;
using Assets.Scripts.UI.Window.WheelOfFortune.RuntimeData;
using Assets.Scripts.UI.Window.WheelOfFortune.ViewModel;
using Assets.Scripts.System.Tools.RoyalClub;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.UI.Window.WheelOfFortune.Mediator
{
    public class WheelOfFortuneMediator : IWheelOfFortuneMediator
    {
        private readonly EventHolder m_eventHolder;
        private readonly Assets.Scripts.System.DataBase.DataBaseHolder m_dataBaseHolder;
        private readonly GlobalConst m_globalConst;
        private readonly WheelOfFortuneRuntimeData m_runtimeData;
        private readonly RoyalClubController m_royalClubController;

        /// <summary>
        /// Set through SetModel, which must run before DisplayWindow; all other methods read it.
        /// </summary>
        private IWheelOfFortuneViewModel m_viewModel;
        /// <summary>
        /// Created in SwitchCurrentView; null until DisplayWindow has run.
        /// </summary>
        private IWheelOfFortuneController m_currentWindowController;
        private System.WheelOfFortune.WheelOfFortuneController m_wofController;

        public WheelOfFortuneMediator(
            EventHolder eventHolder,
            Assets.Scripts.System.DataBase.DataBaseHolder dataBaseHolder,
            GlobalConst globalConst,
            WheelOfFortuneRuntimeData runtimeData,
            RoyalClubController royalClubController)
        {
            m_eventHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
            m_runtimeData = runtimeData;
            m_royalClubController = royalClubController;
        }

        /// <summary>
        /// The as cast leaves the view model null if the passed model is not a wheel view model.
        /// </summary>
        public void SetModel(IViewModel viewModel) => this.m_viewModel = viewModel as IWheelOfFortuneViewModel;

        public void DisplayWindow()
        {
            // Both panels start hidden; the chosen controller's Show activates the one it uses.
            m_viewModel.WithFreeSpinButtonsPanel.SetActive(false);
            m_viewModel.WithoutFreeSpinButtonsPanel.SetActive(false);

            m_viewModel.RoyalElementFree.Construct();
            m_viewModel.RoyalElementNotFree.Construct();

            m_wofController = new System.WheelOfFortune.WheelOfFortuneController();

            SwitchCurrentView();

            m_currentWindowController.Initialize(m_wofController);
            m_currentWindowController.Show();
            m_currentWindowController.UpdateButtonState();

            // A state of 1 means the window closed mid-spin, so the animation restarts toward the
            // saved sector; 0 means the spin ended but the reward was not yet displayed. Any other
            // value, including the -1 default, does nothing.
            if (m_dataBaseHolder.GameState.GetStateFloatValue(m_globalConst.WOF_ANIM_STATE, -1) == 1)
            {
                ShowSpinningAnimation((int)m_dataBaseHolder.GameState.GetStateFloatValue(m_globalConst.WOF_ANIM_SECTOR, -1));
            }
            else if (m_dataBaseHolder.GameState.GetStateFloatValue(m_globalConst.WOF_ANIM_STATE, -1) == 0)
            {
                ShowGetReward((int)m_dataBaseHolder.GameState.GetStateFloatValue(m_globalConst.WOF_ANIM_SECTOR, -1));
            }

            m_dataBaseHolder.GameState.SetState(m_globalConst.WOF_FIRST_TIME_SHOWN, 1);

            SetAdIcon();
        }

        /// <summary>
        /// Does nothing when DisplayWindow has not yet created a controller.
        /// </summary>
        public void CloseWindowAction() => m_currentWindowController?.Close();

        private void SwitchCurrentView()
        {
            if (m_wofController.IsABTestingActive)
            {
                m_currentWindowController = new WheelOfFortuneNoFreeSpinController(
                    m_viewModel,
                    this,
                    m_runtimeData,
                    m_globalConst);
            }
            else
            {
                m_currentWindowController = new WheelOfFortuneFreeSpinController(
                   m_viewModel,
                   this,
                   m_runtimeData);
            }
        }

        /// <summary>
        /// Order: the shop opens first if requested, then the controller drops its subscriptions,
        /// then the caller's close action runs, and the window closes last.
        /// </summary>
        public void OnCloseButtonClick()
        {
            if (m_runtimeData.OpenShopOnClose)
            {
                m_eventHolder.ShowShopWindow(ShopWindow.ShopWindow.ShopWindowTab.CrystalTab, false);
            }

            m_currentWindowController.Close();

            m_runtimeData.OnCloseAction?.Invoke();

            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        /// <summary>
        /// The target angle is 360 × (4 + (8 + sector) / 8) plus a random offset, so each sector
        /// adds 45 degrees. For sector 3 and offset 0: (8 + 3) / 8 = 1.375, 4 + 1.375 = 5.375, ×
        /// 360 = 1935 degrees. The integer Random.Range gives an offset from -16 to 15.
        /// </summary>
        public void ShowSpinningAnimation(int sectorIndex, string source = "-")
        {
            DisableAllButtons();

            float index = 0;
            float target = 0;

            m_viewModel.IsSpinAnimationInProgress = true;

            index = UnityEngine.Random.Range(-16, 16);
            target = 360 * (4 + (8 + sectorIndex) / 8f) + index;

            // Sector and state are saved before the tween starts so DisplayWindow can resume this
            // spin if the window is closed during the animation.
            m_dataBaseHolder.GameState.SetState(m_globalConst.WOF_ANIM_SECTOR, (float)sectorIndex);
            m_dataBaseHolder.GameState.SetState(m_globalConst.WOF_ANIM_STATE, 1f);

            var sequence = DG.Tweening.DOTween.Sequence();

            sequence.SetRecyclable(true);
            sequence.Append(m_viewModel.WheelTransform.DORotate(
                    new Vector3(
                        0,
                    0,
                    target),
                     6,
                     DG.Tweening.RotateMode.FastBeyond360
                 )).
                 AppendCallback(delegate
                 {
                     // When the tween ends, the state moves to 0 before the reward is shown, so a
                     // reopen at that point shows the reward instead of spinning again.
                     m_viewModel.IsSpinAnimationInProgress = false;

                     m_dataBaseHolder.GameState.SetState(m_globalConst.WOF_ANIM_STATE, 0f);

                     ShowGetReward(sectorIndex, source);

                     m_currentWindowController.UpdateButtonState();

                     sequence.Kill();
                 });
        }

        /// <summary>
        /// Each sector from 0 to 7 registers one reward and displays it, with ResetWOFState as the
        /// callback that sets both saved values back to -1. Any other index registers nothing and
        /// leaves the saved state unchanged.
        /// </summary>
        public void ShowGetReward(int index, string source = "-")
        {
            switch (index)
            {
                case 0:
                    ApplicationContainer.Instance.RewardClaimHandler.RegisterNewShopReward(ShopWindowElementType.WOFJackpot, false);
                    ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Rewarded, ResetWOFState);
                    break;
                case 1:
                    ApplicationContainer.Instance.RewardClaimHandler.RegisterNewShopReward(ShopWindowElementType.OneMagnet, false);
                    ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Rewarded, ResetWOFState);
                    break;
                case 2:
                    ApplicationContainer.Instance.RewardClaimHandler.RegisterNewShopReward(ShopWindowElementType.OneTrippleWild, false);
                    ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Rewarded, ResetWOFState);
                    break;
                case 3:
                    ApplicationContainer.Instance.RewardClaimHandler.RegisterNewShopReward(ShopWindowElementType.Small_EnergyPack_1, false);
                    ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Rewarded, ResetWOFState);
                    break;
                case 4:
                    ApplicationContainer.Instance.RewardClaimHandler.RegisterNewShopReward(ShopWindowElementType.OneFreezeTime, false);
                    ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Rewarded, ResetWOFState);
                    break;
                case 5:
                    ApplicationContainer.Instance.RewardClaimHandler.RegisterNewShopReward(ShopWindowElementType.OneHint, false);
                    ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Rewarded, ResetWOFState);
                    break;
                case 6:
                    ApplicationContainer.Instance.RewardClaimHandler.RegisterNewShopReward(ShopWindowElementType.OneLineHint, false);
                    ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Rewarded, ResetWOFState);
                    break;
                case 7:
                    ApplicationContainer.Instance.RewardClaimHandler.RegisterNewShopReward(ShopWindowElementType.OneAddTime, false);
                    ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Rewarded, ResetWOFState);
                    break;
            }

            // While the tutorial is unfinished and the A/B test is off, the window closes by
            // itself after the reward.
            if (m_viewModel.IsWheelOfFortuneTutorFinished)
                return;

            if (m_wofController.IsABTestingActive)
                return;

            OnCloseButtonClick();
        }

        public void OnCrystalButtonClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);

            m_eventHolder.ShowShopWindow(ShopWindow.ShopWindow.ShopWindowTab.CrystalTab, false,() =>
            {
                m_eventHolder.ShowWheelOfFortuneWindow(false);
            });
        }

        private void ResetWOFState()
        {
            m_dataBaseHolder.GameState.SetState(m_globalConst.WOF_ANIM_STATE, -1f);
            m_dataBaseHolder.GameState.SetState(m_globalConst.WOF_ANIM_SECTOR, -1f);
        }

        /// <summary>
        /// Covers both the One and Two button sets, so it works whichever controller is active; the
        /// crystal button is left as it is.
        /// </summary>
        private void DisableAllButtons()
        {
            m_viewModel.ADSpinButtonOne.interactable = false;
            m_viewModel.CoinSpinButtonOne.interactable = false;
            m_viewModel.FreeSpinButtonOne.interactable = false;

            m_viewModel.ADSpinButtonTwo.interactable = false;
            m_viewModel.CoinSpinButtonTwo.interactable = false;
            m_viewModel.FreeSpinButtonTwo.interactable = false;

            m_viewModel.CloseButton.gameObject.SetActive(false);
        }

        private void SetAdIcon()
        {
            // The ad icons are hidden when the royal club reports a purchased offer, a
            // subscription or crowns.
            var hasAd = m_royalClubController.IsOfferPurchasedOrSubscribedOrHasCrowns();

            m_viewModel.AdIconFree.SetActive(!hasAd);
            m_viewModel.AdIconNoFree.SetActive(!hasAd);
        }
    }
}
