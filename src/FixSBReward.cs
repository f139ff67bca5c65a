/*
 * Tracks and pays out a chapter reward for the fix stage. UpdateProgress reads the current chapter
 * progress from the event holder and updates the stored progress only while the matching chapter
 * is outside its improvement stage. ClaimRewards runs the base claim, applies each reward model
 * and then raises energy and inventory change events.
 */
using System;
using Assets.Scripts.System.Application;
using UI.Window.MainTasksWindow.TasksController;
using UnityEngine;

[CreateAssetMenu(fileName = "Fix_SB_Reward_Chapter_", menuName = "SB_Rewards_Data/Fix_SB_Reward", order = 52)]
public class FixSBReward : SBRewardBase
{
    public override void UpdateProgress()
    {
        var currentProgress = Singleton<ApplicationContainer>.Instance.EventHolder.GetCurrentChapterProgress();

        // The non-short-circuit & evaluates both sides. When the condition fails, the previous
        // progress value is kept rather than reset.
        if (!currentProgress.IsImprovementStage & currentProgress.CurrentChapterNumber == m_chapterNumber)
        {
            if (currentProgress.CurrentProgress >= currentProgress.NeededProgress)
            {
                // m_neededProgress is the raw percent, for example 100, while IsCompleted compares
                // against it divided by 100, so any positive value here marks the reward complete.
                m_currentProgress = m_neededProgress;
                
                return;
            }

            m_currentProgress = currentProgress.CurrentPercentValue;
        }
    }
    
    public override void ClaimRewards(Action onFinish)
    {
        base.ClaimRewards(onFinish);
        
        foreach (var rewardModel in m_rewardModels)
        {
            rewardModel.ApplyReward("gift reward", $"Fix_SB_Reward_Chapter_{m_chapterNumber}");
        }
        
        Singleton<ApplicationContainer>.Instance.EventHolder.OnEnergyValueChanged();
        Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();
    }
}
