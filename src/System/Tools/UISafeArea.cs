/*
 * Once, at Start, shifts the listed left and right UI elements sideways to clear the screen's
 * safe-area insets, converted into this RectTransform's units. Left elements move right and right
 * elements move left. Each shift is reduced by a share set by HALF_OFFSET_VALUE, so the elements
 * cover only part of each inset. Insets that change after Start are not applied.
 */
using System.Collections.Generic;
using UnityEngine;

namespace System.Tools
{
    public class UISafeArea : MonoBehaviour
    {
        [SerializeField]
        private List<RectTransform> m_leftElementsForOffset;

        [SerializeField]
        private List<RectTransform> m_rightElementsForOffset;

        private RectTransform m_parentRectTransform;

        private const float HALF_OFFSET_VALUE = 2.2f;

        private void Start()
        {
            m_parentRectTransform = GetComponent<RectTransform>();
            ApplySafeArea();
        }

        private void ApplySafeArea()
        {
            Rect safeArea = Screen.safeArea;

            // Converts screen pixels to local units, e.g. a rect width of 1080 on a 2160-pixel
            // screen gives 0.5.
            float scaleFactor = m_parentRectTransform.rect.width / Screen.width;
            float scaledSafeAreaXMin = safeArea.xMin * scaleFactor;
            // Negated so the right-hand elements move left, away from the right inset.
            float scaledSafeAreaXMax = -(Screen.width - safeArea.xMax) * scaleFactor;

            float healthBarOffset = scaledSafeAreaXMin / HALF_OFFSET_VALUE;
            float currencyOffset = scaledSafeAreaXMax / HALF_OFFSET_VALUE;

            // Each shift becomes inset × (1 − 1/2.2), about 0.545 of it: an 88 px left inset at
            // scale 0.5 gives 44, minus 20, so 24.
            scaledSafeAreaXMin -= healthBarOffset;
            scaledSafeAreaXMax -= currencyOffset;

            GoThroughElementList(m_leftElementsForOffset,scaledSafeAreaXMin);
            GoThroughElementList(m_rightElementsForOffset,scaledSafeAreaXMax);
        }

        private void GoThroughElementList(List<RectTransform> elementsList, float offsetValue)
        {
            for (int elementIndex = 0; elementIndex < elementsList.Count; elementIndex++)
            {
                RectTransform currentElement = elementsList[elementIndex];
                // Unassigned list entries are skipped.
                if (currentElement == null)
                {
                    continue;
                }

                ApplyOffsetToElement(currentElement, offsetValue);
            }
        }

        private void ApplyOffsetToElement(RectTransform elementRect, float horizontalOffsetValue)
        {
            Vector2 position = elementRect.anchoredPosition;
            // The offset is added to the current position, so applying it a second time would
            // stack the shift.
            position = new Vector2(position.x + horizontalOffsetValue, position.y);
            elementRect.anchoredPosition = position;
        }
    }
}
