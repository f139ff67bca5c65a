/*
 * Base for board tiles. It adds a Priority that stays -1 until a subclass sets it, subscribes to
 * the shared destroy broadcast on Initialize, and shows or hides the hammer highlight on hover in
 * erase mode. Clicks do nothing here, and TileDestroyAction reports no destruction unless a
 * subclass overrides it.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level.MatchThree
{
    public class MatchThreeTile : MatchThreeElement
    {
        private int m_priority = -1;

        public int Priority
        {
            get => m_priority;
            set => m_priority = value;
        }

        public override void Initialize(Sprite sprite)
        {
            base.Initialize(sprite);
            InitEvents();
        }
        
        protected override void InitEvents()
        {
            base.InitEvents();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItemEvent += Destroy;
        }

        protected override void UnInitEvents()
        {
            // With the container gone, both base and destroy unsubscribing are skipped.
            if (Singleton<ApplicationContainer>.Instance == null) return;
            base.UnInitEvents();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItemEvent -= Destroy;
        }

        /// <summary>
        /// Destroy also runs when Unity destroys the object, so the subscriptions are removed
        /// either way.
        /// </summary>
        protected virtual void OnDestroy()
        {
            Destroy();
        }

        /// <summary>
        /// Also called by the destroy broadcast; it unsubscribes before destroying the game object.
        /// </summary>
        public virtual void Destroy()
        {
            UnInitEvents();
            DestroyObject(gameObject);
        }

        public override void OnClick()
        {
            
        }

        public virtual void OnMouseEnter()
        {
            // Needs a cell, since the highlight position is taken from it.
            if (IsReadyForErase && CurrentCell != null)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowHammerHighLight(
                    CurrentCell.transform.localPosition + new Vector3(0, 0, -8), false);
            }
        }
        
        public virtual void OnMouseExit()
        {
            if (IsReadyForErase)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowHammerHighLight(Vector3.zero,true);
            }
        }
        
        /// <summary>
        /// Destroy action
        /// </summary>
        /// <returns>true if this type block destroys(destroy only one from item on cell)</returns>
        public virtual bool TileDestroyAction(Sprite tileImage)
        {
            return false;
        }
    }   
}
