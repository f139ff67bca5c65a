/*
 * Unity component that shows or hides a counter badge for one content-operation type chosen in the
 * inspector. ElementType exposes that serialized type so callers can tell elements apart, and
 * UpdateCounterView toggles the badge object.
 */
using Scripts.System.Tools.ContentOperations.Internal.Data;
using UnityEngine;

namespace Scripts.System.Tools.ContentOperations.UI
{
    public sealed class ContentOperationsUIElement : MonoBehaviour
    {
        [SerializeField]
        private ContentOperationsType m_currentType;

        [SerializeField]
        private GameObject m_counterObject;

        public ContentOperationsType ElementType => m_currentType;

        #region Public methods

        public void UpdateCounterView(bool hasContent)
        {
            UpdateCounterObject(hasContent);
        }

        #endregion

        #region Private methods

        private void UpdateCounterObject(bool isActive)
        {
            // m_counterObject must be assigned in the inspector; the badge is only activated or
            // deactivated, never created.
            m_counterObject.SetActive(isActive);
        }

        #endregion
    }
}
