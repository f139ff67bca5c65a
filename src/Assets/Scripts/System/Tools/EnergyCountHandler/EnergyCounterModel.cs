/*
 * Holds the energy counter's UI references (progress bar rect, counter text, infinity sign image)
 * and the fixed display constants that EnergyUpdateCountHandler reads: full bar width, the two
 * text colors, the preview and fade delays, and the fade duration.
 */
using Assets.Scripts.System.Application;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.System.Tools.EnergyCountHandler
{
    public class EnergyCounterModel
    {
        private readonly RectTransform m_energyProgressRect;
        private readonly TextMeshProUGUI m_energyCounterText;
        private readonly Image m_infinityEnergySignImage;
        /// <summary>
        /// Width of the full progress bar; the handler multiplies it by current/max energy and uses
        /// it unscaled whenever energy is unlimited or above max.
        /// </summary>
        public readonly float ENERGY_BAR_WIDTH = 116f;
        public RectTransform EnergyProgressRect => m_energyProgressRect;
        public TextMeshProUGUI EnergyCounterText => m_energyCounterText;
        public Image InfinityEnergySignImage => m_infinityEnergySignImage;
        /// <summary>
        /// RegularTextColor and HiddenTextColor differ only in alpha (1 versus 0); the handler
        /// switches between views by changing alpha.
        /// </summary>
        public Color RegularTextColor => new Color(255f, 255f, 255f, 1f);
        public Color HiddenTextColor => new Color(255f, 255f, 255f, 0f);
        /// <summary>
        /// Each read of these properties creates a new WaitForSeconds instance.
        /// </summary>
        public WaitForSeconds DelayBetweenFadeAnimation => new WaitForSeconds(0.4f);
        public WaitForSeconds DelayForEnergyPreview => new WaitForSeconds(5);
        public float FadeAnimationDuration => 0.4f;
        public EnergyCounterModel(RectTransform energyProgressRect, TextMeshProUGUI energyCounterText, Image infinityEnergySignImage)
        {
            m_energyProgressRect = energyProgressRect;
            m_energyCounterText = energyCounterText;
            m_infinityEnergySignImage = infinityEnergySignImage;
        }
    }
}
