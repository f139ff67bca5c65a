/*
 * Holds data for one level item. Group defaults to -1 and IsTrue defaults to true.
 */
namespace Assets.Scripts.Core.NewLevels.Models

{
    public class LevelItemDataModel
    {
        public int IDItem { get; set; }
        public int CardID { get; set; }
        public bool IsDrugeble { get; set; }
        public int Group { get; set; } = -1;
        public bool IsTrue { get; set; } = true;
        public int Type { get; set; }
    }
}
