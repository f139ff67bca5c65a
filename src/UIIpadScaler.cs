/*
 * Resizes header and body text and images for screens at or below a tablet-like aspect ratio, once
 * when the object wakes.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class UIIpadScaler : MonoBehaviour
{
	/// <summary>
	/// This threshold is set here in the class, not read from the global constants as
	/// IngameButtonsScaleHelper does.
	/// </summary>
	private readonly float IPAD_ASPECT_RATIO = 1.45f;

	[Header("Header Components")]
	[SerializeField] private RectTransform m_headerImageRect;
	[SerializeField] private TextMeshProUGUI m_headerText;

	[Header ("Body Components List")]
	[SerializeField] private List<RectTransform> m_imageRectList;
	[SerializeField] private List<TextMeshProUGUI> m_textList;

	[Header ("Ipad Components Settings")]
	[SerializeField] private int m_headerTextSize;
	[SerializeField] private int m_bodyTextSize;
	[SerializeField] private float m_headerImageSize;
	[SerializeField] private float m_bodyImageSize;
	[SerializeField] private float m_bodyImageOffset;

	private void Awake()
	{
		CheckIpadResolution();
	}

	private void CheckIpadResolution()
	{
		// A 2048x1536 resolution gives about 1.33, which is below 1.45, so resizing goes ahead; a
		// 1920x1080 resolution gives about 1.78, so nothing changes.
		if ((float)Screen.currentResolution.width / (float)Screen.currentResolution.height >= IPAD_ASPECT_RATIO)
		{
			return;
		}

		SetTextFontSize();
		SetImageSize();
	}

	private void SetTextFontSize()
	{
		if (m_headerText != null)
		{
			// Only the maximum font size is set, which caps auto-sized text rather than fixing its
			// size.
			m_headerText.fontSizeMax = m_headerTextSize;
		}

		for (int i = 0; i < m_textList.Count; i++)
		{
			m_textList[i].fontSizeMax = m_bodyTextSize;
		}
	}

	private void SetImageSize()
	{
		if (m_headerImageRect != null)
		{
			// Only the width changes; the existing height is kept.
			m_headerImageRect.sizeDelta = new Vector2(m_headerImageSize, m_headerImageRect.sizeDelta.y);
		}

		for (int i = 0; i < m_imageRectList.Count; i++)
		{
			m_imageRectList[i].sizeDelta = new Vector2(m_bodyImageSize, m_imageRectList[i].sizeDelta.y);
			// Each body image is shifted left by the offset relative to its current position, so a
			// second call would move it again.
			m_imageRectList[i].anchoredPosition = new Vector2(m_imageRectList[i].anchoredPosition.x - m_bodyImageOffset, m_imageRectList[i].anchoredPosition.y);
		}
	}
}
