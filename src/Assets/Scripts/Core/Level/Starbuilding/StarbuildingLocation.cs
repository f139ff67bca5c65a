/*
 * Component on a location prefab that exposes its serialized name, its item list, and the ID that
 * StarBuildingLocationManager matches when looking in its cache.
 */
using Assets.Scripts.UI.Window.BuyWindow;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Starbuilding
{
    public class StarbuildingLocation : MonoBehaviour
    {
        [SerializeField]
        string m_name;
        [SerializeField]
        int m_id;
        [SerializeField]
        List<StarBuildingItem> m_items;

        public string Name => m_name;

        public int ID => m_id;

        public List<StarBuildingItem> Items => m_items;
    }
}
