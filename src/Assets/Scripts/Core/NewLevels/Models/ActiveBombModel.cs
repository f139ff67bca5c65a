/*
 * Holds the level item reference for a bomb, and nothing else.
 */
using Assets.Scripts.Core.NewLevels.Items;
// ReSharper disable IdentifierTypo
namespace Assets.Scripts.Core.NewLevels.Models
{
	public class ActiveBombModel
	{
		public LevelItem LevelItem { get; set; }
	}
}
