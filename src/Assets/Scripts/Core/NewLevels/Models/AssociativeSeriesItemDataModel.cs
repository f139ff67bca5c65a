/*
 * Serializable series record with ordered texture names and IndexTrueItem, which
 * GetAssociativeSeriesSprite passes through as the key.
 */
using System;
using System.Collections.Generic;
// ReSharper disable IdentifierTypo
namespace Assets.Scripts.Core.NewLevels.Models
{
    [Serializable]
    public class AssociativeSeriesItemDataModel
    {
        public int IndexTrueItem;
        public List<string> TexturesNames;
    }
}
