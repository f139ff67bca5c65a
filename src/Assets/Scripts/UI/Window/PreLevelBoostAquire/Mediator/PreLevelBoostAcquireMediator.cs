/*
 * Drives the pre-level booster window. It reads the booster count from shared pre-level runtime
 * data, lights up or applies BwMaterial to two booster slots, sets the localized header, footer
 * and crystal price, and sets the button frames to match the level's difficulty. SetModel must run
 * first, because every other method dereferences the view model it stores. Initialize applies only
 * the difficulty decor, while UpdateWindow draws the count-dependent view. An ad reward adds a
 * booster and redraws the window; taking the reward marks the second offer as declined, starts the
 * level and closes the window.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.RunTimeData;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.RoyalClub;
using Cysharp.Threading.Tasks;
using I2.Loc;
using JetBrains.Annotations;
using TMPro;
using Material = UnityEngine.Material;

namespace Assets.Scripts.UI.Window.PreLevelBoostAquire.Mediator
{
    [UsedImplicitly]
    public class PreLevelBoostAcquireMediator : IPreLevelBoostAcquireMediator
    {
        private readonly GlobalConst m_globalConst;
        private readonly EventHolder m_eventHolder;
        private readonly PreLevelRunTimeData m_preLevelRuntimeData;
        private readonly RoyalClubController m_royalClubController;
        private readonly DataBaseHolder m_dataBaseHolder;

        /// <summary>
        /// This is null until SetModel runs, and the `as` cast also leaves it null for a model of
        /// another type, which then fails on first use.
        /// </summary>
        private IPreLevelBoostAcquireViewModel m_viewModel;

        public PreLevelBoostAcquireMediator(GlobalConst globalConst, EventHolder eventHolder,
            PreLevelRunTimeData runtimeData, RoyalClubController royalClubController, DataBaseHolder dataBaseHolder)
        {
            m_globalConst = globalConst;
            m_eventHolder = eventHolder;
            m_preLevelRuntimeData = runtimeData;
            m_royalClubController = royalClubController;
            m_dataBaseHolder = dataBaseHolder;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IPreLevelBoostAcquireViewModel;
        }

        public void Initialize()
        {
            UpdateSpritesDifficultyColor();
        }

        public void UpdateWindow()
        {
            UpdateWindowView();
        }

        public void OnWatchAdButtonClick()
        {
            TriggerAdAsync().Forget();
        }

        /// <summary>
        /// Both buttons become non-interactable before the ad is requested. Only UpdateWindowView
        /// turns them back on; it is passed twice as a callback and is also called at the end of
        /// ApplySecondReward.
        /// </summary>
        private async UniTask TriggerAdAsync()
        {
            SwitchButtonsInteractStatus(false);
            
            var crystalPrice = Singleton<ApplicationContainer>.Instance.GlobalConst
                .CRYSTAL_PLACEMENT_PRICES[CrystalPlacementType.PrelevelBoostLineHint];
            Singleton<ApplicationContainer>.Instance.MotivationADSHolder.ShowRewardedAD(
                crystalPrice, AdPlacementType.LevelPreviewBoosterLineHint,
                ApplySecondReward, UpdateWindowView, () => { }, UpdateWindowView, "");
        }

        /// <summary>
        /// The declined flag is set before the level start callback runs, so any code in that
        /// callback that reads the flag sees true. A null callback is skipped, and the window
        /// closes last.
        /// </summary>
        public void OnGetRewardButtonClick()
        {
            m_preLevelRuntimeData.HasDeclinedSecondOffer = true;
            m_preLevelRuntimeData.OnLevelStartAction?.Invoke();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow,true, true);
        }

        /// <summary>
        /// Clears the declined flag and adds one booster. Starting from a count of 1, this gives 2,
        /// so the redraw switches to the two-boost view and hides the ad button.
        /// </summary>
        private void ApplySecondReward()
        {
            Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.Advertisement("pre level", "add booster 2", "finished");
            
            m_preLevelRuntimeData.HasDeclinedSecondOffer = false;
            m_preLevelRuntimeData.TotalPreLevelBoostersTypeCount++;
            UpdateWindowView();
        }

        private void UpdateWindowView()
        {
            SwitchButtonsInteractStatus(true);
            UpdateWindowText();
            // A count of 1 lights the first slot, a count of 2 lights both, and any other value,
            // such as 0, applies BwMaterial to both.
            if (m_preLevelRuntimeData.TotalPreLevelBoostersTypeCount == 1)
            {
                SetOneBoostView();
            }
            else if (m_preLevelRuntimeData.TotalPreLevelBoostersTypeCount == 2)
            {
                SetTwoBoostView();
            }
            else
            {
                ActivateFirstBoost(false);
                ActivateSecondBoost(false);
            }
        }

        /// <summary>
        /// Call order matters here, because both Activate methods set WatchAdButton visibility and
        /// the second call wins. In this case, ActivateSecondBoost(false) leaves the ad button
        /// shown.
        /// </summary>
        private void SetOneBoostView()
        {
            ActivateFirstBoost(true);
            ActivateSecondBoost(false);
        }

        private void SetTwoBoostView()
        {
            // ActivateSecondBoost(true) runs last and is the only path that hides the ad button.
            ActivateFirstBoost(true);
            ActivateSecondBoost(true);
        }

        /// <summary>
        /// Setting the material to null makes the Image fall back to its default material, while
        /// BwMaterial replaces it. The reward and ad buttons are shown in both branches.
        /// </summary>
        private void ActivateFirstBoost(bool isActive)
        {
            if (isActive)
            {
                m_viewModel.FirstBoosterImage.material = null;
                m_viewModel.FirstTicketImage.material = null;
                m_viewModel.FirstTickObject.SetActive(true);
                m_viewModel.GetRewardButton.gameObject.SetActive(true);
                m_viewModel.WatchAdButton.gameObject.SetActive(true);
            }
            else
            {
                m_viewModel.FirstBoosterImage.material = m_viewModel.BwMaterial;
                m_viewModel.FirstTicketImage.material = m_viewModel.BwMaterial;
                m_viewModel.FirstTickObject.SetActive(false);
                m_viewModel.GetRewardButton.gameObject.SetActive(true);
                m_viewModel.WatchAdButton.gameObject.SetActive(true);
            }
        }

        private void ActivateSecondBoost(bool isActive)
        {
            if (isActive)
            {
                m_viewModel.SecondBoosterImage.material = null;
                m_viewModel.SecondTicketImage.material = null;
                m_viewModel.SecondTickObject.SetActive(true);
                m_viewModel.GetRewardButton.gameObject.SetActive(true);
                m_viewModel.WatchAdButton.gameObject.SetActive(false);
            }
            else
            {
                m_viewModel.SecondBoosterImage.material = m_viewModel.BwMaterial;
                m_viewModel.SecondTicketImage.material = m_viewModel.BwMaterial;
                m_viewModel.SecondTickObject.SetActive(false);
                m_viewModel.GetRewardButton.gameObject.SetActive(true);
                m_viewModel.WatchAdButton.gameObject.SetActive(true);
            }
        }

        private void UpdateWindowText()
        {
            var generalHeaderPath = m_globalConst.COMMON_LOCALIZATION_PATH;

            // Only a count of exactly 1 uses the single-booster keys, so both 0 and 2 fall through
            // to the double-booster keys. Each key is appended to COMMON_LOCALIZATION_PATH to form
            // the full translation term.
            if (m_preLevelRuntimeData.TotalPreLevelBoostersTypeCount == 1)
            {
                m_viewModel.BoostersHeaderText.text =
                    LocalizationManager.GetTranslation(generalHeaderPath + m_viewModel.SingleBoosterHeaderKey);
                m_viewModel.BoostersFooterText.text =
                    LocalizationManager.GetTranslation(generalHeaderPath + m_viewModel.SingleBoosterFooterKey);
            }
            else
            {
                m_viewModel.BoostersHeaderText.text =
                    LocalizationManager.GetTranslation(generalHeaderPath + m_viewModel
                        .BothBoostersCollectedHeaderKey);
                m_viewModel.BoostersFooterText.text =
                    LocalizationManager.GetTranslation(generalHeaderPath + m_viewModel
                        .DoubleBoosterFooterKey);
            }

            // This is the same PrelevelBoostLineHint price lookup used when the ad is requested,
            // so the label matches the price sent with the ad.
            var crystalPrice = Singleton<ApplicationContainer>.Instance.GlobalConst
                .CRYSTAL_PLACEMENT_PRICES[CrystalPlacementType.PrelevelBoostLineHint];
            m_viewModel.CrystalPriceButtonText.text = $"{crystalPrice}";
        }

        private void SwitchButtonsInteractStatus(bool value)
        {
            m_viewModel.WatchAdButton.interactable = value;
            m_viewModel.GetRewardButton.interactable = value;
        }

        /// <summary>
        /// The difficulty comes from the level model for LevelNumber, so LevelNumber must be set in
        /// the runtime data before Initialize runs.
        /// </summary>
        private void UpdateSpritesDifficultyColor()
        {
            var currentLevelDifficulty =
                m_dataBaseHolder.LevelDataController.GetLevelModel(m_preLevelRuntimeData.LevelNumber)
                    .CurrentLevelDifficulty;

            UpdateWindowDecorView(currentLevelDifficulty);
        }

        private void UpdateWindowDecorView(LevelDifficulty currentDifficulty)
        {
            var decorModel = m_viewModel.DecorContainer.GetCurrentLevelDecor(currentDifficulty);

            // If there is no decor for this difficulty, both frames keep their current sprites.
            // Otherwise, both button frames get the same sprite.
            if (decorModel == null)
            {
                return;
            }

            m_viewModel.OkButtonFrameImage.sprite = decorModel.ButtonFrameSprite;
            m_viewModel.ADBoostButtonFrameImage.sprite = decorModel.ButtonFrameSprite;
        }
    }
}
