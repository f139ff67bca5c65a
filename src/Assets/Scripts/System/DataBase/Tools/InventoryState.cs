/*
 * Keeps the shared inventory as one stored string under a fixed key, empty by default.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.DataBase.Tools
{
	public class InventoryState : LocalDataState
	{
		private readonly string INVENTORY_KEY = "common_inventory";
		public DataAccessor<string> InventoryData;

		protected override void InitProperties()
		{
			InventoryData = InitSimple(INVENTORY_KEY, "");
		}
	}
}
