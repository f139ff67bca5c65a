/*
 * Names the kinds of booster landing entry, with None as the zero default.
 */
namespace Assets.Scripts.UI.Window.PurchaseBoostWindow {

	public enum BoosterLandingType {
		None = 0,
		Consumable = 1,
		NonConsumable = 2
	}
}
