/*
 * Backed by a byte: FirstPurchase is 0 and ReSubscription is 1.
 */
namespace Assets.Scripts.UI.Window.RoyalClubSteam.Data
{
	public enum RoyalSteamWindowEntryType : byte
	{
		FirstPurchase,
		ReSubscription
	}
}
