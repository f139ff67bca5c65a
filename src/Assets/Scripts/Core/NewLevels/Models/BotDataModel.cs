/*
 * Bot state: its target items, current pointer and boost flag; the target list is created empty,
 * so it is non-null on creation.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.NewLevels.Items;
// ReSharper disable IdentifierTypo
namespace Assets.Scripts.Core.NewLevels.Models
{
    public class BotDataModel
    {
        public List<LevelItem> TargetBotItem { get; set; } = new List<LevelItem>();
        public LevelBotPointer CurrentBotPointer { get; set; }
        public bool IsBoostActive { get; set; }
    }
}
