/*
 * Base component for reward animations. Every member is an empty virtual, so a subclass overrides
 * only the Initialize overload and animation steps it needs, and calling any member it does not
 * override does nothing. The three Initialize overloads differ only in whether a gift type is
 * passed, and which kind.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.DataBase.Models.Achievements.AchievementReward;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace UI.Window.AnimatedRewardController
{
    public class AnimatedReward : MonoBehaviour, IAnimatedReward
    {
        public virtual void Initialize(Vector3 spawnPosition,
            List<AchievementRewardModel> rewardModels,
            Action onFinish) { }

        public virtual void Initialize(RewardGiftType rewardType,
            Vector3 spawnPosition,
            List<AchievementRewardModel> rewardModels,
            Action onFinish) { }

        public virtual void Initialize(CupsEventGiftType rewardType,
            Vector3 spawnPosition,
            List<AchievementRewardModel> rewardModels, Action onFinish)
        {
        }

        public virtual void StartRewardAnimationSequence() { }

        public virtual void StartGiftAnimationSequence() { }
        public virtual void OnTapToContinueButtonClicked() { }
        public virtual void StartFadeAnimation() { }
    }
}
