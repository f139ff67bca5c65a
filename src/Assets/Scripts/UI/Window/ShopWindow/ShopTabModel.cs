/*
 * Serializable Inspector pairing of a shop tab kind with that tab's scene object, exposed through
 * read-only properties.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Window.ShopWindow
{
    [global::System.Serializable]
    public class ShopTabModel
    {
        [SerializeField]
        private ShopWindow.ShopWindowTab m_tabType;
        [SerializeField]
        private GameObject m_tabObject;

        public ShopWindow.ShopWindowTab TabType
        {
            get { return m_tabType; }
        }
        public GameObject TabObject
        {
            get { return m_tabObject; }
        }
    }
}
