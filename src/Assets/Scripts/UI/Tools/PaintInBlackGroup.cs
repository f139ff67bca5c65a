/*
 * Switches a list of UI images between the UI controller's shared black-and-white material and
 * their default material.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.Application;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Tools
{
    public class PaintInBlackGroup : MonoBehaviour
    {
        [SerializeField] private List<Image> m_group;

        public void PaintInBlack()
        {
            foreach (var item in m_group)
            {
                // Null entries, such as images destroyed after collection, are skipped.
                if (item == null) continue;
                if (item.material != ApplicationContainer.Instance.UIController.BWMaterial)
                {
                    item.material = ApplicationContainer.Instance.UIController.BWMaterial;
                }
            }
        }

        public void PaintInDefault()
        {
            foreach (var item in m_group)
            {
                if (item == null) continue;
                // A null material makes the Image render with its default material again.
                item.material = null;
            }
        }

        [ContextMenu("Collect images")]
        private void CollectImages()
        {
            // Replaces the list with every active Image on this object and its children. Inactive
            // children are left out.
            m_group = transform.GetComponentsInChildren<Image>().ToList();
        }
    }
}
