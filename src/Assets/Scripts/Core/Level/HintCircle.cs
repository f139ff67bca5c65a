/*
 * Places a hint marker at its parent LevelItem's shape centre and destroys it when items with its
 * key match or when all hint objects are cleared. Event subscriptions are added in Initialize and
 * removed in OnDestroy.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level
{
    public class HintCircle : MonoBehaviour
    {
        private int m_key;

        public void Initialize(int key = -1)
        {
            m_key = key;
            InitEvent();
            ShapeShift();
        }

        private void InitEvent()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemsMatchEvent += OnItemsMatch;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyAllHintObjectsEvent += DestroySelf;
        }

        private void UnInitEvent()
        {
            if (Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }
            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemsMatchEvent -= OnItemsMatch;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyAllHintObjectsEvent -= DestroySelf;
        }

        /// <summary>
        /// Without a LevelItem on the parent, the marker keeps its current position.
        /// </summary>
        private void ShapeShift()
        {
            var levelItem = transform.parent.GetComponent<LevelItem>();
            if (levelItem != null)
            {
                transform.localPosition = levelItem.GetShapeCenter();
            }
        }

        /// <summary>
        /// The default key of -1 matches only a match event carrying -1.
        /// </summary>
        private void OnItemsMatch(int key)
        {
            if (m_key == key)
            {
                DestroySelf();
            }
        }

        public void DestroySelf()
        {
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            UnInitEvent();
        }
    }
}
