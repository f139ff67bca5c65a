/*
 * Defines an item asset created from the Unity editor menu, holding its ID, type, icon and the
 * keys used to look up its text and its older saved count.
 */
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.Core.Inventory
{
    [CreateAssetMenu(fileName = "InventoryItem", menuName = "Inventory/InventoryItem")]
    public class InventoryItem : ScriptableObject
    {
        [SerializeField]
        private int m_id;
        [SerializeField]
        private InventoryItemType m_type;
        [SerializeField]
        private string m_nameKey;
        [SerializeField]
        private string m_descriptionKey;
        [SerializeField]
        private string m_storageKey;
        [SerializeField]
        private Sprite m_icon;

        public int ID { get { return m_id; } }

        public Sprite Icon { get { return m_icon; } }
        public InventoryItemType Type { get => m_type; }

        /// <summary>
        /// Name and Description are translated through the I2 localization manager on every read
        /// and are not cached here.
        /// </summary>
        public string Name { get => LocalizationManager.GetTranslation(m_nameKey); }
        public string Description { get => LocalizationManager.GetTranslation(m_descriptionKey); }
        /// <summary>
        /// InventoryStorage joins this key with the profile ID to find the item's legacy
        /// PlayerPrefs count.
        /// </summary>
        public string StorageKey { get { return m_storageKey; }}
    }
}
