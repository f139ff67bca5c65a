/*
 * Base MonoBehaviour for map event elements: ElementObject returns its own GameObject, and
 * Initialize, UpdateElement and Dispose are empty virtual hooks for subclasses to override.
 */
using Scripts.System.Tools.MapEventsPriority.Internal.Abstraction;
using UnityEngine;

namespace Scripts.System.Scripts.System.Tools.MapEventsPriority.Internal.Abstraction
{
    public abstract class AbstractMapEventElement : MonoBehaviour, IAbstractMapEventElement
    {
        public GameObject ElementObject => gameObject;

        public virtual void Initialize()
        {
        }

        public virtual void UpdateElement()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
