/*
 * Caps several TextMeshPro texts at a shared maximum font size, so auto-sizing cannot grow any of
 * them above the smallest current size. AdjustTextSize runs on Awake and after InitializeTextList.
 * It turns auto-sizing on, sets every text's fontSizeMax to the smallest fontSize, and caches that
 * value. SetLateTextFontSize applies the cached value to another text without adding it to the
 * list.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class TextFontSizeEqualizer : MonoBehaviour
{
    [SerializeField]
    private List<TextMeshProUGUI> m_textComponents = new List<TextMeshProUGUI>();
    private const float TEMP_MIN_SIZE = 999f;
    private float m_cachedMaxFontSize;

    public void InitializeTextList(List<TextMeshProUGUI> list)
    {
        m_textComponents.Clear();
        m_textComponents.AddRange(list);
        AdjustTextSize();
    }
    public void SetLateTextFontSize(TextMeshProUGUI textComponent)
    {
        textComponent.enableAutoSizing = true;
        textComponent.fontSizeMax = m_cachedMaxFontSize;
    }
    private void Awake()
    {
        AdjustTextSize();
    }
    public void AdjustTextSize()
    {
        float targetSize = GetCurrentMinSize();
        m_cachedMaxFontSize = targetSize;
        SetCorrectSize(targetSize);
    }
    private float GetCurrentMinSize()
    {
        // With an empty list the result stays 999, and that becomes the cached cap.
        float minSize = TEMP_MIN_SIZE;
        foreach (TextMeshProUGUI textComponent in m_textComponents)
        {
            textComponent.enableAutoSizing = true;
            if (textComponent.fontSize < minSize)
            {
                minSize = textComponent.fontSize;
            }
        }
        return minSize;
    }

    private void SetCorrectSize(float size)
    {
        foreach (TextMeshProUGUI textComponent in m_textComponents)
        {
            textComponent.fontSizeMax = size;
        }
    }
}
