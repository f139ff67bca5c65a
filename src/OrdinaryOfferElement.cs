/*
 * Offer element that shows a crystal count and instantiates one of several layout prefabs under a
 * holder. The prefab is chosen by how many reward sprites the element is given, and the sprites
 * and count strings are then passed into it. CloseOffer destroys the whole element.
 */
using Assets.Scripts.System.Application;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OrdinaryOfferElement : MonoBehaviour
{
    private List<Sprite> m_rewardSprites = new();
    private List<string> m_rewardCount = new();
    
    private const int CRYSTAL_REWARD_DATA = 1;

    [SerializeField]
    private TextMeshProUGUI m_crystalCountText;

    #region ContentReferenceIndex

    /// <summary>
    /// Reward counts accepted by the switch below; each one selects a prefab slot from the
    /// holder-index region.
    /// </summary>
    private const int THREE_CONTENT_INDEX = 3;
    private const int FOUR_CONTENT_INDEX = 4;
    private const int FIVE_CONTENT_INDEX = 5;
    private const int SIX_CONTENT_INDEX = 6;
    private const int SEVEN_CONTENT_INDEX = 7;
    private const int EIGHT_CONTENT_INDEX = 8;

    #endregion

    #region ContentHolderIndex

    /// <summary>
    /// Indices into m_personalOfferPrefabs, so that list must hold at least six entries, ordered
    /// for 3 through 8 rewards.
    /// </summary>
    private const int THREE_CONTENT_HOLDER_ID = 0;
    private const int FOUR_CONTENT_HOLDER_ID = 1;
    private const int FIVE_CONTENT_HOLDER_ID = 2;
    private const int SIX_CONTENT_HOLDER_ID = 3;
    private const int SEVEN_CONTENT_HOLDER_ID = 4;
    private const int EIGHT_CONTENT_HOLDER_ID = 5;

    #endregion

    [SerializeField]
    private Transform m_contentHolder;

    [Header("Content Prefabs")]
    [SerializeField]
    private List<OfferPresetContent> m_personalOfferPrefabs;

    private int m_currentCrystalCount;

    public void Initialize(List<Sprite> rewardSprites, List<string> rewardCount, int crystalCount)
    {
        m_rewardSprites = rewardSprites;
        m_rewardCount = rewardCount;
        m_currentCrystalCount = crystalCount;
        SetCrystalRewardCount();
        SetCurrentRewardPrefab();
    }
    
    public void CloseOffer()
    {
        Destroy(gameObject);
    }

    private void SetCrystalRewardCount()
    {
        // Only the crystal value is shown here; it plays no part in choosing the layout, which
        // depends on the sprite list alone.
        m_crystalCountText.text = $"{m_currentCrystalCount}";
    }

    private void SetCurrentRewardPrefab()
    {
        // Example: 5 sprites match FIVE_CONTENT_INDEX and instantiate prefab index 2. Any count
        // outside 3 to 8, including 0, returns without creating content.
        switch (m_rewardSprites.Count)
        {
            default:
                return;
            case THREE_CONTENT_INDEX:
                InitializeCurrentOffer(THREE_CONTENT_HOLDER_ID);
                break;
            case FOUR_CONTENT_INDEX:
                InitializeCurrentOffer(FOUR_CONTENT_HOLDER_ID);
                break;
            case FIVE_CONTENT_INDEX:
                InitializeCurrentOffer(FIVE_CONTENT_HOLDER_ID);
                break;
            case SIX_CONTENT_INDEX:
                InitializeCurrentOffer(SIX_CONTENT_HOLDER_ID);
                break;
            case SEVEN_CONTENT_INDEX:
                InitializeCurrentOffer(SEVEN_CONTENT_HOLDER_ID);
                break;
            case EIGHT_CONTENT_INDEX:
                InitializeCurrentOffer(EIGHT_CONTENT_HOLDER_ID);
                break;
        }
    }

    private void InitializeCurrentOffer(int index)
    {
        // Each call adds a new instance under m_contentHolder without removing earlier ones.
        OfferPresetContent personalOfferPrefabs = Instantiate(m_personalOfferPrefabs[index], m_contentHolder);

        personalOfferPrefabs.Initialize(m_rewardSprites, m_rewardCount);
    }
}
