/*
 * Manages the optional pre-level booster ad block inside a level preview window. Initialize writes
 * the level number, model and start action into the shared PreLevelRunTimeData, which the
 * controller reads later. It then shows or hides the block and moves the play button to match. A
 * controller is created only when the feature is active. Show, ApplyPreLevelBoosters and Close
 * each check that condition again and forward to the controller, whose null-conditional calls
 * cover the case where none was created.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow
{
    public class LevelPreviewBoosterElement : MonoBehaviour
    {
        [SerializeField] private LevelPreviewBoostersViewModel m_viewModel;
        private LevelPreviewBoostersController m_controller;
        /// <summary>
        /// Exposes the booster button so the owning window can reach it.
        /// </summary>
        public UnityEngine.UI.Button LevelPreviewButton => m_viewModel.PreLevelBoosterButton;

        /// <summary>
        /// noEnergyAction is stored on the view model; the controller invokes it when the ad button
        /// is pressed without enough energy.
        /// </summary>
        public void Initialize(BaseWindow parentWindow, int currentLevel, LevelModel levelModel, Action onLevelStartAction, Action noEnergyAction)
        {
            m_viewModel.WindowParent = parentWindow;
            m_viewModel.CurrentLevel = currentLevel;
            m_viewModel.NoEnergyAction = noEnergyAction;
            Singleton<ApplicationContainer>.Instance.RunTimeDataHub.PreLevelRunTimeData.LevelNumber = currentLevel;
            Singleton<ApplicationContainer>.Instance.RunTimeDataHub.PreLevelRunTimeData.LevelModel = levelModel;
            Singleton<ApplicationContainer>.Instance.RunTimeDataHub.PreLevelRunTimeData.OnLevelStartAction = onLevelStartAction;

            // The check combines live config with the completed level count. When it fails, the
            // play button returns to its regular position, the block is hidden and m_controller
            // stays null.
            if (!IsPreLevelBoosterActive())
            {
                m_viewModel.PlayButtonRect.anchoredPosition = m_viewModel.RegularPlayButtonPosition;
                m_viewModel.ElementParentObject.SetActive(false);
                return;
            }

            m_viewModel.PlayButtonRect.anchoredPosition = m_viewModel.WithAdsPlayButtonPosition;
            m_viewModel.ElementParentObject.SetActive(true);
            InitializeController();
        }

        public void Show()
        {
            if (!IsPreLevelBoosterActive())
                return;

            // The price is written before the tutorial check so that the tutorial's "free" label
            // can overwrite it.
            SetupCrystalButton();
            CheckForTutorial();
            m_controller?.Update();
        }

        /// <summary>
        /// With the default true, the controller resets the collected booster count to 0 before
        /// granting, so nothing is granted; pass false to grant the collected boosters.
        /// </summary>
        public void ApplyPreLevelBoosters(bool hasDeclinedOffer = true)
        {
            if (!IsPreLevelBoosterActive())
                return;

            m_controller?.SetBoostersAndClearData(hasDeclinedOffer);
        }

        public void Close()
        {
            if (!IsPreLevelBoosterActive())
                return;

            m_controller?.Dispose();
        }

        public void DisableButtonADS(bool flag)
        {
        }

        private void InitializeController()
        {
            m_controller = new LevelPreviewBoostersController(m_viewModel);
            m_controller.Initialize();
        }

        private bool IsPreLevelBoosterActive()
        {
            return m_viewModel.IsABTestActive && m_viewModel.IsLevelEntryPassed;
        }

        private void CheckForTutorial()
        {
            // Runs only while the free-boost tutorial key is unsaved and the player has enough
            // energy to start the level.
            if (!m_viewModel.IsTutorialPassed && Singleton<ApplicationContainer>.Instance.EnergyController.CanLoadLevel)
            {
                m_viewModel.CrystalIcon.SetActive(false);
                m_viewModel.CrystalPriceText.text = LocalizationManager.GetTranslation("common/free_exclamation");
                // The text is inset 10 on both sides to use the space left by the hidden crystal
                // icon.
                m_viewModel.CrystalPriceText.rectTransform.SetLeft(10);
                m_viewModel.CrystalPriceText.rectTransform.SetRight(10);
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(
                    TutorialTriggerType.Start, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_FREE_BOOST_ADS, 0);
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform> { m_viewModel.PreLevelBoosterButton.transform });
            }
        }

        private void SetupCrystalButton()
        {
            int crystalCount = Singleton<ApplicationContainer>.Instance.GlobalConst.CRYSTAL_PLACEMENT_PRICES[CrystalPlacementType.PrelevelBoostHint];
            m_viewModel.CrystalPriceText.text = $"{crystalCount}";
        }
    }
}
