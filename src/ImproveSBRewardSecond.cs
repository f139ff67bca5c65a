/*
 * Reward asset that tracks progress through the improvement stage of a chapter and grants its
 * reward models when claimed.
 */
using System;
using Assets.Scripts.DataBase.Models.Achievements.AchievementReward;
using Assets.Scripts.System.Application;
using UnityEngine;

[CreateAssetMenu(fileName = "Improve_SB_Second_Area_", menuName = "SB_Rewards_Data/Improve_SB_Second_Area", order = 52)]
public class ImproveSBRewardSecond : SBRewardBase
{
    public override void UpdateProgress()
    {
        var progress = ApplicationContainer.Instance.EventHolder.GetCurrentChapterProgress();
        // Progress counts only while the player is in the configured location, at or past the
        // configured chapter, and in the improvement stage; otherwise it resets to zero.
        if (progress.CurrentLocationName == m_locationName && progress.CurrentChapterNumber >= m_chapterNumber && progress.IsImprovementStage)
        {
            // Once enough tasks are done, progress snaps to the full needed value; until then it
            // mirrors the chapter's percent value.
            if (progress.CurrentProgress >= m_neededTasksCount)
            {
                m_currentProgress = m_neededProgress;
            }
            else
            {
                m_currentProgress = progress.CurrentPercentValue;
            }
        }
        else
        {
            m_currentProgress = 0;
        }
    }

    public override void ClaimRewards(Action onFinish)
    {
        base.ClaimRewards(onFinish);
        foreach (AchievementRewardModel model in m_rewardModels)
        {
            // The source label includes the chapter number, so each chapter's claim is tagged
            // separately.
            model.ApplyReward("gift reward", $"Improve_SB_Second_Area_{m_chapterNumber}");
        }
        ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
    }
}
