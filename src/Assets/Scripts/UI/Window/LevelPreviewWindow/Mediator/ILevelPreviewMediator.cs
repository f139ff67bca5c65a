/*
 * Mediator contract for the level preview window. It covers setup and display, closing, play and
 * boost selection, energy and crystal clicks, mode and modifier clicks, tutorial switching,
 * inventory and energy refresh, level loading and event completion.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.DataBase.Models.UnlimBoosters;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow.Mediator
{
    public interface ILevelPreviewMediator : IMediator
    {
        void SetUpWindow();
        void DisplayWindow();
        void WindowCloseAction();
        void OnOkButtonClick();
        void OnChooseBoostClick(int type);
        void OnEnergyButtonClick();
        void OnCrystalButtonClick();
        void OnCloseButtonClick();
        /// <summary>
        /// OnModeButtonClick and OnModifierButtonClick take an index, while OnChooseBoostClick
        /// takes an int type.
        /// </summary>
        void OnModeButtonClick(int index);
        void OnModifierButtonClick(int index);
        void SwitchTutorialObjects(string name, int index, bool isActive);
        void UpdateInventory();
        void UpdateEnergyCount();
        void LoadLevel();
        /// <summary>
        /// DoEnergyBarAnimation takes an onFinish callback and a Button, so follow-up work belongs
        /// in the callback.
        /// </summary>
        void DoEnergyBarAnimation(Action onFinish, Button button);
        void AddNonConsumable(NonConsumableLevelBoostType boost);
        void ShowTutorial();
        void CheckForUnlimitedBoosters(IUnlimPreLevelBoostModel typPreLevel);
        void FinishEvent();
        void HandleNewEnergyValueAdd();
    }
}
