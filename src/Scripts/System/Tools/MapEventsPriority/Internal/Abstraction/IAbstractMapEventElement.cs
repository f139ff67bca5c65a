/*
 * Map event element contract: its GameObject plus initialize, update and dispose steps.
 */
using UnityEngine;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Abstraction
{
    public interface IAbstractMapEventElement
    {
        GameObject ElementObject { get; }
        void Initialize();
        void UpdateElement();
        void Dispose();
    }
}
