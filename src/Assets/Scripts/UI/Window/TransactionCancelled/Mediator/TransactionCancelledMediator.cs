/*
 * Fills a cancelled-purchase window: it shows the sprite for the product ID held in shared runtime
 * data, sizes that image and prints the current profile's crystal count. The window passes its
 * view model through SetModel, calls SetUpWindow on each show and routes its close button to
 * OnCloseButtonClick, which raises the window-close event and plays the click sound.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.TransactionCancelled.RuntimeData;
using Assets.Scripts.UI.Window.TransactionCancelled.ViewModel;
using UnityEngine;

namespace Assets.Scripts.UI.Window.TransactionCancelled.Mediator
{
    public class TransactionCancelledMediator : ITransactionCancelledMediator
    {
        private readonly EventHolder m_eventHolder;
        private readonly TransactionCancelledRuntimeData m_runtimeData;
        private readonly DataBaseHolder m_dataBaseHolder;

        private ITransactionCancelledViewModel m_viewModel;

        public TransactionCancelledMediator(EventHolder eventHolder, TransactionCancelledRuntimeData runtimeData, DataBaseHolder dataBaseHolder)
        {
            m_eventHolder = eventHolder;
            m_runtimeData = runtimeData;
            m_dataBaseHolder = dataBaseHolder;
        }

        public void SetModel(IViewModel viewModel)
        {
            // The as cast leaves m_viewModel null when given another view model type, and
            // SetUpWindow and OnCloseButtonClick both rely on it being set.
            m_viewModel = viewModel as ITransactionCancelledViewModel;
        }

        public void SetUpWindow()
        {
            SetCurrentImage();
            UpdateCrystalCounterText();
        }

        public void OnCloseButtonClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow,true);
            Singleton<ApplicationContainer>.Instance.AudioController.OnButtonClickSound();
        }
        
        /// <summary>
        /// Maps each of twelve known product IDs to Products indexes 0 to 11 in switch order; any
        /// other ID, null included, gets index 12, so the inspector list needs at least thirteen
        /// sprites in that order.
        /// </summary>
        private Sprite GetImage(string id)
        {
            switch (id)
            {
                case "com.garraren.hiddenverse.crystal_1":
                    return m_viewModel.Products[0];
                case "com.garraren.hiddenverse.crystal_2":
                    return m_viewModel.Products[1];
                case "com.garraren.hiddenverse.crystal_3":
                    return m_viewModel.Products[2];
                case "com.garraren.hiddenverse.crystal_4":
                    return m_viewModel.Products[3];
                case "com.garraren.hiddenverse.crystal_5":
                    return m_viewModel.Products[4];
                case "com.garraren.hiddenverse.crystal_6":
                    return m_viewModel.Products[5];
                case "com.garraren.hiddenverse.apprenticepack.new2":
                    return m_viewModel.Products[6];
                case "com.garraren.hiddenverse.adeptpack.new":
                    return m_viewModel.Products[7];
                case "com.garraren.hiddenverse.archmagepack.new":
                    return m_viewModel.Products[8];
                case "com.garraren.hiddenverse.expertpack.new":
                    return m_viewModel.Products[9];
                case "com.garraren.hiddenverse.masterpack.new2":
                    return m_viewModel.Products[10];
                case "com.garraren.hiddenverse.beginnersoffer.new":
                    return m_viewModel.Products[11];
                default:
                    return m_viewModel.Products[12];
            }
        }
        
        private void SetCurrentImage()
        {
            m_viewModel.ProductImage.sprite = GetImage(m_runtimeData.ProductID);
            // FindShapeBorder reports the sprite's shape bounds in min and max, and only their
            // vertical extent is used below.
            Singleton<ApplicationContainer>.Instance.Utility.GeometricAnalysis.FindShapeBorder(m_viewModel.ProductImage.sprite,
                out Vector2 min, out Vector2 max);
            m_viewModel.ProductImage.SetNativeSize();
            // Scale is 1.77 divided by twice that vertical extent, applied after SetNativeSize so
            // it multiplies the native size; for an extent of 0.59 the scale is 1.77 / 1.18 = 1.5
            // on every axis.
            m_viewModel.ProductImage.transform.localScale = Vector3.one * (1.77f / ((2f) * (max.y - min.y)));
        }

        private void UpdateCrystalCounterText()
        {
            m_viewModel.CrystalCountText.text = m_dataBaseHolder.Profiles.CurrentProfile.CristalCount.ToString();
        }
    }
}
