/*
 * Two offer cloud kinds, star and crystal; star is the default.
 */
namespace UI.Window.LevelComplete.Data
{
    public enum LevelCompleteOfferCloudType
    {
        StarCloud,
        CrystalCloud,
    }
}
