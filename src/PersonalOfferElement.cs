/*
 * Card for one purchasable offer. Initialize reads an OfferModel and sets the background,
 * discount, crystal count, price and bought state. It splits the rewards into a display set and a
 * purchase set, instantiates a layout prefab sized to the non-crystal rewards, and registers a
 * no-ads badge. The buy button checks the network and login, then starts a purchase. Its
 * completion raises the purchase event, closes the special event window and queues every purchased
 * reward, crystals included, for the reward claim display.
 */
using Assets.Scripts.DataTools.PersonalOffer;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;
using Assets.Scripts.System.DataBase.Models.Rewards;
using Cysharp.Threading.Tasks;
using Scripts.System.Tools.NoAds.Data;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PersonalOfferElement : MonoBehaviour
{
    /// <summary>
    /// Non-crystal rewards only, with counts as strings, fed to the layout prefab.
    /// </summary>
    private List<Sprite> m_rewardShowSprites = new();
    private List<string> m_rewardShowCount = new();

    /// <summary>
    /// Every reward, crystal included, with integer counts; these travel through the purchase call
    /// and back into the reward display.
    /// </summary>
    private List<Sprite> m_rewardPurchaseSprites = new();
    private List<int> m_rewardPurchaseCount = new();

    /// <summary>
    /// Used to swap a comma decimal separator for a dot in the formatted price.
    /// </summary>
    private const char DOT_CHAR = '.';
    private const char COMMA_CHAR = ',';

    private const int CRYSTAL_REWARD_DATA = 1;

    [Header("Element Components")]
    [SerializeField]
    private Image m_elementBackImage;

    [SerializeField]
    private TextMeshProUGUI m_discountText;

    [SerializeField]
    private TextMeshProUGUI m_crystalRewardText;

    [SerializeField]
    private TextMeshProUGUI m_buyButtonPriceText;

    [SerializeField]
    private TextMeshProUGUI m_buyButtonCurrencyText;

    [SerializeField]
    private Button m_buyButton;

    [SerializeField]
    private Transform m_middleContentHolder;

    [SerializeField]
    private GameObject m_boughtFadeObject;

    [SerializeField]
    private GameObject m_discountLabelObject;

    [SerializeField]
    private GameObject m_noAdsBadge;

    #region ContentReferenceIndex

    private const int THREE_CONTENT_INDEX = 3;
    private const int FOUR_CONTENT_INDEX = 4;
    private const int FIVE_CONTENT_INDEX = 5;
    private const int SIX_CONTENT_INDEX = 6;
    private const int SEVEN_CONTENT_INDEX = 7;
    private const int EIGHT_CONTENT_INDEX = 8;

    #endregion

    #region ContentHolderIndex

    private const int THREE_CONTENT_HOLDER_ID = 0;
    private const int FOUR_CONTENT_HOLDER_ID = 1;
    private const int FIVE_CONTENT_HOLDER_ID = 2;
    private const int SIX_CONTENT_HOLDER_ID = 3;
    private const int SEVEN_CONTENT_HOLDER_ID = 4;
    private const int EIGHT_CONTENT_HOLDER_ID = 5;

    #endregion

    /// <summary>
    /// Each of these properties looks up its translation on every read by joining the common
    /// localization path with a key from GlobalConst.
    /// </summary>
    private string m_localizedBuyText => I2.Loc.LocalizationManager
        .GetTranslation(Singleton<ApplicationContainer>.Instance.GlobalConst.COMMON_LOCALIZATION_PATH
        + Singleton<ApplicationContainer>.Instance.GlobalConst.BUY_BUTTON_TEXT);

    private string m_disconnectedHeaderLocalizationText => I2.Loc.LocalizationManager
        .GetTranslation(Singleton<ApplicationContainer>.Instance.GlobalConst.COMMON_LOCALIZATION_PATH
        + Singleton<ApplicationContainer>.Instance.GlobalConst.DISCONECTED_ACCOUNT_HEADER_LOCALIZATION);

    private string m_disconnectedMessageLocalizationText => I2.Loc.LocalizationManager
        .GetTranslation(Singleton<ApplicationContainer>.Instance.GlobalConst.COMMON_LOCALIZATION_PATH
        + Singleton<ApplicationContainer>.Instance.GlobalConst.DISCONECTED_ACCOUNT_MESSAGE_LOCALIZATION);

    private string m_confirmButtonLocalizationText => I2.Loc.LocalizationManager
        .GetTranslation(Singleton<ApplicationContainer>.Instance.GlobalConst.COMMON_LOCALIZATION_PATH
        + Singleton<ApplicationContainer>.Instance.GlobalConst.CONFIRM_BUTTON_TEXT_LOCALIZATION);

    private string m_localizedBoughtText => I2.Loc.LocalizationManager
        .GetTranslation(Singleton<ApplicationContainer>.Instance.GlobalConst.COMMON_LOCALIZATION_PATH
        + Singleton<ApplicationContainer>.Instance.GlobalConst.BOUGHT_BUTTON_TEXT);

    [Header("Back panel sprites")]
    [SerializeField]
    private Sprite m_leftBackImageSprite;

    [SerializeField]
    private Sprite m_rightBackImageSprite;

    [Header("Content Prefabs")]
    [SerializeField]
    private List<OfferPresetContent> m_personalOfferPrefabs;

    private bool m_isPackBought = false;

    private OfferModel m_currentOfferModel;

    private int m_currentCrystalCount;

    /// <summary>
    /// Caller callback carried through the purchase and finally handed to the reward claim display.
    /// </summary>
    private Action m_onPurchase;

    private bool m_isRewardPurchased;

    /// <summary>
    /// Order matters: ConvertCurrentRewards must run before SetCrystalRewardCount, which prints the
    /// crystal count it records, and before SetCurrentRewardPrefab, which passes on the display
    /// lists it fills.
    /// </summary>
    public void Initialize(bool isFirstTab, OfferModel currentOffer, Action onPurchase)
    {
        m_currentOfferModel = currentOffer;

        m_onPurchase = onPurchase;

        InitButton();

        SetCurrentBackgroundImage(isFirstTab);

        SetCurrentDiscount();

        ConvertCurrentRewards();

        SetCrystalRewardCount();

        SetCurrentRewardPrefab();

        SetBuyButtonState();

        SetCurrentPackState();

        // Registers this offer's product id with its no-ads badge object and updates the badge at
        // once.
        Singleton<ApplicationContainer>.Instance.NoAdsService.RegisterNewNoAdsElement(
            new NoAdsDataPayload(currentOffer.ProductID, m_noAdsBadge)).
            HandleUpdate();
    }

    public void CloseOffer()
    {
        // Disposes the shared NoAdsService from the application container before the element is
        // destroyed.
        Singleton<ApplicationContainer>.Instance.NoAdsService.Dispose();

        Destroy(gameObject);
    }

    private void InitButton()
    {
        m_buyButton.onClick.AddListener(OnBuyButtonClick);
        m_buyButton.onClick.AddListener(OnButtonClickSound);
    }

    private void SetCurrentBackgroundImage(bool isFirstTab)
    {
        if (isFirstTab)
        {
            m_elementBackImage.sprite = m_leftBackImageSprite;
        }
        else
        {
            m_elementBackImage.sprite = m_rightBackImageSprite;
        }
    }

    private void SetCurrentDiscount()
    {
        // Example: a Discount of 30 is shown as -30%.
        m_discountText.text = $"-{m_currentOfferModel.PriceData.Discount}%";
    }

    private void SetCrystalRewardCount()
    {
        m_crystalRewardText.text = $"{m_currentCrystalCount}";
    }

    private void SetBuyButtonState()
    {
        // Unbought: the price comes from the purchase service, is formatted with the current
        // culture, and has commas replaced by dots, so 4,99 becomes 4.99. Bought: the localized
        // bought text is shown and the currency label is hidden.
        if (m_isPackBought == false)
        {
            float price = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.PurchaseService.GetPrice(m_currentOfferModel.ProductID);
            string priceStr = (string.Format("{0}", price)).Replace(COMMA_CHAR, DOT_CHAR);
            m_buyButtonPriceText.text = priceStr;
            m_buyButtonCurrencyText.text = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_currentOfferModel.ProductID);
        }
        else
        {
            // An empty string is used if the translation comes back null.
            m_buyButtonPriceText.text = m_localizedBoughtText ?? "";

            m_buyButtonCurrencyText.gameObject.SetActive(false);
        }
    }

    private void SetCurrentPackState()
    {
        // Unbought packs keep the default fade and discount-label state from the prefab.
        if(m_currentOfferModel.IsBought == false)
        {
            return;
        }

        m_boughtFadeObject.SetActive(true);
        
        m_discountLabelObject.SetActive(false);
    }

    private void ConvertCurrentRewards()
    {
        // Example: a Crystal reward of 100 plus two other rewards sets the crystal count to 100,
        // leaves two entries in the display lists and three in the purchase lists. With several
        // crystal rewards, the last one's count is kept.
        foreach (RewardData reward in m_currentOfferModel.RewardsList)
        {

            if (reward.Type is PersonalOfferElementType.Crystal)
            {
                m_currentCrystalCount = reward.Count;

                m_rewardPurchaseSprites.Add(Singleton<ApplicationContainer>.Instance.Utility.SpriteGetter.GetRewardSprite(reward.Type));

                m_rewardPurchaseCount.Add(reward.Count);
            }
            else
            {
                m_rewardShowSprites.Add(Singleton<ApplicationContainer>.Instance.Utility.SpriteGetter.GetRewardSprite(reward.Type));

                m_rewardShowCount.Add(reward.Count.ToString());

                m_rewardPurchaseSprites.Add(Singleton<ApplicationContainer>.Instance.Utility.SpriteGetter.GetRewardSprite(reward.Type));

                m_rewardPurchaseCount.Add(reward.Count);
            }
        }

    }

    private void SetCurrentRewardPrefab()
    {
        // -1 because Crystal rewards are not shown in the content preset
        switch (m_currentOfferModel.RewardsList.Count - 1)
        {
            default:
                return;
            // Example: six rewards, one of them crystal, give 5 and instantiate prefab index 2.
            // Totals below 4 or above 9 return without content. The subtraction expects exactly
            // one crystal reward.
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
        // The prefab receives the display lists, so crystals never appear in the layout.
        OfferPresetContent personalOfferPrefabs = Instantiate(m_personalOfferPrefabs[index], m_middleContentHolder);

        personalOfferPrefabs.Initialize(m_rewardShowSprites, m_rewardShowCount);
    }

    private void OnBuyButtonClick()
    {
        // The pending window opens first and is closed in both failure branches below; the path
        // into InvokeTransaction leaves it open here.
        Singleton<ApplicationContainer>.Instance.EventHolder.ShowPendingWindow();
        var TopController = Singleton<ApplicationContainer>.Instance.ApplicationController;

        // The callback passed to TestNetwork needs both internet and a PlayFab login, and then a
        // Google sign-in, before it buys.
        TopController.TestNetwork(() =>
        {
            if (TopController.IsInternetAvailable() == true &&
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.PlayFabService.IsPlayfabLoggedIn == true)
            {
                if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.IsAutorisateInGoogle == false)
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.ClosePendingWindow();
                    string headerText = m_disconnectedHeaderLocalizationText;

                    string messageText = m_disconnectedMessageLocalizationText;
                    Singleton<ApplicationContainer>.Instance.
                        UIController.ShowMessageDialog(messageText, headerText, m_confirmButtonLocalizationText);
                    return;
                }
            
                InvokeTransaction();
            }
            else
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.ClosePendingWindow();
                // The no-connection window gets this method as its retry action, so a retry
                // repeats the whole check.
                Singleton<ApplicationContainer>.Instance.EventHolder.ShowNoConnectionWindow(OnBuyButtonClick);
            }
        });
    }

    private void InvokeTransaction()
    {
        // The offer, both purchase lists and the caller callback are passed along with
        // OnFinishTransaction as the completion handler, whose parameters match them.
        Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(
            m_currentOfferModel.ProductID, OnFinishTransaction, m_currentOfferModel, m_rewardPurchaseSprites, m_rewardPurchaseCount, m_onPurchase);
    }

    private void OnFinishTransaction(OfferModel model, List<Sprite> rewardedSprites, List<int> rewardPurchaseCount, Action onPurchase)
    {
        ApplyRewardsAfterPurchase(model, onPurchase);

        Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseSpecialEventWindow();

        DisplayRewards(rewardedSprites, rewardPurchaseCount, onPurchase);
    }

    private static void DisplayRewards(List<Sprite> rewardedSprites, List<int> rewardPurchaseCount, Action onPurchase)
    {
        // rewardPurchaseCount is indexed in step with rewardedSprites, so both lists must have the
        // same length, as ConvertCurrentRewards builds them.
        for (int i = 0; i < rewardedSprites.Count; i++)
        {
            ItemRewardModel rewardModel = new ItemRewardModel(rewardedSprites[i], rewardPurchaseCount[i].ToString());

            Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewReward(rewardModel);
        }

        // Each reward is registered first, then all are shown together once, with onPurchase
        // handed to the claim handler.
        Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Purchased, onPurchase);
    }

    private void ApplyRewardsAfterPurchase(OfferModel model, Action onPurchase)
    {
        Singleton<ApplicationContainer>.Instance.EventHolder.OnPersonalOfferPurchase(model);
    }

    private void OnButtonClickSound()
    {
        Singleton<ApplicationContainer>.Instance.AudioController.OnButtonClickSound();
    }
}
