/*
 * Base class for the booster purchase window's controllers, holding the parts shared by the
 * consumable and non-consumable variants. Initialize subscribes to two EventHolder events and two
 * button clicks, then fills the crystal counter, and Dispose removes those same handlers. While
 * subscribed, inventory changes refresh the crystal text and an external event toggles whether the
 * close button takes clicks. Subclasses supply Show, Close and the close-button reaction, and can
 * reuse the no-ads dialog.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.PurchaseBoostWindow.Model;
using Assets.Scripts.UI.Window.ShopWindow;
using I2.Loc;
using TMPro;
using UnityEngine.Events;

namespace Assets.Scripts.UI.Window.PurchaseBoostWindow.Controller
{
    public abstract class AbstractPurchaseBoosterController : IPurchaseBoosterController
    {
        #region Dependencies

        private readonly IPurchaseBoostViewModel m_viewModel;
        private readonly EventHolder m_eventHolder;

        #endregion

        #region Constructor

        protected AbstractPurchaseBoosterController(IPurchaseBoostViewModel viewModel, EventHolder eventHolder)
        {
            m_viewModel = viewModel;
            m_eventHolder = eventHolder;
        }

        #endregion

        #region Interface Implementations

        /// <summary>
        /// Events and buttons are wired before the first count update, so any later inventory
        /// change also lands in the crystal text.
        /// </summary>
        public virtual void Initialize()
        {
            InitEvents();
            InitializeButtons();
            UpdateCrystalCount();
        }

        /// <summary>
        /// Removes exactly the handlers Initialize added, so a controller that is initialized again
        /// later does not fire its callbacks twice.
        /// </summary>
        public virtual void Dispose()
        {
            DisposeEvents();
            DisposeButtons();
        }

        public abstract void Show();
        public abstract void Close();
        public abstract void OnCloseButtonClick();

        #endregion

        #region Protected Methods
        protected void ShowNoAdsMessage()
        {
            var message = LocalizationManager.GetTranslation("common/no_adCharges_message");
            var header = LocalizationManager.GetTranslation("common/no_ads_header");
            // The dialog gets no callbacks, so it only informs the player.
            Singleton<ApplicationContainer>.Instance.UIController.ShowMessageDialog(message, header, null, null);
        }
        #endregion

        #region Private Methods

        private void InitEvents()
        {
            m_eventHolder.OnInventoryCounterChangedEvent += UpdateCrystalCount;
            m_eventHolder.OnChangeBoosterLandingCloseButtonIntractableStatusEvent += ChangeCloseButtonIntractableStatus;
        }

        private void InitializeButtons()
        {
            m_viewModel.CrystalShopButton.onClick.AddListener(OnCrystalShopButtonClick);
            // The close button routes to the abstract handler, so each subclass decides what
            // closing means.
            m_viewModel.CloseButton.onClick.AddListener(OnCloseButtonClick);
        }

        private void DisposeEvents()
        {
            // A missing event holder skips only the event unsubscription; button listeners are
            // still removed afterwards.
            if (m_eventHolder == null)
            {
                return;
            }
            
            m_eventHolder.OnInventoryCounterChangedEvent -= UpdateCrystalCount;
            m_eventHolder.OnChangeBoosterLandingCloseButtonIntractableStatusEvent -= ChangeCloseButtonIntractableStatus;
        }

        private void DisposeButtons()
        {
            m_viewModel.CrystalShopButton.onClick.RemoveListener(OnCrystalShopButtonClick);
            m_viewModel.CloseButton.onClick.RemoveListener(OnCloseButtonClick);
        }

        private void OnCrystalShopButtonClick()
        {
            m_eventHolder.ShowShopWindow(ShopWindow.ShopWindow.ShopWindowTab.CrystalTab, false, null, true);
        }

        private void UpdateCrystalCount()
        {
            // Reads the value from the current profile every time, so the text always shows the
            // stored amount rather than a cached one.
            var count = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount;
            m_viewModel.CrystalCountText.text = $"{count}";
        }

        private void ChangeCloseButtonIntractableStatus(bool isActive)
        {
            // Toggling raycastTarget blocks or allows taps on the close button without hiding it
            // or changing how it looks.
            m_viewModel.CloseButton.image.raycastTarget = isActive;
        }
        #endregion

    }
}
