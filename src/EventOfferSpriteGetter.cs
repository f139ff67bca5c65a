/*
 * Maps a personal offer reward type to its icon sprite by looking up a sprite name in one of three
 * UI atlases: crystal, energy or booster. The sprite names are expression-bodied properties, so
 * each lookup reads the current value from the global constants instead of a cached copy. Types
 * without a case get null instead of a sprite.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

public class EventOfferSpriteGetter
{
    /// <summary>
    /// Each of these properties reads ApplicationContainer.Instance.GlobalConst again on every
    /// access, so the container must be ready before GetRewardSprite is first called.
    /// </summary>
    private string m_crystalPileSprite => ApplicationContainer.Instance.GlobalConst.ICON_CRYSTAL_PILE_NAME;
    
    private string m_energy12Sprite => ApplicationContainer.Instance.GlobalConst.ICON_ENERGYPACK_1_NAME;
    private string m_energy36Sprite => ApplicationContainer.Instance.GlobalConst.ICON_ENERGYPACK_2_NAME;
    private string m_energy60Sprite => ApplicationContainer.Instance.GlobalConst.ICON_ENERGYPACK_3_NAME;
    private string m_energy100Sprite => ApplicationContainer.Instance.GlobalConst.ICON_ENERGYPACK_4_NAME;
    
    private string m_hintSprite => ApplicationContainer.Instance.GlobalConst.ICON_HINT_NAME;
    private string m_doubleScoreSprite => ApplicationContainer.Instance.GlobalConst.ICON_DOUBLE_SCORE_NAME;
    private string m_infiniteEnergySprite => ApplicationContainer.Instance.GlobalConst.ICON_ENERGY_IFINITE_BIG_NAME;
    private string m_maxComboSprite => ApplicationContainer.Instance.GlobalConst.ICON_MAXCOMBO_NAME;
    private string m_addTimeSprite => ApplicationContainer.Instance.GlobalConst.ICON_ADD_TIME_NAME;
    private string m_magnetSprite => ApplicationContainer.Instance.GlobalConst.ICON_MAGNET_NAME;
    private string m_timeFreezeSprite => ApplicationContainer.Instance.GlobalConst.ICON_TIMEFREEZE_NAME;
    private string m_lineHintSprite => ApplicationContainer.Instance.GlobalConst.ICON_LINEHINT_NAME;
    private string m_wildCardSprite => ApplicationContainer.Instance.GlobalConst.ICON_WILDCARD_NAME;
    
    /// <summary>
    /// Picks both the atlas and the sprite name from the type, then asks that atlas for the sprite.
    /// Energy packs and unlimited energy use the energy atlas, crystals use the crystal atlas, and
    /// all other handled types use the booster atlas.
    /// </summary>
    public Sprite GetRewardSprite(PersonalOfferElementType type)
    {
        switch (type)
        {
            case PersonalOfferElementType.Crystal:
                return ApplicationContainer.Instance.UIController.CrystalIconsSpriteAtlas.GetSprite(m_crystalPileSprite);
            case PersonalOfferElementType.Energy12:
                return ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas.GetSprite(m_energy12Sprite);
            case PersonalOfferElementType.Energy36:
                return ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas.GetSprite(m_energy36Sprite);
            case PersonalOfferElementType.Energy60:
                return ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas.GetSprite(m_energy60Sprite);
            case PersonalOfferElementType.Energy100:
                return ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas.GetSprite(m_energy100Sprite);
            case PersonalOfferElementType.Hint:
                return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_hintSprite);
            case PersonalOfferElementType.DoubleScore:
                return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_doubleScoreSprite);
            // Unlimited energy takes its icon from the energy atlas, not the booster atlas.
            case PersonalOfferElementType.EnergyUnlim:
                return ApplicationContainer.Instance.UIController.EnergyIconsSpriteAtlas.GetSprite(m_infiniteEnergySprite);
            case PersonalOfferElementType.MaxCombo:
                return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_maxComboSprite);
            case PersonalOfferElementType.AddTime:
                return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_addTimeSprite);
            case PersonalOfferElementType.Magnet:
                return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_magnetSprite);
            case PersonalOfferElementType.TimeFreeze:
                return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_timeFreezeSprite);
            // TrippleHint is shown with the line hint icon name, not the plain hint icon.
            case PersonalOfferElementType.TrippleHint:
                return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_lineHintSprite);
            case PersonalOfferElementType.WildCard:
                return ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(m_wildCardSprite);
            // Callers must handle a null sprite for any offer element type that has no case here.
            default:
                return null;
        }
    }
}
