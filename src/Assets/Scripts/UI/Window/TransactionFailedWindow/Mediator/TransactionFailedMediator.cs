/*
 * Fills a failed-purchase window the same way as the cancelled one: SetUpWindow picks the sprite
 * for the product ID in runtime data, scales it from its vertical shape bounds and shows the
 * profile's crystal count. SetModel must run first with a TransactionFailed view model, and
 * OnCloseButtonClick raises the window-close event and plays the click sound.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.TransactionFailedWindow.RuntimeData;
using Assets.Scripts.UI.Window.TransactionFailedWindow.ViewModel;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.TransactionFailedWindow.Mediator
{
    public class TransactionFailedMediator : ITransactionFailedMediator
    {
        private readonly EventHolder m_eventHolder;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly ITransactionFailedRuntimeData m_runtimeData;
        private ITransactionFailedViewModel m_viewModel;

        public TransactionFailedMediator(EventHolder eventHolder, DataBaseHolder dataBaseHolder, ITransactionFailedRuntimeData runtimeData)
        {
            m_eventHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
            m_runtimeData = runtimeData;
        }

        public void SetModel(IViewModel viewModel)
        {
            // A view model of another type leaves m_viewModel null for every later call.
            m_viewModel = viewModel as ITransactionFailedViewModel;
        }

        public void SetUpWindow()
        {
            // The sprite is assigned before FindShapeBorder reads it back from the image, so the
            // bounds belong to the new sprite.
            m_viewModel.ProductImage.sprite = GetImage(m_runtimeData.ProductID);
            Singleton<ApplicationContainer>.Instance.Utility.GeometricAnalysis.FindShapeBorder(m_viewModel.ProductImage.sprite,
                out Vector2 min, out Vector2 max);
            m_viewModel.ProductImage.SetNativeSize();
            // After SetNativeSize the scale becomes 1.77 over twice the vertical extent from
            // FindShapeBorder; an extent of 0.885 gives exactly 1.0, and a smaller extent enlarges
            // the image.
            m_viewModel.ProductImage.transform.localScale = Vector3.one * (1.77f / ((2f) * (max.y - min.y)));
            UpdateCrystalCounterText();
        }

        public void OnCloseButtonClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow,true);
            Singleton<ApplicationContainer>.Instance.AudioController.OnButtonClickSound();
        }

        /// <summary>
        /// Twelve known IDs map in order to Products indexes 0 to 11; every other ID, including
        /// null, falls to index 12, so the list needs at least thirteen sprites.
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

        private void UpdateCrystalCounterText()
        {
            // Reads the count from the current profile at call time; within this class it changes
            // only when SetUpWindow runs again.
            m_viewModel.CrystalCountText.text = m_dataBaseHolder.Profiles.CurrentProfile.CristalCount.ToString();
        }
    }
}
