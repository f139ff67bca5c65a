/*
 * Lets the player tune two bot coefficients of a level with sliders and then continue. Initialize
 * copies the level model's BotSpeedCoef and BotWaitCoef into the sliders. The change handlers
 * write slider values straight back into that same model object. The OK button closes the window
 * before running the stored callback.
 */
namespace Assets.Scripts.UI.Window.BotDifficulty
{
    using Assets.Scripts.System.Application;
    using Assets.Scripts.System.DataBase.Models.Level;
    using global::System;
    using UnityEngine.UI;

    public class BotDifficulty : ObjectWindow
    {
        // Fields
        [UnityEngine.SerializeField]
        private Slider m_speedSlider;
        [UnityEngine.SerializeField]
        private Slider m_troubleSlider;
        private LevelModel m_currentLevelModel;
        private Action m_onFinish;

        // Methods
        public void Initialize(LevelModel levelModel, Action onFinish)
        {
            base.Initialize();
            // The model is stored before the slider values are assigned, because setting
            // Slider.value fires its change event, and any handler wired to it then writes to this
            // model rather than a stale or null one.
            this.m_currentLevelModel = levelModel;
            this.m_speedSlider.value = this.m_currentLevelModel.BotSpeedCoef;
            this.m_troubleSlider.value = this.m_currentLevelModel.BotWaitCoef;
            this.m_onFinish = onFinish;
        }

        public void OnGoToOptionsClick()
        {
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.BOT_NEED_SHOW_ARROW, 1);
            ApplicationContainer.Instance.EventHolder.OnSettingButtonClick();
        }

        public void OnOkButtonClick()
        {
            ApplicationContainer.Instance.EventHolder.OnWindowClose(this, true);
            if (this.m_onFinish != null)
            {
                this.m_onFinish();
            }
        }

        public void OnSpeedChange()
        {
            this.m_currentLevelModel.BotSpeedCoef = this.m_speedSlider.value;
        }

        public void OnTroubleChange()
        {
            this.m_currentLevelModel.BotWaitCoef = this.m_troubleSlider.value;
        }
    }
}
