/*
 * Keeps a count for each item ID and moves it to and from a JSON string stored in the game state's
 * inventory record. Load replaces the in-memory map with the stored one, AddItem and RemoveItem
 * change it in memory only, and Save writes the whole map back as JSON.
 */
using Assets.Scripts.System.DataBase.Tools;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Assets.Scripts.Core.Inventory
{
    public class Inventory
    {
        /// <summary>
        /// Item ID to count; an entry is dropped once RemoveItem takes it to zero or below, after
        /// which HasItem is false and GetItemsCount returns 0 for it.
        /// </summary>
        private Dictionary<int, int> m_items = new Dictionary<int, int>();

        public void Load()
        {
            InventoryState temporaryStateHolder = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.DataBaseHolder.GameState.Inventory;
            // The current map is kept when there is no state record or no stored value, when the
            // string is empty, or when the JSON parses to null; otherwise the stored map replaces
            // it, discarding counts added before Load.
            if (temporaryStateHolder == null || !temporaryStateHolder.InventoryData.HasValue) return;

            string temporaryDataContainer = temporaryStateHolder.InventoryData.Get();
            if (temporaryDataContainer == string.Empty) return;

            var deserialized = JsonConvert.DeserializeObject<Dictionary<int, int>>(temporaryDataContainer);
            if (deserialized != null) m_items = deserialized;
        }

        public void Save()
        {
            if (Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance == null) return;

            InventoryState temporaryStateHolder = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.DataBaseHolder.GameState.Inventory;
            if (temporaryStateHolder == null) return;

            // Newtonsoft writes the int keys as JSON property names, e.g. {"5":3}, and Load parses
            // them back into int keys.
            string temporarySerializedSnapshot = JsonConvert.SerializeObject(m_items);
            temporaryStateHolder.InventoryData.Set(temporarySerializedSnapshot);
        }

        public bool HasItem(int id)
        {
            return m_items.ContainsKey(id);
        }

        public int GetItemsCount(int id)
        {
            if (!HasItem(id)) return 0;
            return m_items[id];
        }

        public void AddItem(int id, int count = 1)
        {
            if (!HasItem(id)) { m_items.Add(id, count); return; }
            m_items[id] += count;
        }

        public void RemoveItem(int id, int count = 1)
        {
            if (!HasItem(id)) { return; }
            // Example: with a count of 3, removing 5 gives -2, so the entry is removed and
            // GetItemsCount returns 0.
            m_items[id] -= count;
            if (m_items[id] <= 0)
            {
                m_items.Remove(id);
            }
        }
    }
}
