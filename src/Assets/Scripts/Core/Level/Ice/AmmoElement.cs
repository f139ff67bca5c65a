/*
 * Marks this level item as non-draggable ammo, reports permitted clicks to the shared event holder
 * as the active item, and removes itself when the holder raises its destroy-item event.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Ice
{
    class AmmoElement : LevelItem
    {
        /// <summary>
        /// Must run before use; it also subscribes DestroySelf, so any later destroy-item event
        /// removes this object.
        /// </summary>
        public void Initialize()
        {
            if (Singleton<ApplicationContainer>.Instance.AspectRatio < 1.5f)
            {
                m_dragNDropMargin = Vector4.zero;
            }
            else
            {
                m_dragNDropMargin = Vector4.zero;
            }
            m_currentType = ElementType.Ammo;
            m_isDruggable = false;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItemEvent += DestroySelf;
        }
        public override void OnMouseUp()
        {
            if (IsAvailableForClick)
            {
                base.OnMouseUp();
                Singleton<ApplicationContainer>.Instance.EventHolder.OnItemActive(this);
            }
        }
        /// <summary>
        /// The handler is removed before the object is destroyed, so the event holder keeps no
        /// delegate pointing at a destroyed component.
        /// </summary>
        public void DestroySelf()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItemEvent -= DestroySelf;
            Destroy(gameObject);
        }
    }
}
