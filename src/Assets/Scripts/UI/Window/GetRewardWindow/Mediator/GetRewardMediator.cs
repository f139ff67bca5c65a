/*
 * Builds and runs a reward popup. It sets a translated label by claim type and lays out reward
 * icons with their texts, either in one holder or, above six rewards, as four in an upper holder
 * plus the rest in a lower horizontal row. It fades the canvas in. On tap-to-continue it advances
 * a matching tutorial, invokes the runtime close callback and closes the window. SetModel must
 * come first. InitializeWindow fills the lists and count the layout methods share, and
 * DisplayWindowContent creates the fade that TTCButtonClick kills.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Rewards;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.GetRewardWindow.RuntimeData;
using Assets.Scripts.UI.Window.GetRewardWindow.ViewModel;
using DG.Tweening;
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.UI.Window.GetRewardWindow.Mediator
{
    public class GetRewardMediator : IGetRewardMediator
    {
        private const int MAX_REWARD_FIRST_GROUP  = 2;
        /// <summary>
        /// Up to this count, every reward goes into SecondGroupRewardsHolder. It also anchors the
        /// spacing and particle-scale thresholds.
        /// </summary>
        private const int MAX_REWARD_SECOND_GROUP = 6;

        /// <summary>
        /// In the layout for more than six rewards, the first four fill the upper holder.
        /// </summary>
        private const int MAX_REWARD_COUNT_PER_GROUP = 4;

        /// <summary>
        /// ThirdHorizontalLayout spacing used for exactly seven rewards. The iPad preset applies
        /// when the aspect ratio is at or below IPAD_ASPECT_RATIO.
        /// </summary>
        private const int IPAD_SPACING_6_REWARDS_PRESET    = -400;
        private const int REGULAR_SPACING_6_REWARDS_PRESET = -600;
   
        private readonly EventHolder           m_eventHolder;
        private readonly GlobalConst           m_globalConst;
        private readonly GetRewardRuntimeData  m_runtimeData;
        /// <summary>
        /// Set by SetModel. It is null before then, or when the given object is not an
        /// IGetRewardViewModel.
        /// </summary>
        private          IGetRewardViewModel   m_viewModel;

        /// <summary>
        /// Parallel to m_rewardText: index i of both lists describes the same reward.
        /// </summary>
        private List<Sprite> m_rewardIcons;
        private List<string> m_rewardText;

        /// <summary>
        /// Reward count from the last InitializeWindow; it picks the layout, the spacing and the
        /// particle scale.
        /// </summary>
        private int   m_currentRewardsCount;
        /// <summary>
        /// Created by DisplayWindowContent and killed by TTCButtonClick.
        /// </summary>
        private Sequence m_canvasAlphaSequence;
        private Sequence m_tapLableSequence;

        /// <summary>
        /// Shine particle scale presets, chosen in InitializeShineParticleScale.
        /// </summary>
        private readonly Vector2 m_regularSmallParticleScale = new Vector2(0.75f, 0.75f);
        private readonly Vector2 m_regularBigParticleScale = new Vector2(0.75f, 0.75f);
        private readonly Vector2 m_ipadSmallParticleScale = new Vector2(0.55f, 0.55f);
        private readonly Vector2 m_ipadBigParticleScale = new Vector2(0.7f, 0.7f);

        /// <summary>
        /// Stores collaborators only; the view model arrives later through SetModel.
        /// </summary>
        public GetRewardMediator(EventHolder eventHolder,
                              GlobalConst globalConst,
                              GetRewardRuntimeData runtimeData)
        {
            m_eventHolder = eventHolder;
            m_globalConst = globalConst;
            m_runtimeData = runtimeData;
        }

        public void SetModel(IViewModel viewModel) => m_viewModel = viewModel as IGetRewardViewModel;

        /// <summary>
        /// The rewards list must be built before InitializeCurrentRewards reads the count; the
        /// label step does not depend on either. The pulse animation is skipped when no animator is
        /// assigned.
        /// </summary>
        public void InitializeWindow()
        {
            InitializeLabel(m_runtimeData.RewardClaimType);
            InitializeRewardsList(m_runtimeData.RewardModels);
            InitializeCurrentRewards();
            if (m_viewModel.TapToContinueAnimator != null)
            {
                m_viewModel.TapToContinueAnimator.PlayScalePulseAnimation();
            }
        }

        /// <summary>
        /// Raises IngamePanelElementsMove(true) and unmutes audio so the purchase sound is heard.
        /// It then fades the canvas from 0 to 1 over 0.75 seconds and enables TapToCloseButton only
        /// when the fade ends.
        /// </summary>
        public void DisplayWindowContent()
        {
            m_eventHolder.IngamePanelElementsMove(true);
            Singleton<ApplicationContainer>.Instance.AudioController.Unmute();
            OnPlayPurchaseSound();

            m_viewModel.CanvasAlpha.alpha = 0f;
            float tweenDuration = 0.75f;
            m_canvasAlphaSequence = DOTween.Sequence();
            m_canvasAlphaSequence.Append(m_viewModel.CanvasAlpha.DOFade(1f, tweenDuration));
            m_canvasAlphaSequence.AppendCallback(() => m_viewModel.TapToCloseButton.interactable = true);
            // True runs the sequence on unscaled time, so the fade completes even when
            // Time.timeScale is 0.
            m_canvasAlphaSequence.SetUpdate(true);
        }

        /// <summary>
        /// Only stops the tap-to-continue animation when one is assigned.
        /// </summary>
        public void CloseWindow()
        {
            if (m_viewModel.TapToContinueAnimator != null)
            {
                m_viewModel.TapToContinueAnimator.EndCurrentRoutine();
            }
        }

        /// <summary>
        /// Kills the fade, advances a tutorial if one matches, then invokes the caller's close
        /// callback. The callback runs before the close event is raised.
        /// </summary>
        public void TTCButtonClick()
        {
            DisposeDoTween();
            CheckForTutorial();
            ActivateOnFinish();

            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true);
        }

        /// <summary>
        /// Copies each model's icon and localized text into the parallel lists in input order. An
        /// empty list yields a count of 0 and no reward objects.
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
        /// Example: 6 rewards stay in one holder; 7 switch to the split layout.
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
        /// Each clone is parented to SecondGroupRewardsHolder in input order.
        /// </summary>
        private void InitializeSecondRewardGroup()
        {
            var particleScale = InitializeShineParticleScale(m_currentRewardsCount);
            
            for (int i = 0; i < m_currentRewardsCount; i++)
            {
                GetRewardObject rewardObj = GameObject.Instantiate(m_viewModel.LayoutElement,
                                                 m_viewModel.SecondGroupRewardsHolder);
                rewardObj.InitializeReward(m_rewardIcons[i], m_rewardText[i]);
                rewardObj.SetShineParticleScale(particleScale);
            }
        }

        /// <summary>
        /// On regular screens, up to 6 rewards get the big preset and 7 or more the small one. On
        /// iPad screens the limit is 8 inclusive, so 8 rewards use 0.7 and 9 use 0.55.
        /// </summary>
        private Vector2 InitializeShineParticleScale(int rewardsCount)
        {
            bool isRegularAspectRatio = Singleton<ApplicationContainer>.Instance.AspectRatio 
                > m_globalConst.IPAD_ASPECT_RATIO;

            if (isRegularAspectRatio)
            {
                if (rewardsCount < (MAX_REWARD_SECOND_GROUP + 1))
                {
                    return m_regularBigParticleScale;
                }
                else
                {
                    return m_regularSmallParticleScale;
                }
            }
            else
            {
                if (rewardsCount <= (MAX_REWARD_SECOND_GROUP + 2))
                {
                    return m_ipadBigParticleScale;
                }
                else
                {
                    return m_ipadSmallParticleScale;
                }
            }
        }

        /// <summary>
        /// Reached only above six rewards, so indexes 0 to 3 exist for the upper loop. Example: 7
        /// rewards put 4 in ThirdGroupUpperHolder and 3 in ThirdHorizontalLayout.
        /// </summary>
        private void InitializeThirdRewardGroup()
        {
            var particleScale = InitializeShineParticleScale(m_currentRewardsCount);
            
            InitializeLayoutSpacing();

            for (int i = 0; i < MAX_REWARD_COUNT_PER_GROUP; i++)
            {
                GetRewardObject rewardObj = GameObject.Instantiate(m_viewModel.LayoutElement,
                                                 m_viewModel.ThirdGroupUpperHolder);
                rewardObj.InitializeReward(m_rewardIcons[i], m_rewardText[i]);
                rewardObj.SetShineParticleScale(particleScale);
            }

            // Starts at index 4 so the upper rewards are not repeated.
            for (int i = MAX_REWARD_COUNT_PER_GROUP; i < m_currentRewardsCount; i++)
            {
                GetRewardObject rewardObj = GameObject.Instantiate(m_viewModel.LayoutElement,
                                                 m_viewModel.ThirdHorizontalLayout.transform);
                rewardObj.InitializeReward(m_rewardIcons[i], m_rewardText[i]);
                rewardObj.SetShineParticleScale(particleScale);
            }
        }

        /// <summary>
        /// Spacing changes only with exactly seven rewards, that is three in the lower row: -600 on
        /// regular screens, -400 on iPad. Any other count keeps the layout's current spacing.
        /// </summary>
        private void InitializeLayoutSpacing()
        {
            if (!(m_currentRewardsCount == (MAX_REWARD_SECOND_GROUP + 1)))
            {
                return;
            }

            m_viewModel.ThirdHorizontalLayout.spacing =
                Singleton<ApplicationContainer>.Instance.AspectRatio >
                m_globalConst.IPAD_ASPECT_RATIO
                ? REGULAR_SPACING_6_REWARDS_PRESET
                : IPAD_SPACING_6_REWARDS_PRESET;
        }

        /// <summary>
        /// The null-conditional call skips an unset callback.
        /// </summary>
        private void ActivateOnFinish()
        {
            m_runtimeData.OnWindowCloseAction?.Invoke();
        }

        /// <summary>
        /// Compares the tutorial controller's current tutorial name, testing achievements before
        /// WOF. At most one NextStep trigger is sent, and none when neither name matches.
        /// </summary>
        private void CheckForTutorial()
        {
            if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName == m_globalConst.TUTORIAL_KEY_ACHIEVEMENTS)
            {
                m_eventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConst.TUTORIAL_KEY_ACHIEVEMENTS);
            }
            else if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName == m_globalConst.TUTORIAL_KEY_WOF)
            {
                m_eventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConst.TUTORIAL_KEY_WOF);
            }
        }

        private void OnPlayPurchaseSound() => Singleton<ApplicationContainer>.Instance.AudioController.OnPurchaseSound();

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
        /// with no separator.
        /// </summary>
        private void SetEnjoyRewardText()
        {
            m_viewModel.WindowLabel.text =
                LocalizationManager.GetTranslation(string.Format($"{m_globalConst.COMMON_LOCALIZATION_PATH}{m_globalConst.ENJOY_REWARD_KEY}"));
        }

        private void SetEnjoyPurchaseText()
        {
            m_viewModel.WindowLabel.text =
                LocalizationManager.GetTranslation(string.Format($"{m_globalConst.COMMON_LOCALIZATION_PATH}{m_globalConst.ENJOY_PURCHASE_KEY}"));
        }

        private void SetEnjoyIncreasedPurchaseText()
        {
            m_viewModel.WindowLabel.text =
                LocalizationManager.GetTranslation(string.Format($"{m_globalConst.COMMON_LOCALIZATION_PATH}{m_globalConst.ENJOY_INCREASED_PURCHASE_KEY}"));
        }

        /// <summary>
        /// Killing before completion leaves the appended callback that enables the button unrun.
        /// </summary>
        private void DisposeDoTween()
        {
            m_canvasAlphaSequence.Kill();
        }
    }
}
