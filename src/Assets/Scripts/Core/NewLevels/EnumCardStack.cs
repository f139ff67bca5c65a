namespace Assets.Scripts.Core.NewLevels
{
    /// <summary>
    /// Whose pile a card stack is: the player's, the neutral one between, or the bot's.
    /// </summary>
    public enum EnumCardStack
    {
        Player,
        Neutral,
        Bot
    }
}
