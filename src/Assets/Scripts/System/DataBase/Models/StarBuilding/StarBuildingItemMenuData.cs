/*
 * Settable holder for a star building menu entry: location, item and picture names, current and
 * maximal upgrade level, and upgrade price.
 */
namespace Assets.Scripts.System.DataBase.Models.StarBuilding
{
    public class StarBuildingItemMenuData
    {
        public string LocationName { get; set; }

        public string ItemName { get; set; }

        public string PictureName { get; set; }

        public int CurrentUpgradeLevel { get; set; }

        public int MaximalUpgradeLevel { get; set; }

        public int UpgradePrice { get; set; }
    }
}
