/*
 * Base for chapter reward assets. Initialize loads the claimed flag from game state and resets
 * progress unless it is already complete. Subclasses compute progress in UpdateProgress, and
 * IsCompleted compares it with the needed percentage. ClaimRewards marks the reward claimed, saves
 * it, and raises progress and control events before subclasses apply the rewards.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.DataBase.Models.Achievements.AchievementReward;
using Assets.Scripts.System.Application;
using UI.Window.MainTasksWindow.TasksController;
using UnityEngine;

[Serializable]
public abstract class SBRewardBase : ScriptableObject
{
    public const int OFFSET_TO_RECEIVE_LAST_REWARD = 1;

    [SerializeField]
    protected SBRewardType m_rewardType;
    
    [SerializeField]
    protected RewardGiftType m_improveType;

    [SerializeField]
    protected int m_chapterNumber;
    
    [SerializeField]
    protected string m_locationName;

    [SerializeField]
    protected float m_neededProgress;

    [SerializeField]
    protected List<AchievementRewardModel> m_rewardModels = new();

    [SerializeField] protected int m_neededTasksCount;
    
    public string LocationName => m_locationName;
    public int ChapterNumber => m_chapterNumber;
    /// <summary>
    /// Stored as a percent and exposed as a fraction, so 75 becomes 0.75.
    /// </summary>
    public float NeededProgress => m_neededProgress / 100f;
    
    public SBRewardType CurrentType => m_rewardType;
    
    public RewardGiftType CurrentImproveType => m_improveType;

    protected float m_currentProgress;

    protected int m_isRewardClaimed;
    
    protected string m_currentSaveKey => 
        Singleton<ApplicationContainer>.Instance.GlobalConst.CHAPTER_GIFT_REWARDED;
    
    /// <summary>
    /// Part of the save key. Types other than Fix and Improve add the asset name so that their keys
    /// differ.
    /// </summary>
    protected string m_currentRewardType => 
        m_rewardType == SBRewardType.Fix ? "Fix" :
        m_rewardType == SBRewardType.Improve ? "Improve" : $"Unnamed gift{this.name}";

    public List<AchievementRewardModel> RewardModels => m_rewardModels;
    
    public virtual void Initialize()
    {
        LoadData();
        
        ClearCurrentProgress();
    }

    public abstract void UpdateProgress();
    
    /// <summary>
    /// Subclasses may store the raw percent as progress, which compares above the fraction.
    /// </summary>
    public bool IsCompleted() => m_currentProgress >= NeededProgress;

    public bool IsRewardClaimed() => m_isRewardClaimed > 0;

    public void MarkClaimed()
    {
        m_isRewardClaimed = 1;
        // Saved at once, so the claim survives a restart.
        SaveData();
    }
    
    public virtual void ClaimRewards(Action onFinish)
    {
        MarkClaimed();
        Singleton<ApplicationContainer>.Instance.EventHolder.OnAchievementsProgressUpdated();
        
        Singleton<ApplicationContainer>.Instance.EventHolder.OnSetActiveStarBuildingControls(true);
        Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(true);
    }
    
    public virtual void LoadData()
    {
        // The key is built from the type, needed percent, location, chapter and a global suffix.
        // Changing any of these in the asset means an earlier claimed flag is no longer found.
        var keyStr = $"{m_currentRewardType}{m_neededProgress}{m_locationName}{m_chapterNumber}{m_currentSaveKey}";

        if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(keyStr))
        {
            // Any value above zero counts as claimed.
            m_isRewardClaimed = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(keyStr, 0);
        }
        else
        {
            m_isRewardClaimed = 0;
        } 
    }

    public virtual void SaveData()
    {
        var keyStr = $"{m_currentRewardType}{m_neededProgress}{m_locationName}{m_chapterNumber}{m_currentSaveKey}";

        Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(keyStr, m_isRewardClaimed);
    }

    private void ClearCurrentProgress()
    {
        // Progress that already meets the threshold is kept, so a completed reward stays complete
        // across Initialize calls.
        if (IsCompleted()) return;

        m_currentProgress = 0;
    }
}
