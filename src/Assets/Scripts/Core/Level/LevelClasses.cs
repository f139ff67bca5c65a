namespace Assets.Scripts.Core.Level
{
    /// <summary>
    /// Values of LevelModel.LevelClass (the level's "class" attribute). BotLogicService reads the
    /// same classes as the literals 3 (hard) and 2 (very hard).
    /// </summary>
    public enum LevelClasses
    {
        VeryHard = 2,
        Hard = 3
    }
}
