namespace Assets.Scripts.DataBase.Models.Achievements.AchievementReward
{
    /// <summary>
    /// What an achievement reward grants; None grants nothing.
    /// </summary>
    public enum AchievementRewardType
    {
        None = 0,
        Crystal,
        Hint,
        TripleHint,
        FreezeTime,
        WildCard,
        DoubleScore,
        AddTime,
        Energy12,
        UnlimitedEnergy
    }
}
