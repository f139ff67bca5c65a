/*
 * Builds and runs the popup shown when items are claimed. It sets a translated label by claim
 * type, lays out reward icons with their texts in one row or, above six rewards, in an upper and a
 * lower row. It then fades the canvas in, and on tap-to-continue closes the window and may advance
 * the WOF tutorial. SetModel must be called first. SetUpWindow reads GetItemRuntimeData and fills
 * the reward lists and count that the layout methods share. DisplayWindow creates the fade
 * sequence that TTCButtonClick kills.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models;
using Assets.Scripts.System.DataBase.Models.Rewards;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.GetItemWindow.RuntimeData;
using Assets.Scripts.UI.Window.GetRewardWindow;
using Assets.Scripts.UI.Window.GetItemWindow.ViewModel;
using DG.Tweening;
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.UI.Window.GetItemWindow.Mediator
{
    public class GetItemMediator : IGetItemMediator
    {
        /// <summary>
        /// Up to this many rewards, all of them go into the lower row. Above it, the layout splits
        /// into two rows. It also anchors the particle-scale thresholds.
        /// </summary>
        private const int MAX_REWARD_SECOND_GROUP = 6;
        
        /// <summary>
        /// In the two-row layout, the first two rewards go to the upper row and the rest to the
        /// lower row.
        /// </summary>
        private const int MAX_REWARD_COUNT_PER_UPPER_GROUP = 2;
        
        /// <summary>
        /// Spacing presets for the two-row layout. IPAD values apply when the aspect ratio is at or
        /// below GlobalConst.IPAD_ASPECT_RATIO, the others when it is above.
        /// </summary>
        private const int IPAD_SPACING_6_REWARDS_LOWER_PRESET      = 0;
        private const int IPAD_SPACING_6_REWARDS_UPPER_PRESET      = 200;
        private const int REGULAR_SPACING_6_REWARDS_PRESET    = -600;
        private const int REGULAR_SPACING_6_REWARDS_UPPER_PRESET = -200;
        
        private readonly EventHolder           m_eventHolder;
        private readonly GlobalConst           m_globalConst;
        private readonly GetItemRuntimeData    m_runtimeData;
        private readonly DataBaseHolder        m_dataBaseHolder;
        /// <summary>
        /// Set by SetModel. Every public method dereferences it, so SetModel must run first with an
        /// object implementing IGetItemViewModel.
        /// </summary>
        private          IGetItemViewModel     m_viewModel;
        /// <summary>
        /// Created by DisplayWindow and killed by TTCButtonClick.
        /// </summary>
        private          Sequence              m_canvasAlphaSequence;
        private          Sequence              m_tapLableSequence;
        /// <summary>
        /// Reward count from the last SetUpWindow; it selects the layout, the spacing and the
        /// particle scale.
        /// </summary>
        private          int                   m_currentRewardsCount;
        /// <summary>
        /// Parallel to m_rewardText: index i of both lists describes the same reward.
        /// </summary>
        private List<Sprite> m_rewardIcons;
        private List<string> m_rewardText;
        private ShopWindowElementType m_selectedType;

        /// <summary>
        /// Shine particle scale presets, chosen by aspect ratio and reward count in
        /// InitializeShineParticleScale.
        /// </summary>
        private readonly Vector2 m_regularSmallParticleScale = new Vector2(0.75f, 0.75f);
        private readonly Vector2 m_regularBigParticleScale = new Vector2(0.75f, 0.75f);
        private readonly Vector2 m_ipadSmallParticleScale = new Vector2(0.55f, 0.55f);
        private readonly Vector2 m_ipadBigParticleScale = new Vector2(0.7f, 0.7f);

        /// <summary>
        /// Cleared on each SetUpWindow.
        /// </summary>
        List<GetItemLayoutItem> m_bundleItem = new List<GetItemLayoutItem>();
        
        /// <summary>
        /// Only stores collaborators; no view work happens until SetModel supplies the view model.
        /// </summary>
        public GetItemMediator(EventHolder eventHolder,
                               GlobalConst globalConst,
                               GetItemRuntimeData runtimeData,
                               DataBaseHolder dataBaseHolder)
        {
            m_eventHolder = eventHolder;
            m_globalConst = globalConst;
            m_runtimeData = runtimeData;
            m_dataBaseHolder = dataBaseHolder;
        }
        

        /// <summary>
        /// The as-cast yields null for a view model of another type, which then throws a
        /// NullReferenceException in the first method that uses it.
        /// </summary>
        public void SetModel(IViewModel viewModel) => m_viewModel = viewModel as IGetItemViewModel;

        /// <summary>
        /// Rebuilds the window contents from m_runtimeData. The pulse animation is skipped when no
        /// animator is assigned.
        /// </summary>
        public void SetUpWindow()
        {
            if (m_viewModel.TapToContinueAnimator != null)
            {
                m_viewModel.TapToContinueAnimator.PlayScalePulseAnimation();
            }
            m_viewModel.SingularText.gameObject.SetActive(false);
            m_bundleItem.Clear();
            // Reactivated before InitializeCurrentPack, so an opening with a null sprite does not
            // leave the image hidden on the next opening.
            m_viewModel.MainImage.gameObject.SetActive(true);
            InitializeLabel(m_runtimeData.RewardClaimType);
            // The lists and count must exist before InitializeCurrentRewards, which reads both.
            InitializeRewardsList(m_runtimeData.RewardModels);
            InitializeCurrentPack(m_runtimeData.MainPackSprite);
            InitializeCurrentRewards();
        }

        /// <summary>
        /// Alpha is forced to 0 so the fade always starts hidden. Audio is unmuted before the
        /// purchase sound so the sound is heard. A 0.75 second fade to full opacity then runs, and
        /// only after it ends does the tap-to-continue button become interactable.
        /// </summary>
        public void DisplayWindow()
        {
            m_viewModel.CanvasAlpha.alpha = 0f;
            float tweenDuration = 0.75f;
            Singleton<ApplicationContainer>.Instance.AudioController.Unmute();
            PlayPurchaseSound();
            m_canvasAlphaSequence = DOTween.Sequence();
            m_canvasAlphaSequence.Append(m_viewModel.CanvasAlpha.DOFade(1f, tweenDuration));
            m_canvasAlphaSequence.AppendCallback(() => m_viewModel.TtcButton.interactable = true);
            // True makes the sequence run on unscaled time, so the fade still completes when
            // Time.timeScale is 0.
            m_canvasAlphaSequence.SetUpdate(true);
        }

        /// <summary>
        /// Only stops the tap-to-continue animation when one is assigned; tweens and reward objects
        /// are left as they are.
        /// </summary>
        public void CloseWindow()
        {
            if (m_viewModel.TapToContinueAnimator != null)
            {
                m_viewModel.TapToContinueAnimator.EndCurrentRoutine();
            }
        }

        /// <summary>
        /// The fade is killed first, so its pending callback that enables the button does not fire
        /// after close. The close event is then raised with true, and afterwards the WOF tutorial
        /// may be advanced.
        /// </summary>
        public void TTCButtonClick()
        {
            DisposeDoTween();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true);

            // A stored value of exactly 1 for TUTORIAL_KEY_WOF skips the trigger. Any other value
            // sends NextStep with argument 0.
            if (m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_WOF) == 1) return;
            m_eventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConst.TUTORIAL_KEY_WOF, 0);
        }

        
        /// <summary>
        /// Copies each model's icon and localized text into the parallel lists, keeping input
        /// order. An empty list gives a count of 0, so no reward objects are created. A null list
        /// throws in the foreach.
        /// </summary>
        private void InitializeRewardsList(List<ItemRewardModel> rewardModels)
        {
            m_rewardIcons = new List<Sprite>();
            m_rewardText  = new List<string>();

            foreach (var rewardModel in rewardModels)
            {
                m_rewardIcons.Add(rewardModel.RewardImage);
                m_rewardText.Add(rewardModel.LocalizedRewardText);
            }

            m_currentRewardsCount = m_rewardIcons.Count;
        }

        /// <summary>
        /// A null sprite hides MainImage. Otherwise the sprite is applied and the scale is reset to
        /// one.
        /// </summary>
        private void InitializeCurrentPack(Sprite packMainSprite)
        {
            if (packMainSprite != null)
            {
                m_viewModel.MainImage.sprite = packMainSprite;
                m_viewModel.MainImage.transform.localScale = Vector3.one;
            }
            else
            {
                m_viewModel.MainImage.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Example: 5 rewards all go to the lower row; 9 rewards split into 2 upper and 7 lower.
        /// </summary>
        private void InitializeCurrentRewards()
        {
            if (m_currentRewardsCount <= MAX_REWARD_SECOND_GROUP)
            {
                InitializeSecondRewardGroup();
            }
            else
            {
                InitializeThirdRewardGroup();
            }
        }

        /// <summary>
        /// Creates one LayoutElement clone per reward under the lower layout group; the upper group
        /// gets nothing on this path.
        /// </summary>
        private void InitializeSecondRewardGroup()
        {
            var particleScale = InitializeShineParticleScale(m_currentRewardsCount);
            for (int i = 0; i < m_currentRewardsCount; i++)
            {
                GetRewardObject rewardObj = GameObject.Instantiate(m_viewModel.LayoutElement, m_viewModel.LowerLayoutGroup.transform);
                rewardObj.InitializeReward(m_rewardIcons[i], m_rewardText[i]);
                rewardObj.SetShineParticleScale(particleScale);
            }
        }

        /// <summary>
        /// On a regular screen (aspect ratio above IPAD_ASPECT_RATIO), fewer than 7 rewards pick
        /// the big preset. On an iPad screen, fewer than 6 do, so 6 rewards on iPad already use
        /// 0.55.
        /// </summary>
        private Vector2 InitializeShineParticleScale(int rewardsCount)
        {
            bool isRegularAspectRatio = Singleton<ApplicationContainer>.Instance.AspectRatio 
                                        > m_globalConst.IPAD_ASPECT_RATIO;

            if (isRegularAspectRatio)
            {
                return rewardsCount < (MAX_REWARD_SECOND_GROUP + 1) ? m_regularBigParticleScale : m_regularSmallParticleScale;
            }

            return rewardsCount < (MAX_REWARD_SECOND_GROUP) ? m_ipadBigParticleScale : m_ipadSmallParticleScale;
        }

        /// <summary>
        /// Reached only with more than six rewards, so indexes 0 and 1 always exist for the upper
        /// loop.
        /// </summary>
        private void InitializeThirdRewardGroup()
        {
            var particleScale = InitializeShineParticleScale(m_currentRewardsCount);
            
            InitializeLayoutSpacing();

            for (int i = 0; i < MAX_REWARD_COUNT_PER_UPPER_GROUP; i++)
            {
                GetRewardObject rewardObj = GameObject.Instantiate(m_viewModel.LayoutElement, m_viewModel.UpperLayoutGroup.transform);
                rewardObj.InitializeReward(m_rewardIcons[i], m_rewardText[i]);
                rewardObj.SetShineParticleScale(particleScale);
            }

            // Starts at index 2 so no reward is placed twice. For example, 8 rewards put indexes 2
            // to 7, six items, in the lower row.
            for (int i = MAX_REWARD_COUNT_PER_UPPER_GROUP; i < m_currentRewardsCount; i++)
            {
                GetRewardObject rewardObj = GameObject.Instantiate(m_viewModel.LayoutElement, m_viewModel.LowerLayoutGroup.transform);
                rewardObj.InitializeReward(m_rewardIcons[i], m_rewardText[i]);
                rewardObj.SetShineParticleScale(particleScale);
            }
        }

        /// <summary>
        /// The guard returns for six or fewer rewards. Coming from InitializeThirdRewardGroup the
        /// count is at least 7, so spacing is always set on that path. Regular screens get -200
        /// upper and -600 lower; iPad screens get 200 upper and 0 lower.
        /// </summary>
        private void InitializeLayoutSpacing()
        {
            if (m_currentRewardsCount < MAX_REWARD_SECOND_GROUP + 1)
            {
                return;
            }

            m_viewModel.UpperLayoutGroup.spacing = Singleton<ApplicationContainer>.Instance.AspectRatio >
                                                                     m_globalConst.IPAD_ASPECT_RATIO
                ? REGULAR_SPACING_6_REWARDS_UPPER_PRESET
                : IPAD_SPACING_6_REWARDS_UPPER_PRESET;

            m_viewModel.LowerLayoutGroup.spacing = Singleton<ApplicationContainer>.Instance.AspectRatio > m_globalConst.IPAD_ASPECT_RATIO
                ? REGULAR_SPACING_6_REWARDS_PRESET
                : IPAD_SPACING_6_REWARDS_LOWER_PRESET;
        }

        private void PlayPurchaseSound() => Singleton<ApplicationContainer>.Instance.AudioController.OnPurchaseSound();

        /// <summary>
        /// Claim types other than these three leave the label text unchanged.
        /// </summary>
        private void InitializeLabel(RewardClaimType rewardClaimType)
        {
            switch (rewardClaimType)
            {
                case RewardClaimType.Purchased:
                    SetEnjoyPurchaseText();
                    return;
                case RewardClaimType.IncreasedPurchase:
                    SetEnjoyIncreasedPurchaseText();
                    return;
                case RewardClaimType.Rewarded:
                    SetEnjoyRewardText();
                    return;
            }
        }

        /// <summary>
        /// The translation key is COMMON_LOCALIZATION_PATH followed directly by the key constant,
        /// with no separator added.
        /// </summary>
        private void SetEnjoyRewardText()
        {
            m_viewModel.EnjoyDisplayLableText.text =
                LocalizationManager.GetTranslation(string.Format($"{m_globalConst.COMMON_LOCALIZATION_PATH}{m_globalConst.ENJOY_REWARD_KEY}"));
        }

        private void SetEnjoyPurchaseText()
        {
            m_viewModel.EnjoyDisplayLableText.text =
                LocalizationManager.GetTranslation(string.Format($"{m_globalConst.COMMON_LOCALIZATION_PATH}{m_globalConst.ENJOY_PURCHASE_KEY}"));
        }

        private void SetEnjoyIncreasedPurchaseText()
        {
            m_viewModel.EnjoyDisplayLableText.text =
                LocalizationManager.GetTranslation(string.Format($"{m_globalConst.COMMON_LOCALIZATION_PATH}{m_globalConst.ENJOY_INCREASED_PURCHASE_KEY}"));
        }
        
        /// <summary>
        /// Killing without completing stops the fade where it is, so the appended callback that
        /// enables the button never runs.
        /// </summary>
        private void DisposeDoTween()
        {
            m_canvasAlphaSequence.Kill();
            DOTween.Kill(m_canvasAlphaSequence);
        }
    }

}
