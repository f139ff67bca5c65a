namespace System.DataBase.Models.Achievements
{
    /// <summary>
    /// Default achievements show their rewards in the normal holder, Crown achievements in the
    /// crown holder.
    /// </summary>
    public enum AchievementType
    {
        Default = 0,
        Crown
    }
}
