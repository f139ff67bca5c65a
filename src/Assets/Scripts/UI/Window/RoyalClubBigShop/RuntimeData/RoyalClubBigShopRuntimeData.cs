/*
 * Holds the optional callback that the shop runs when it closes.
 */
using System;

namespace Assets.Scripts.UI.Window.RoyalClubBigShop.RuntimeData
{
	public sealed class RoyalClubBigShopRuntimeData : IRoyalClubBigShopRuntimeData
	{
		public Action OnCloseAction { get; set; }
	}
}
