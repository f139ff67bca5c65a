namespace Assets.Scripts.Core.NewLevels.LevelADS
{
    /// <summary>
    /// Values for EventHolder.OnShowAdsLevelComponent: LevelAdsView shows the offer for any
    /// positive value and hides it otherwise.
    /// </summary>
    public static class ShowAdsButtoneDirecType
    {
        public const int Off = 0;
        public const int Bottom = 1;
    }
}
