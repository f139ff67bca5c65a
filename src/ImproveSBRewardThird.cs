/*
 * Reward asset that follows how far the player has got through a chapter's improvement stage and
 * hands out its reward models on claim.
 */
using System;
using Assets.Scripts.DataBase.Models.Achievements.AchievementReward;
using Assets.Scripts.System.Application;
using UnityEngine;

[CreateAssetMenu(fileName = "Improve_SB_Third_Area_", menuName = "SB_Rewards_Data/Improve_SB_Third_Area", order = 52)]
public class ImproveSBRewardThird : SBRewardBase
{
    public override void UpdateProgress()
    {
        UI.Window.MainTasksWindow.TasksController.ChapterTasksProgress progress = ApplicationContainer.Instance.EventHolder.GetCurrentChapterProgress();
        // Any mismatch in location, an earlier chapter or a stage other than improvement sets
        // progress to zero.
        if (progress.CurrentLocationName == m_locationName && progress.CurrentChapterNumber >= m_chapterNumber && progress.IsImprovementStage)
        {
            // For example, with 4 needed tasks and 4 done, progress becomes m_neededProgress; with
            // 3 done, it takes CurrentPercentValue instead.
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
            model.ApplyReward("gift reward", $"Improve_SB_Third_Area_{m_chapterNumber}");
        }
        // Raised after every reward model is applied, so inventory counters refresh once per
        // claim.
        ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
    }
}
