using System;
using System.Collections.Generic;
using Assets.Scripts.DataBase.Models.Achievements.AchievementReward;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace UI.Window.AnimatedRewardController
{
    /// <summary>
    /// Animated reward popup that shows rewards and finishes through a callback.
    /// </summary>
    public interface IAnimatedReward
    {
        /// <summary>
        /// Starts reward animation
        /// </summary>
        void Initialize(Vector3 spawnPosition, List<AchievementRewardModel> rewardModels, Action onFinish);

        /// <summary>
        /// Initializes animation on different gift types
        /// </summary>
        /// <param name="rewardType">Type of the gift reward</param>
        /// <param name="spawnPosition">Position to spawn animated gift</param>
        /// <param name="rewardModels">List of rewards that would appear on script action</param>
        /// <param name="onFinish">Set an action that will be fired on end animation callback</param>
        void Initialize(RewardGiftType rewardType, Vector3 spawnPosition, List<AchievementRewardModel> rewardModels, Action onFinish);

        /// <summary>
        /// Starts new line parts animation and start particle systems
        /// </summary>
        void StartRewardAnimationSequence();

        /// <summary>
        /// Starts new line parts animation, start particle systems and fires reward item animation script action
        /// </summary>
        void StartGiftAnimationSequence();

        /// <summary>
        /// Called when user taps to continue
        /// </summary>
        void OnTapToContinueButtonClicked();

        /// <summary>
        /// Starts fade in and out animation for tap to continue button
        /// </summary>
        void StartFadeAnimation();
    }
}
