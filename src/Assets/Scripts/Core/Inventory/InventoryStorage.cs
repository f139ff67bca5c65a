/*
 * Loads the inventory at startup and merges item counts from older per-profile PlayerPrefs
 * entries. It also serves item assets from the Resources folder with an optional cache. Initialize
 * reads the current profile and loads the inventory before the merge, because the merge needs
 * both. Dispose saves the inventory and empties the cache.
 */
using Assets.Scripts.System.DataBase.Model.Profile;
using Cysharp.Threading.Tasks;
using System;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.Inventory
{
    public class InventoryStorage : IInitializable, IDisposable
    {
        private const string ITEMS_DATA_PATH = "InventoryItems";
        /// <summary>
        /// This key has no profile prefix, so once it is set the merge is skipped for every profile
        /// on the device.
        /// </summary>
        private const string SYNC_STATUS_KEY = "inventory_sync_status";
        private Inventory m_inventory = null;
        private IProfile m_profile = null;
        public Inventory CommonInventory { get => m_inventory;}

        // Cache for loaded items
        private global::System.Collections.Generic.Dictionary<int, InventoryItem> m_itemsCache = new global::System.Collections.Generic.Dictionary<int, InventoryItem>();

        [Inject]
        public InventoryStorage(Inventory inventory)
        {
            m_inventory = inventory;
        }

        public void Initialize()
        {
            m_profile = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile;
            m_inventory.Load();
            // The merge must follow Load so it compares against the saved counts rather than an
            // empty map.
            SyncWithPlayerPrefsIfNecessary();
        }

        private void SyncWithPlayerPrefsIfNecessary()
        {
            // The status key is set once the migration has run, so later initializes skip it.
            if (PlayerPrefs.GetInt(SYNC_STATUS_KEY, 0) > 0)
            {
                return;
            }

            // Counts can only grow here: a saved 3 with a PlayerPrefs value of 5 adds 2, while a
            // saved 7 with 5 is left alone. The changes reach the saved state only when SaveData
            // runs.
            foreach (var item in Resources.LoadAll<InventoryItem>(ITEMS_DATA_PATH))
            {
                int itemId = item.ID;
                // The key is the profile ID, an underscore and the item's StorageKey; an absent
                // key reads as 0 and is skipped.
                int storedCount = PlayerPrefs.GetInt(m_profile.ProfileID + "_" + item.StorageKey, 0);

                if (storedCount > 0)
                {
                    int currentCount = m_inventory.GetItemsCount(itemId);
                    if (currentCount < storedCount)
                    {
                        m_inventory.AddItem(itemId, storedCount - currentCount);
                    }
                }
            }

            PlayerPrefs.SetInt(SYNC_STATUS_KEY, 1);
            Resources.UnloadUnusedAssets();
        }

        public InventoryItem TryGetItem(int id, bool useCache = true)
        {
            if (useCache && m_itemsCache.ContainsKey(id))
            {
                return m_itemsCache[id];
            }

            // Item 7, for example, loads from "InventoryItems/item_7".
            string path = $"{ITEMS_DATA_PATH}/item_{id}";
            InventoryItem item = Resources.Load<InventoryItem>(path);

            // Null results are not cached, so a missing item is looked up again on each call. With
            // useCache false the cache is neither read nor filled.
            if (item != null && useCache)
            {
                m_itemsCache.Add(id, item);
            }

            return item;
        }

        public async UniTask<InventoryItem> TryGetItemAsync(int id, bool useCache = true)
        {
            if (useCache && m_itemsCache.ContainsKey(id))
            {
                return m_itemsCache[id];
            }

            string path = $"{ITEMS_DATA_PATH}/item_{id}";
            ResourceRequest request = Resources.LoadAsync(path);

            await request;

            // The cast gives null when no asset exists at the path or the asset is not an
            // InventoryItem.
            InventoryItem item = request.asset as InventoryItem;

            // Two overlapping async loads of the same uncached ID can both reach this point, so the
            // entry is assigned rather than added.
            if (item != null && useCache)
            {
                m_itemsCache[id] = item;
            }

            return item;
        }

        public void SaveData()
        {
            m_inventory?.Save();
        }

        public void ClearCache()
        {
            m_itemsCache.Clear();
        }

        public void Dispose()
        {
            // Saves before the cache is emptied; ClearCache drops only asset references, not
            // counts.
            SaveData();
            ClearCache();
        }
    }
}
