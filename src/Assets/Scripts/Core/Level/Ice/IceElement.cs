/*
 * Ice block that locks one item: Initialize moves the block onto the item, parents the item under
 * it and turns off the item's drag, click and bomb handling. The block itself reacts to clicks by
 * reporting itself active, and forwards mouse enter and exit. When OnDestroyItemEvent fires,
 * DestroySelf gives the item back to the block's parent with those flags restored and removes the
 * block.
 */
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Ice
{
    class IceElement : LevelItem
    {
        HO_Element m_containedItem;

        /// <summary>
        /// Создать Айс элемент.
        /// </summary>
        public void Initialize(HO_Element content)
        {
            m_containedItem = content;

            // The block copies the item's local position before reparenting; IceBuilder creates
            // both under m_itemsParent, so the block lands on the item.
            transform.localPosition = content.transform.localPosition;
            m_containedItem.transform.parent = transform;
            m_containedItem.transform.localPosition = Vector3.forward * .05f;
            m_containedItem.IsDruggable = false;
            m_containedItem.IsAvailableForClick = false; 
            m_containedItem.IsAvailableForBomb = false;

            if (ApplicationContainer.Instance.AspectRatio < 1.5f)
            {
                m_dragNDropMargin = Vector4.zero;
            }
            else
            {
                m_dragNDropMargin = Vector4.zero;
            }

            m_currentType = ElementType.Ice;
            m_isDruggable = true;

            // Every living block subscribes, so one raise of OnDestroyItemEvent frees all ice at
            // once.
            ApplicationContainer.Instance.EventHolder.OnDestroyItemEvent += DestroySelf;
        }

        public override void OnMouseUp()
        {
            if (IsAvailableForClick)
            {
                base.OnMouseUp();
                ApplicationContainer.Instance.EventHolder.OnItemActive(this);
            }
        }

        private void OnMouseEnter()
        {
            ApplicationContainer.Instance.EventHolder.OnIceElementMouceEnter();
        }

        private void OnMouseExit()
        {
            ApplicationContainer.Instance.EventHolder.OnIceElementMouceExit();
        }
        #region Айс функционал

        /// <summary>
        /// Уничтожить элемент мороженки
        /// </summary>
        public void DestroySelf()
        {
            if (m_containedItem != null)
            {
                // Setting parent keeps world position, so the item stays where it was shown inside
                // the block.
                m_containedItem.transform.parent = transform.parent;
                m_containedItem.IsDruggable = true;
                m_containedItem.IsAvailableForClick = true;
                m_containedItem.IsAvailableForBomb = true;
            }

            // Unsubscribing before Destroy stops the event from calling into a destroyed block.
            ApplicationContainer.Instance.EventHolder.OnDestroyItemEvent -= DestroySelf;
            Destroy(gameObject);
        }

        #endregion

    }
}
