/*
 * Fills a prefab's fixed set of reward slots with the sprites and count labels the caller
 * supplies, matching them by list position.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OfferPresetContent : MonoBehaviour
{
    [SerializeField]
    private List<Image> m_offerImageList;

    [SerializeField]
    private List<TextMeshProUGUI> m_offerCountList;

    public void Initialize(List<Sprite> imageSprites,  List<string> productCount)
    {
        SetOfferImages(imageSprites);

        SetOfferProductCount(productCount);
    }

    private void SetOfferImages(List<Sprite> imageSprites)
    {
        for (int i = 0; i < m_offerImageList.Count; i++)
        {
            m_offerImageList[i].sprite = imageSprites[i];
        }
    }

    private void SetOfferProductCount(List<string> productCount)
    {
        // The loop bound is the image list's count, so the count-label list and productCount must
        // each hold at least that many entries.
        for (int i = 0; i < m_offerImageList.Count; i++)
        {
            m_offerCountList[i].text = productCount[i];
        }
    }
}
