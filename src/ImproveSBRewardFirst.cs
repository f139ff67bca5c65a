/*
 * Tracks and pays out the first-area improvement reward for a location. Progress counts only while
 * the current location matches, the chapter is at or past the configured one, and the improvement
 * stage is active. Any other state resets progress to zero. Claiming applies each reward model and
 * raises an inventory change event.
 */
using System;
using Assets.Scripts.System.Application;
using UI.Window.MainTasksWindow.TasksController;
using UnityEngine;

[CreateAssetMenu(fileName = "Improve_SB_First_Area_", menuName = "SB_Rewards_Data/Improve_SB_First_Area", order = 52)]
public class ImproveSBRewardFirst : SBRewardBase
{
    public override void UpdateProgress()
    {
        var currentProgress = Singleton<ApplicationContainer>.Instance.EventHolder.GetCurrentChapterProgress();

        if (currentProgress.CurrentLocationName == m_locationName & currentProgress.CurrentChapterNumber >= m_chapterNumber 
                                                                 & currentProgress.IsImprovementStage)
        {
            // Here the raw progress value is compared with a task count, not with the chapter's
            // needed progress. Reaching it stores the raw percent, so IsCompleted becomes true.
            if (currentProgress.CurrentProgress >= m_neededTasksCount)
            {
                m_currentProgress = m_neededProgress;
                
                return;
            }

            m_currentProgress = currentProgress.CurrentPercentValue;
            return;
        }
        
        m_currentProgress = 0;
    }
    
    public override void ClaimRewards(Action onFinish)
    {
        base.ClaimRewards(onFinish);
        
        foreach (var rewardModel in m_rewardModels)
        {
            rewardModel.ApplyReward("gift reward", $"Improve_SB_First_Area_{m_chapterNumber}");
        }
        
        Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();
    }
}
