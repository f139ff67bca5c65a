/*
 * A shop tile that sells one booster in a bundle of 3, 5 or 10 for crystals. Initialize maps the
 * element type to a quantity, a price, an icon, a header and a purchase closure, then draws the
 * tile. If the booster's tutorial key is missing from saved game state, it locks the tile with a
 * ribbon and greyed visuals. Otherwise it may show a discount badge, and it asks the decoration
 * handler about event decoration. The tile listens to the global inventory-counter event to
 * refresh its owned count, and every purchase attempt raises that event. OnButtonClick runs the
 * stored closure, so Initialize must run before any click, and OnDestroy removes the subscription.
 */
using System;
using Assets.Scripts.System.Application;
using TMPro;
using UI.Tools.SpecialEventDecorator;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Window.ShopWindow
{
    /// <summary>
    /// Tile used by the shop window through IShopWindowElement, which reaches it via GetCanvasGroup
    /// and the explicitly implemented gameObject property at the end of the class.
    /// </summary>
    public class SmallBoostShopWindowElement : MonoBehaviour, IShopWindowElement
    {
        /// <summary>
        /// Localization key for the label that SetCounterText puts in front of the owned count; it
        /// is translated again on every refresh, so the label follows the current language.
        /// </summary>
        private const string LOCALIZED_LABEL_TEXT = "common/youHave_lable";
        [SerializeField] private Image m_mainImage;
        /// <summary>
        /// Backing image behind the booster icon; a locked tile switches it to the black-and-white
        /// material along with the icon and crystal icon.
        /// </summary>
        [SerializeField] private Image m_boosterBackImage;
        /// <summary>
        /// Discount badge root, shown or hidden only through SetBoostSaleBadge, which also moves
        /// the header to match.
        /// </summary>
        [SerializeField] private GameObject m_saleBadge;
        [SerializeField] private TextMeshProUGUI m_saleBadgeText;
        [SerializeField] private TextMeshProUGUI m_headerText;
        [SerializeField] private TextMeshProUGUI m_priceText;
        /// <summary>
        /// Shows the translated label plus the owned count; UpdateCount rewrites it on Initialize
        /// and on every inventory-counter event.
        /// </summary>
        [SerializeField] private TextMeshProUGUI m_counterTextLabel;
        [SerializeField] private TextMeshProUGUI m_multiplierText;
        [SerializeField] private Button m_button;
        /// <summary>
        /// Buy button graphic; a locked tile deactivates its GameObject and also makes m_button
        /// non-interactable.
        /// </summary>
        [SerializeField] private Image m_buyButtonImage;
        [SerializeField] private Image m_crystalIcon;
        [SerializeField] private GameObject m_getItemPrefab;
        [SerializeField] private CanvasGroup m_canvasGroup;
        /// <summary>
        /// Ribbon shown over a locked tile; Initialize hides it first so that a tile initialized
        /// again as buyable does not keep it.
        /// </summary>
        [SerializeField] private GameObject m_closedRibbonObject;
        /// <summary>
        /// Filled only on the locked path with the translated reach-level text and the level number
        /// plus one.
        /// </summary>
        [SerializeField] private TextMeshProUGUI m_reachLevelText;
        
        /// <summary>
        /// Font material swapped onto the counter label when the tile is locked, so the owned count
        /// reads as greyed.
        /// </summary>
        [SerializeField] private Material m_darkGreyTextMaterial;

        [Header("Decoration")] [SerializeField]
        private SpecialEventDecorationHandler m_decorationHandler;
        
        /// <summary>
        /// Set by Initialize before UpdateCount runs; UpdateCount reads it to choose which boost
        /// count to show, and both PurchaseBoost overloads pass it to the reward handler.
        /// </summary>
        private ShopWindowElementType m_type;
        /// <summary>
        /// Closure chosen by Initialize and run by OnButtonClick; it stays null for DummyElement
        /// because that case never assigns purchaseProcess.
        /// </summary>
        private Action m_onClick;
        /// <summary>
        /// Caller's callback, run only after a successful crystal debit; the ?. call lets callers
        /// pass null.
        /// </summary>
        private Action m_onBuyItem;
        /// <summary>
        /// Written by InitializeDecorIndex.
        /// </summary>
        private int m_currentDecorIndex = 0;

        /// <summary>
        /// Hooks UpdateCount to the global event that both PurchaseBoost overloads raise after each
        /// attempt, so every live tile refreshes its owned count, not only the one that was
        /// clicked.
        /// </summary>
        private void InitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChangedEvent += UpdateCount;
        }

        /// <summary>
        /// Removing a delegate that is not in a standard C# event's invocation list leaves the
        /// event unchanged, so Initialize can call this before subscribing even on the first run.
        /// </summary>
        private void UninitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChangedEvent -= UpdateCount;
        }

        public void InitializeDecorIndex(int index)
        {
            m_currentDecorIndex = index;
        }

        /// <summary>
        /// Each case of the switch only fills locals; the common code after the switch turns them
        /// into UI. A type with no case keeps the defaults: null icon and header, count 0, price 0
        /// and no closure.
        /// </summary>
        public void Initialize(ShopWindowElementType type, Action onBuyItem)
        {
            // Any earlier subscription is removed first, so the tile holds at most one handler
            // and OnDestroy removes it.
            UninitEvents();
            InitEvents();
            m_type = type;
            // Defaults for the locals the switch fills. For example, Small_5X_Hint ends with count
            // 5, price HINT_5X_PRICE, the hint icon and the hint header.
            Sprite iconSprite = null;
            string productLabelLocKey = null;
            int price = 0;
            int count = 0;
            m_closedRibbonObject.SetActive(false);
            // Stays 0 unless the tutorial gate locks the tile. The displayed level adds one, so
            // DummyElement shows level 1.
            int tutorialLevelNumber = 0;
            // The lambdas assigned below capture the locals count and price. Neither local changes
            // after the switch, so a click buys exactly the bundle this call set up.
            Action purchaseProcess = null;
            m_onBuyItem = onBuyItem;
            // Set to false either by the tutorial gate or by DummyElement. It decides between the
            // locked and normal rendering branches at the end.
            bool canBuy = true;

            // Clears any badge from an earlier Initialize and re-centres the header; the 5X and
            // 10X cases may then turn the badge on again.
            SetBoostSaleBadge(false);

            // Badge rule across the boosters: 3X bundles never get a badge, 5X bundles get it only
            // while IsBoosterSettingsExperimentActive is true, and 10X bundles get it whenever the
            // tutorial gate passes. A locked tile never gets a badge.
            switch (type)
            {
                // A placeholder that is always locked, has no icon, header, price or closure, and
                // shows count 0.
                case ShopWindowElementType.DummyElement:
                    canBuy = false;
                    break;
                case ShopWindowElementType.Small_3X_DoubleScore:
                    count = 3;
                    price = ApplicationContainer.Instance.GlobalConst.DOUBLE_SCORE_3X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_DOUBLE_SCORE_NAME);
                    // Despite the name, the local holds translated text. The key is built from the
                    // enum name, for example "common/boost_DoubleScore", and the result goes
                    // straight into m_headerText.
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + NonConsumableLevelBoostType.DoubleScore);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(NonConsumableLevelBoostType.DoubleScore, count, price);
                    };

                    // Tutorial gate: if the GameState has no key for this booster's tutorial, the
                    // tile is locked and shows the level looked up by boost type in
                    // TUTOR_NCBOOST_LEVEL.
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_DOUBLESCORE) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_NCBOOST_LEVEL[NonConsumableLevelBoostType.DoubleScore];
                    }
                    break;
                case ShopWindowElementType.Small_5X_DoubleScore:
                    count = 5;
                    price = ApplicationContainer.Instance.GlobalConst.DOUBLE_SCORE_5X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_DOUBLE_SCORE_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + NonConsumableLevelBoostType.DoubleScore);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(NonConsumableLevelBoostType.DoubleScore, count, price);
                    };

                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_DOUBLESCORE) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_NCBOOST_LEVEL[NonConsumableLevelBoostType.DoubleScore];
                    }
                    else if (ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive)
                    {
                        SetBoostSaleBadge(true, ApplicationContainer.Instance.GlobalConst.DOUBLE_SCORE_BOOST_DISCOUNT_VALUE);
                    }

                    // Decoration indices are fixed literals per type; here the 5X double-score
                    // tile uses 1, while the 10X tile uses 0.
                    EnableSpecialDecorationIfNeeded(1);
                    break;
                case ShopWindowElementType.Small_10X_DoubleScore:
                    count = 10;
                    price = ApplicationContainer.Instance.GlobalConst.DOUBLE_SCORE_10X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_DOUBLE_SCORE_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + NonConsumableLevelBoostType.DoubleScore);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(NonConsumableLevelBoostType.DoubleScore, count, price);
                    };

                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_DOUBLESCORE) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_NCBOOST_LEVEL[NonConsumableLevelBoostType.DoubleScore];
                    }
                    else
                    {
                        // An unlocked 10X tile shows the discount whatever the experiment flag
                        // says.
                        SetBoostSaleBadge(true, ApplicationContainer.Instance.GlobalConst.DOUBLE_SCORE_BOOST_DISCOUNT_VALUE);
                    }
                    EnableSpecialDecorationIfNeeded(0);

                    break;
                case ShopWindowElementType.Small_3X_Hint:
                    count = 3;
                    price = ApplicationContainer.Instance.GlobalConst.HINT_3X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_HINT_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + ConsumableLevelBoostType.Hint);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(ConsumableLevelBoostType.Hint, count, price);
                    };
                    // Hint bundles are gated by the first-level tutorial key rather than a
                    // hint-specific one, and their level comes from TUTOR_CBOOST_LEVEL because
                    // Hint is a consumable boost type.
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FIRSTLEVEL) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_CBOOST_LEVEL[ConsumableLevelBoostType.Hint];
                    }
                    break;
                case ShopWindowElementType.Small_5X_Hint:
                    count = 5;
                    price = ApplicationContainer.Instance.GlobalConst.HINT_5X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_HINT_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + ConsumableLevelBoostType.Hint);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(ConsumableLevelBoostType.Hint, count, price);
                    };
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FIRSTLEVEL) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_CBOOST_LEVEL[ConsumableLevelBoostType.Hint];
                    }
                    else if (ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive)
                    {
                        SetBoostSaleBadge(true, ApplicationContainer.Instance.GlobalConst.HINT_BOOST_DISCOUNT_VALUE);
                    }
                    EnableSpecialDecorationIfNeeded(0);
                   
                    break;
                case ShopWindowElementType.Small_10X_Hint:
                    count = 10;
                    price = ApplicationContainer.Instance.GlobalConst.HINT_10X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_HINT_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + ConsumableLevelBoostType.Hint);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(ConsumableLevelBoostType.Hint, count, price);
                    };
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FIRSTLEVEL) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_CBOOST_LEVEL[ConsumableLevelBoostType.Hint];
                    }
                    else
                    {
                        SetBoostSaleBadge(true, ApplicationContainer.Instance.GlobalConst.HINT_BOOST_DISCOUNT_VALUE);
                    }
                    EnableSpecialDecorationIfNeeded(1);
                    break;
                // Line-hint tiles follow the hint pattern but have their own tutorial key, and
                // their badges use the TRIPLE_HINT discount constant.
                case ShopWindowElementType.Small_3X_LineHint:
                    count = 3;
                    price = ApplicationContainer.Instance.GlobalConst.LINEHINT_3X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_LINEHINT_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + ConsumableLevelBoostType.LineHint);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(ConsumableLevelBoostType.LineHint, count, price);
                    };
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_LINEHINT) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_CBOOST_LEVEL[ConsumableLevelBoostType.LineHint];
                    }
                    break;
                case ShopWindowElementType.Small_5X_LineHint:
                    count = 5;
                    price = ApplicationContainer.Instance.GlobalConst.LINEHINT_5X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_LINEHINT_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + ConsumableLevelBoostType.LineHint);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(ConsumableLevelBoostType.LineHint, count, price);
                    };
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_LINEHINT) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_CBOOST_LEVEL[ConsumableLevelBoostType.LineHint];
                    }
                    else if (ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive)
                    {
                        SetBoostSaleBadge(true, ApplicationContainer.Instance.GlobalConst.TRIPLE_HINT_BOOST_DISCOUNT_VALUE);
                    }
                    EnableSpecialDecorationIfNeeded(4);
                    break;
                case ShopWindowElementType.Small_10X_LineHint:
                    count = 10;
                    price = ApplicationContainer.Instance.GlobalConst.LINEHINT_10X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_LINEHINT_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + ConsumableLevelBoostType.LineHint);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(ConsumableLevelBoostType.LineHint, count, price);
                    };
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_LINEHINT) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_CBOOST_LEVEL[ConsumableLevelBoostType.LineHint];
                    }
                    else
                    {
                        SetBoostSaleBadge(true, ApplicationContainer.Instance.GlobalConst.TRIPLE_HINT_BOOST_DISCOUNT_VALUE);
                    }
                    EnableSpecialDecorationIfNeeded(5);
                    break;
                // This type takes its icon from ICON_MAXCOMBO_NAME and its gate from
                // TUTORIAL_KEY_MAXCOMBO. Its header, level lookup and purchase use
                // NonConsumableLevelBoostType.AddTime, so a purchase adds to the AddTime count. No
                // decoration index is requested for either MaxCombo bundle.
                case ShopWindowElementType.Small_5X_MaxCombo:
                    count = 5;
                    price = ApplicationContainer.Instance.GlobalConst.MAX_COMBO_5X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_MAXCOMBO_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + NonConsumableLevelBoostType.AddTime);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(NonConsumableLevelBoostType.AddTime, count, price);
                    };
                    // Gate key is the max-combo tutorial, while the lock level shown comes from
                    // the AddTime entry of TUTOR_NCBOOST_LEVEL.
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_MAXCOMBO) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_NCBOOST_LEVEL[NonConsumableLevelBoostType.AddTime];
                    }
                    else if (ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive)
                    {
                        SetBoostSaleBadge(true, ApplicationContainer.Instance.GlobalConst.MAX_COMBO_BOOST_DISCOUNT_VALUE);
                    }
                    break;
                case ShopWindowElementType.Small_10X_MaxCombo:
                    count = 10;
                    price = ApplicationContainer.Instance.GlobalConst.MAX_COMBO_10X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_MAXCOMBO_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + NonConsumableLevelBoostType.AddTime);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(NonConsumableLevelBoostType.AddTime, count, price);
                    };
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_MAXCOMBO) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_NCBOOST_LEVEL[NonConsumableLevelBoostType.AddTime];
                    }
                    else
                    {
                        SetBoostSaleBadge(true, ApplicationContainer.Instance.GlobalConst.MAX_COMBO_BOOST_DISCOUNT_VALUE);
                    }
                    break;
                // Add-time bundles write to the same AddTime count that the MaxCombo bundles add
                // to, and UpdateCount shows that count only on these three types.
                case ShopWindowElementType.Small_3X_AddTime:
                    count = 3;
                    price = ApplicationContainer.Instance.GlobalConst.ADD_TIME_3X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_ADD_TIME_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + NonConsumableLevelBoostType.AddTime);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(NonConsumableLevelBoostType.AddTime, count, price);
                    };
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ADDTIME) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_NCBOOST_LEVEL[NonConsumableLevelBoostType.AddTime];
                    }
                    break;
                case ShopWindowElementType.Small_5X_AddTime:
                    count = 5;
                    price = ApplicationContainer.Instance.GlobalConst.ADD_TIME_5X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_ADD_TIME_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + NonConsumableLevelBoostType.AddTime);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(NonConsumableLevelBoostType.AddTime, count, price);
                    };
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ADDTIME) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_NCBOOST_LEVEL[NonConsumableLevelBoostType.AddTime];
                    }
                    else if (ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive)
                    {
                        SetBoostSaleBadge(true, ApplicationContainer.Instance.GlobalConst.ADD_TIME_BOOST_DISCOUNT_VALUE);
                    }

                    EnableSpecialDecorationIfNeeded(5);
                    break;
                case ShopWindowElementType.Small_10X_AddTime:
                    count = 10;
                    price = ApplicationContainer.Instance.GlobalConst.ADD_TIME_10X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_ADD_TIME_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + NonConsumableLevelBoostType.AddTime);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(NonConsumableLevelBoostType.AddTime, count, price);
                    };
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ADDTIME) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_NCBOOST_LEVEL[NonConsumableLevelBoostType.AddTime];
                    }
                    else
                    {
                        SetBoostSaleBadge(true, ApplicationContainer.Instance.GlobalConst.ADD_TIME_BOOST_DISCOUNT_VALUE);
                    }
                    EnableSpecialDecorationIfNeeded(1);
                    break;
                // Magnet bundles are non-consumable, so their gate level comes from
                // TUTOR_NCBOOST_LEVEL and the non-consumable PurchaseBoost overload runs.
                case ShopWindowElementType.Small_3X_Magnet:
                    count = 3;
                    price = ApplicationContainer.Instance.GlobalConst.MAGNET_3X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_MAGNET_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + NonConsumableLevelBoostType.Magnet);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(NonConsumableLevelBoostType.Magnet, count, price);
                    };
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_MAGNET) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_NCBOOST_LEVEL[NonConsumableLevelBoostType.Magnet];
                    }
                    break;
                case ShopWindowElementType.Small_5X_Magnet:
                    count = 5;
                    price = ApplicationContainer.Instance.GlobalConst.MAGNET_5X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_MAGNET_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + NonConsumableLevelBoostType.Magnet);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(NonConsumableLevelBoostType.Magnet, count, price);
                    };
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_MAGNET) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_NCBOOST_LEVEL[NonConsumableLevelBoostType.Magnet];
                    }
                    else if(ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive)
                    {
                        SetBoostSaleBadge(true, ApplicationContainer.Instance.GlobalConst.MAGNET_BOOST_DISCOUNT_VALUE);
                    }
                    EnableSpecialDecorationIfNeeded(0);
                    break;
                case ShopWindowElementType.Small_10X_Magnet:
                    count = 10;
                    price = ApplicationContainer.Instance.GlobalConst.MAGNET_10X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_MAGNET_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + NonConsumableLevelBoostType.Magnet);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(NonConsumableLevelBoostType.Magnet, count, price);
                    };
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_MAGNET) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_NCBOOST_LEVEL[NonConsumableLevelBoostType.Magnet];
                    }
                    else
                    {
                        SetBoostSaleBadge(true, ApplicationContainer.Instance.GlobalConst.MAGNET_BOOST_DISCOUNT_VALUE);
                    }
                    EnableSpecialDecorationIfNeeded(4);
                    break;
                // Time-freeze bundles are consumable: the label enum is
                // ConsumableLevelBoostType.FreezeTime, and the gate level comes from
                // TUTOR_CBOOST_LEVEL.
                case ShopWindowElementType.Small_3X_TimeFreeze:
                    count = 3;
                    price = ApplicationContainer.Instance.GlobalConst.TIMEFREEZE_3X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_TIMEFREEZE_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + ConsumableLevelBoostType.FreezeTime);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(ConsumableLevelBoostType.FreezeTime, count, price);
                    };
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_TIMEFREEZE) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_CBOOST_LEVEL[ConsumableLevelBoostType.FreezeTime];
                    }
                    break;
                case ShopWindowElementType.Small_5X_TimeFreeze:
                    count = 5;
                    price = ApplicationContainer.Instance.GlobalConst.TIMEFREEZE_5X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_TIMEFREEZE_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + ConsumableLevelBoostType.FreezeTime);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(ConsumableLevelBoostType.FreezeTime, count, price);
                    };
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_TIMEFREEZE) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_CBOOST_LEVEL[ConsumableLevelBoostType.FreezeTime];
                    }
                    else if (ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive)
                    {
                        SetBoostSaleBadge(true, ApplicationContainer.Instance.GlobalConst.TIME_FREEZE_BOOST_DISCOUNT_VALUE);
                    }

                    EnableSpecialDecorationIfNeeded(2);
                    break;
                case ShopWindowElementType.Small_10X_TimeFreeze:
                    count = 10;
                    price = ApplicationContainer.Instance.GlobalConst.TIMEFREEZE_10X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_TIMEFREEZE_NAME);
                    productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + ConsumableLevelBoostType.FreezeTime);
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(ConsumableLevelBoostType.FreezeTime, count, price);
                    };
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_TIMEFREEZE) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_CBOOST_LEVEL[ConsumableLevelBoostType.FreezeTime];
                    }
                    else
                    {
                        SetBoostSaleBadge(true, ApplicationContainer.Instance.GlobalConst.TIME_FREEZE_BOOST_DISCOUNT_VALUE);
                    }
                    EnableSpecialDecorationIfNeeded(3);
                    break;
                case ShopWindowElementType.Small_3X_Wildcard:
                    count = 3;
                    price = ApplicationContainer.Instance.GlobalConst.WILD_CARD_3X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_WILDCARD_NAME);
                    // The header key depends on the experiment flag: when it is active the key
                    // becomes "common/boost_TrippleWildcard_alternative", otherwise
                    // "common/boost_TrippleWildcard". The same choice repeats in the 5X and 10X
                    // wildcard cases.
                    if (ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive)
                    {
                        productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + NonConsumableLevelBoostType.TrippleWildcard + "_alternative");
                    }
                    else
                    {
                        productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + NonConsumableLevelBoostType.TrippleWildcard);
                    }
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(NonConsumableLevelBoostType.TrippleWildcard, count, price);
                    };
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_TRIPPLEWILD) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_NCBOOST_LEVEL[NonConsumableLevelBoostType.TrippleWildcard];
                    }
                    break;
                case ShopWindowElementType.Small_5X_Wildcard:
                    count = 5;
                    price = ApplicationContainer.Instance.GlobalConst.WILD_CARD_5X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_WILDCARD_NAME);
                    if (ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive)
                    {
                        productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + NonConsumableLevelBoostType.TrippleWildcard + "_alternative");
                    }
                    else
                    {
                        productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + NonConsumableLevelBoostType.TrippleWildcard);
                    }
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(NonConsumableLevelBoostType.TrippleWildcard, count, price);
                    };
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_TRIPPLEWILD) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_NCBOOST_LEVEL[NonConsumableLevelBoostType.TrippleWildcard];
                    }
                    else if (ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive)
                    {
                        SetBoostSaleBadge(true, ApplicationContainer.Instance.GlobalConst.WILD_CARD_BOOST_DISCOUNT_VALUE);
                    }

                    EnableSpecialDecorationIfNeeded(3);
                    break;
                case ShopWindowElementType.Small_10X_Wildcard:
                    count = 10;
                    price = ApplicationContainer.Instance.GlobalConst.WILD_CARD_10X_PRICE;
                    iconSprite = ApplicationContainer.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(ApplicationContainer.Instance.GlobalConst.ICON_WILDCARD_NAME);
                    if (ApplicationContainer.Instance.FeatureConfigManager.Config.IsBoosterSettingsExperimentActive)
                    {
                        productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + NonConsumableLevelBoostType.TrippleWildcard + "_alternative");
                    }
                    else
                    {
                        productLabelLocKey = I2.Loc.LocalizationManager.GetTranslation("common/boost_" + NonConsumableLevelBoostType.TrippleWildcard);
                    }
                    purchaseProcess = () =>
                    {
                        PurchaseBoost(NonConsumableLevelBoostType.TrippleWildcard, count, price);
                    };
                    if (ApplicationContainer.Instance.DataBaseHolder.GameState
                        .HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_TRIPPLEWILD) == false)
                    {
                        canBuy = false;
                        tutorialLevelNumber = ApplicationContainer.Instance.GlobalConst.TUTOR_NCBOOST_LEVEL[NonConsumableLevelBoostType.TrippleWildcard];
                    }
                    else
                    {
                        SetBoostSaleBadge(true, ApplicationContainer.Instance.GlobalConst.WILD_CARD_BOOST_DISCOUNT_VALUE);
                    }
                    EnableSpecialDecorationIfNeeded(1);
                    break;
            }

            // From here on rendering is shared by all types; a type with no case, or DummyElement,
            // assigns a null sprite here.
            m_mainImage.sprite = iconSprite;
            m_headerText.text = productLabelLocKey;
            // Must come after m_type is set, because UpdateCount picks the boost count from
            // m_type.
            UpdateCount();

            // Replaces any closure from an earlier Initialize, so a reused tile buys only its
            // current bundle.
            m_onClick = purchaseProcess;

            
            // Locked rendering. The price and quantity are still shown, but greyed, and the buy
            // graphic is removed.
            if (!canBuy)
            {
                m_button.interactable = false;
                m_closedRibbonObject.SetActive(true);
          
                string levelLocalizedMessage = I2.Loc.LocalizationManager.GetTranslation("common/reach_level_text");
                // Shows the translated text and the level plus one; for example, a
                // tutorialLevelNumber of 4 displays as "<translated text> 5".
                m_reachLevelText.text = string.Format("{0} {1}", levelLocalizedMessage, tutorialLevelNumber+1);

                //prevent from buying
                m_buyButtonImage.gameObject.SetActive(false);

                //add black-white material on icons
                m_crystalIcon.material = ApplicationContainer.Instance.UIController.BWMaterial;
                // The icon, its backing image and the crystal icon all share the controller's
                // black-and-white material, so the whole tile looks disabled.
                m_mainImage.material = ApplicationContainer.Instance.UIController.BWMaterial;
                m_boosterBackImage.material = ApplicationContainer.Instance.UIController.BWMaterial;

                //grey the text
                m_multiplierText.text = string.Format("<material=\"nrkis - OutlineGray\">x{0}", count);
                m_counterTextLabel.fontMaterial = m_darkGreyTextMaterial;
                // Uses TextMeshPro's rich-text material tag to draw the price with the named
                // material preset; the quantity line above uses the same tag, for example "x5" for
                // a 5X bundle.
                m_priceText.text = string.Format("<material=\"nrkis - OutlineGray\">{0}", price);
            }
            else
            {
                // Normal rendering: for a 10X bundle the quantity reads "x10", and the price is
                // the plain integer from GlobalConst.
                m_multiplierText.text = string.Format("x{0}", count);
                m_priceText.text = price.ToString();
            }
        }

        /// <summary>
        /// Forwards the per-type literal index from Initialize to the decoration handler; the
        /// handler alone decides whether anything is shown.
        /// </summary>
        private void EnableSpecialDecorationIfNeeded(int index)
        {
            m_decorationHandler.CheckForEventActiveByIndex(index);
        }

        /// <summary>
        /// Turning the badge off hides it and sets the header's anchored x to 0 while keeping its
        /// y. Turning it on passes 38 to the SetLeft extension on the header's RectTransform and
        /// writes the badge text. For example, a discountValue of 20 gives "-20%". Every call in
        /// this class that passes true also passes a discount value.
        /// </summary>
        private void SetBoostSaleBadge(bool isActive, int discountValue = 0)
        {
            m_saleBadge.SetActive(isActive);

            if (!isActive)
            {
                // Undoes the SetLeft shift from an earlier badge-on call, so a tile initialized
                // again without a badge gets its header back at x 0.
                m_headerText.rectTransform.anchoredPosition = new Vector2(0f, m_headerText.rectTransform.anchoredPosition.y);
                return;
            }
            m_headerText.rectTransform.SetLeft(38);
            string discountString = string.Format("-{0}%", discountValue);
            m_saleBadgeText.text = discountString;
        }

        /// <summary>
        /// Reads the owned count for the boost matching m_type from the profile store and writes it
        /// to the counter label. Types with no branch, such as DummyElement, show 0. It runs once
        /// from Initialize and again on every inventory-counter event.
        /// </summary>
        private void UpdateCount()
        {
            int counter = 0;
            switch (m_type)
            {
                case ShopWindowElementType.Small_5X_Hint:
                case ShopWindowElementType.Small_10X_Hint:
                case ShopWindowElementType.Small_3X_Hint:
                    counter = ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.Hint);
                    break;
                case ShopWindowElementType.Small_5X_LineHint:
                case ShopWindowElementType.Small_10X_LineHint:
                case ShopWindowElementType.Small_3X_LineHint:
                    counter = ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.LineHint);
                    break;
                case ShopWindowElementType.Small_5X_AddTime:
                case ShopWindowElementType.Small_10X_AddTime:
                case ShopWindowElementType.Small_3X_AddTime:
                    counter = ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.AddTime);
                    break;
                case ShopWindowElementType.Small_5X_TimeFreeze:
                case ShopWindowElementType.Small_10X_TimeFreeze:
                case ShopWindowElementType.Small_3X_TimeFreeze:
                    counter = ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(ConsumableLevelBoostType.FreezeTime);
                    break;
                case ShopWindowElementType.Small_5X_Wildcard:
                case ShopWindowElementType.Small_10X_Wildcard:
                case ShopWindowElementType.Small_3X_Wildcard:
                    counter = ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.TrippleWildcard);
                    break;
                case ShopWindowElementType.Small_5X_DoubleScore:
                case ShopWindowElementType.Small_10X_DoubleScore:
                case ShopWindowElementType.Small_3X_DoubleScore:
                    counter = ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.DoubleScore);
                    break;
                case ShopWindowElementType.Small_5X_Magnet:
                case ShopWindowElementType.Small_10X_Magnet:
                case ShopWindowElementType.Small_3X_Magnet:
                    counter = ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(NonConsumableLevelBoostType.Magnet);
                    break;
                // Both MaxCombo bundles leave the counter at 0, even though their purchase adds to
                // the AddTime count.
                case ShopWindowElementType.Small_5X_MaxCombo:
                    break;
                case ShopWindowElementType.Small_10X_MaxCombo:
                    break;
                // OneAddTime and OneMagnet are listed here only to leave the counter at 0;
                // Initialize's switch has no case for them.
                case ShopWindowElementType.OneAddTime:
                    break;
                case ShopWindowElementType.OneMagnet:
                    break;
            }

            SetCounterText(counter);
        }

        /// <summary>
        /// Joins the translated label and the number with one space; for example, an owned count of
        /// 7 shows "&lt;label&gt; 7".
        /// </summary>
        private void SetCounterText(int currentCount)
        {
            string translatedLabel = I2.Loc.LocalizationManager.GetTranslation(LOCALIZED_LABEL_TEXT);
            m_counterTextLabel.text = string.Format("{0} {1}", translatedLabel, currentCount);
        }

        /// <summary>
        /// Runs the closure Initialize stored; m_onClick starts out null, so Initialize has to have
        /// run first.
        /// </summary>
        public void OnButtonClick()
        {
            m_onClick.Invoke();
        }

        /// <summary>
        /// Removes the UpdateCount subscription, so the global event holder stops calling into a
        /// destroyed tile.
        /// </summary>
        private void OnDestroy()
        {
            UninitEvents();
        }

        /// <summary>
        /// Purchase for consumable boosters. DebitCrystal's boolean result decides the path. On
        /// success, the bought count is added to the stored count, the reward is registered with
        /// m_type, the purchased-reward display is shown, and the caller's callback runs. On
        /// failure, the shop window opens on the crystal tab. Either way the inventory event fires,
        /// so all subscribed tiles refresh their counts.
        /// </summary>
        private void PurchaseBoost(ConsumableLevelBoostType type, int count, int price)
        {
            if (ApplicationContainer.Instance.DataBaseHolder.Profiles.DebitCrystal(price))
            {
                // Read-modify-write on the stored count: owning 2 and buying a 5X bundle stores 7.
                ApplicationContainer.Instance.DataBaseHolder.Profiles.SetBoostCount(type, ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(type) + count);
                // The reward is registered with the tile's element type, not with the boost enum,
                // so the reward handler sees which bundle was bought.
                ApplicationContainer.Instance.RewardClaimHandler.RegisterNewShopReward(m_type, false);
                ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Purchased, null);
                m_onBuyItem?.Invoke();
            }
            else
            {
                ApplicationContainer.Instance.EventHolder.ShowShopWindow(ShopWindow.ShopWindowTab.CrystalTab, false, null, true);
            }
            // Outside the if, so counts refresh after a failed debit too.
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
        }

        /// <summary>
        /// Same steps as the consumable overload. Two overloads exist because consumable and
        /// non-consumable boosts are separate enums, each with its own GetBoostCount and
        /// SetBoostCount overload.
        /// </summary>
        private void PurchaseBoost(NonConsumableLevelBoostType type, int count, int price)
        {
            if (ApplicationContainer.Instance.DataBaseHolder.Profiles.DebitCrystal(price))
            {
                // Adds the bundle to the non-consumable count; for example, owning 0 Magnets and
                // buying a 10X bundle stores 10.
                ApplicationContainer.Instance.DataBaseHolder.Profiles.SetBoostCount(type, ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCount(type) + count);
                ApplicationContainer.Instance.RewardClaimHandler.RegisterNewShopReward(m_type, false);
                ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Purchased, null);
                m_onBuyItem?.Invoke();
            }
            else
            {
                // The failure path is the same as in the consumable overload: the shop window
                // opens on the crystal tab without changing any count.
                ApplicationContainer.Instance.EventHolder.ShowShopWindow(ShopWindow.ShopWindowTab.CrystalTab, false, null, true);
            }
            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();
        }

        /// <summary>
        /// Hands the serialized canvas group to callers that work through IShopWindowElement.
        /// </summary>
        public CanvasGroup GetCanvasGroup()
        {
            return m_canvasGroup;
        }

        /// <summary>
        /// Explicit interface member that forwards to the Component's own gameObject, so the
        /// interface can expose it without a second property on the class.
        /// </summary>
        GameObject IShopWindowElement.gameObject => gameObject;
    }
}
