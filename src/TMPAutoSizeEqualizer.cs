using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TMPAutoSizeEqualizer : MonoBehaviour
{
    [SerializeField]
    private List<TextMeshProUGUI> m_textsList;
    private void Awake()
    {
        float minSize = 999;
        foreach(TextMeshProUGUI text in m_textsList)
        {
            if (text.fontSize < minSize)
                minSize = text.fontSize;
        }
        foreach(TextMeshProUGUI text in m_textsList)
        {
            // The cap is the smallest current size: sizes 36 and 48 give a maximum of 36.
            text.fontSizeMax = minSize;
        }
    }
}
