/*
 * Serializable record naming one item texture and its two component textures, resolved by
 * GetAssociationSprites.
 */
using System;
// ReSharper disable IdentifierTypo
namespace Assets.Scripts.Core.NewLevels.Models
{
	[Serializable]
	public class AssociationItemDataModel
	{
		public string ItemTextureName;

		public string CommponentTextureName_1;

		public string CommponentTextureName_2;
	}
}
