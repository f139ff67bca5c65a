/*
 * Keeps the energy counter widget up to date, running all of its timing on one shared
 * CoroutineRunner. With limited energy it shows "floor(energy)/max" and a bar sized by the ratio.
 * While energy is below max, a loop repeatedly cross-fades the text to a countdown of seconds to
 * the next restore and back. With unlimited energy it shows a full bar and the infinity sign,
 * which periodically fades to the remaining unlimited time. Initialize must be called before the
 * other methods, since they all dereference the model. ClearRoutines runs before every new cycle,
 * and m_isTogglingAnimation, set by MakeBackstage, blocks taps while a fade runs.
 */
using System;
using System.Collections;
using System.Tools.CoroutineHandler;
using Assets.Scripts.System.Application;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.System.Tools.EnergyCountHandler
{
    public class EnergyUpdateCountHandler
    {
        private const string END_TIME_TEXT = "--:--";
        
        private const int SECINMINUTE = 60;
        private EnergyCounterModel m_energyCounterModel;
        private Coroutine m_unlimitedEnergyRoutine;
        private Coroutine m_rechargeEnergyRoutine;
        private Coroutine m_togglingRoutine;
        private CoroutineRunner m_coroutineRunner;
        /// <summary>
        /// True only between the fade-out start and fade-in end inside MakeBackstage;
        /// ToggleEnergyView ignores calls while it is set.
        /// </summary>
        private bool m_isTogglingAnimation;
        private Tween m_twenText;
        private Tween m_twenImage;
        
        public EnergyUpdateCountHandler (CoroutineRunner coroutineRunner)
        {
            m_coroutineRunner = coroutineRunner;
        }

        /// <summary>
        /// Old coroutines and tweens are stopped before the model is swapped, so they cannot keep
        /// writing to the previous UI. The initial state is then drawn without starting any cycle.
        /// </summary>
        public void Initialize(EnergyCounterModel energyCounterModel)
        {
            ClearRoutines();
            m_energyCounterModel = energyCounterModel;
            ResetEnergyBar();
        }
        /// <summary>
        /// Redraws the counter from the controller's current state and restarts the matching cycle.
        /// UnlimitedEnergyCycle also calls it when unlimited energy ends.
        /// </summary>
        public void UpdateEnergyCount()
        {
            EnergyController energyController = ApplicationContainer.Instance.EnergyController;
            ClearRoutines();
            m_energyCounterModel.EnergyCounterText.color = m_energyCounterModel.RegularTextColor;
            if (ApplicationContainer.Instance.EnergyController.IsEnergyUnlimit())
            {
                m_energyCounterModel.InfinityEnergySignImage.gameObject.SetActive(true);
                m_energyCounterModel.EnergyProgressRect.sizeDelta = new Vector2(m_energyCounterModel.ENERGY_BAR_WIDTH,
                    m_energyCounterModel.EnergyProgressRect.sizeDelta.y);
                m_energyCounterModel.EnergyCounterText.text = string.Empty;
                // The sign starts transparent, but UnlimitedEnergyCycle sets it opaque as soon as
                // it begins.
                m_energyCounterModel.InfinityEnergySignImage.color = m_energyCounterModel.HiddenTextColor;
                m_unlimitedEnergyRoutine = m_coroutineRunner.StartCoroutine(UnlimitedEnergyCycle());
            }
            else
            {
                m_energyCounterModel.InfinityEnergySignImage.gameObject.SetActive(false);
                m_energyCounterModel.EnergyCounterText.gameObject.SetActive(true);
                var energyCount = energyController.UpdateCounter();
                var energyRatio = energyCount / energyController.MaxEnergy;
                {
                    m_energyCounterModel.EnergyCounterText.text =
                        $"{Mathf.Floor(energyCount)}/{energyController.MaxEnergy}";
                    // A ratio above 1 (energy over max) clamps the bar to full width instead of
                    // stretching past it.
                    if (energyRatio <= 1)
                    {
                        m_energyCounterModel.EnergyProgressRect.sizeDelta = new Vector2(
                            m_energyCounterModel.ENERGY_BAR_WIDTH * energyRatio,
                            m_energyCounterModel.EnergyProgressRect.sizeDelta.y);
                    }
                    else
                    {
                        m_energyCounterModel.EnergyProgressRect.sizeDelta = new Vector2(
                            m_energyCounterModel.ENERGY_BAR_WIDTH,
                            m_energyCounterModel.EnergyProgressRect.sizeDelta.y);
                    }
                }
                // At or above max no cycle is started, so the counter stays static until the next
                // update.
                if (energyCount < energyController.MaxEnergy)
                {
                    m_rechargeEnergyRoutine = m_coroutineRunner.StartCoroutine(RechargeEnergyCycle());
                }
            }
        }

        /// <summary>
        /// Switches the label between energy and time immediately instead of waiting for the
        /// periodic cycle. It does nothing during a fade, or when energy is limited and already
        /// full.
        /// </summary>
        public void ToggleEnergyView()
        {
            if (m_isTogglingAnimation || IsMaxEnergy())
            {
                return;
            }

            // This stops the periodic cycle; both toggle coroutines start it again when they
            // finish.
            ClearRoutines();
            if (ApplicationContainer.Instance.EnergyController.IsEnergyUnlimit())
            {
                m_togglingRoutine = m_coroutineRunner.StartCoroutine(ToggleUnlimitedEnergyView());
            }
            else
            { 
                m_togglingRoutine = m_coroutineRunner.StartCoroutine(ToggleLimitedEnergyView());
            }
        }

        private bool IsMaxEnergy()
        {
            EnergyController energyController = ApplicationContainer.Instance.EnergyController;
            bool isMaxEnergy = energyController.UpdateCounter() >= energyController.MaxEnergy;
            return !energyController.IsEnergyUnlimit() && isMaxEnergy;
        }
        
        private IEnumerator ToggleLimitedEnergyView()
        {
            EnergyController energyController = ApplicationContainer.Instance.EnergyController;
            // The branch depends on the time text containing a colon and the "n/max" energy text
            // not containing one. If time is showing it switches back to energy; otherwise it
            // shows time, counts down, then returns to energy.
            if (m_energyCounterModel.EnergyCounterText.text.Contains(":"))
            {
                yield return AnimateText(() => ShowEnergy(energyController.UpdateCounter()));
            }
            else
            {
                yield return AnimateText(() => ShowTime(GetSecondsToRestoreEnergy()));
                yield return CountTimeDown(GetSecondsToRestoreEnergy());
                yield return AnimateText(() => ShowEnergy(energyController.UpdateCounter()));
            }
            // The handle is stored so ClearRoutines can stop the restarted cycle; this toggle
            // coroutine then waits on it for as long as the cycle runs.
            yield return m_rechargeEnergyRoutine = m_coroutineRunner.StartCoroutine(RechargeEnergyCycle());
        }
        
        private IEnumerator ToggleUnlimitedEnergyView()
        {
            // A sign alpha below 1 means the time view is showing (or a fade is in progress), so
            // the toggle fades back to the sign; otherwise it shows the remaining unlimited time.
            if (m_energyCounterModel.InfinityEnergySignImage.color.a < 1f)
            {
                yield return MakeBackstage(ChangeTextAlpha(0f),
                    ChangeImageAlpha(1f));
            }
            else
            {
                yield return MakeBackstage(ChangeImageAlpha(0f),
                    ChangeTextAlpha (1f),
                    () => ShowTime(GetRemainedSecondsForUnlimitedEnergy()));
                yield return CountTimeDown(GetRemainedSecondsForUnlimitedEnergy());
                yield return MakeBackstage(ChangeTextAlpha(0f),
                    ChangeImageAlpha(1f));
            }
            // The restarted unlimited cycle is kept in m_rechargeEnergyRoutine, which
            // ClearRoutines stops along with the other two handles.
            yield return m_rechargeEnergyRoutine = m_coroutineRunner.StartCoroutine(UnlimitedEnergyCycle());
        }
        
        /// <summary>
        /// Each pass waits the preview delay, fades to the restore time, counts down at most five
        /// seconds, then fades back to energy. Energy is re-read each pass, and the loop ends once
        /// it reaches max.
        /// </summary>
        private IEnumerator RechargeEnergyCycle()
        {
            EnergyController energyController = ApplicationContainer.Instance.EnergyController;
            while (energyController.UpdateCounter() < energyController.MaxEnergy)
            {
                yield return m_energyCounterModel.DelayForEnergyPreview;
                yield return AnimateText(() => ShowTime(GetSecondsToRestoreEnergy()));
                yield return CountTimeDown(GetSecondsToRestoreEnergy());
                yield return AnimateText(() => ShowEnergy(energyController.UpdateCounter()));
            }
        }
        
        /// <summary>
        /// The sign is made opaque first, then the loop repeats the preview, time and back sequence
        /// while energy stays unlimited. When that ends, UpdateEnergyCount redraws the limited
        /// view, and its ClearRoutines stops everything on the runner.
        /// </summary>
        private IEnumerator UnlimitedEnergyCycle()
        {
            EnergyController energyController = ApplicationContainer.Instance.EnergyController;
            m_energyCounterModel.InfinityEnergySignImage.color = m_energyCounterModel.RegularTextColor;
            while (energyController.IsEnergyUnlimit())
            {
                yield return m_energyCounterModel.DelayForEnergyPreview;
                yield return MakeBackstage(ChangeImageAlpha(0f),
                    ChangeTextAlpha(1f),
                    () => ShowTime(GetRemainedSecondsForUnlimitedEnergy()));
                yield return CountTimeDown(GetRemainedSecondsForUnlimitedEnergy());
                yield return MakeBackstage(ChangeTextAlpha(0f),
                    ChangeImageAlpha(1f));
            }
            UpdateEnergyCount();
        }

        public void Dispose()
        {
            ClearRoutines();
        }

        /// <summary>
        /// Draws the limited view exactly as UpdateEnergyCount does, but starts no coroutine. In
        /// unlimited mode it then overrides that view with a full bar, empty text and a hidden,
        /// active sign.
        /// </summary>
        private void ResetEnergyBar()
        {
            EnergyController energyController = ApplicationContainer.Instance.EnergyController;
            m_energyCounterModel.EnergyCounterText.color = m_energyCounterModel.RegularTextColor;
            m_energyCounterModel.InfinityEnergySignImage.gameObject.SetActive(false);
            m_energyCounterModel.EnergyCounterText.gameObject.SetActive(true);
            var energyCount = energyController.UpdateCounter();
            var energyRatio = energyCount / energyController.MaxEnergy;
            m_energyCounterModel.EnergyCounterText.text =
                $"{Mathf.Floor(energyCount)}/{energyController.MaxEnergy}";
            if (energyRatio <= 1)
            {
                m_energyCounterModel.EnergyProgressRect.sizeDelta = new Vector2(
                    m_energyCounterModel.ENERGY_BAR_WIDTH * energyRatio,
                    m_energyCounterModel.EnergyProgressRect.sizeDelta.y);
            }
            else
            {
                m_energyCounterModel.EnergyProgressRect.sizeDelta = new Vector2(
                    m_energyCounterModel.ENERGY_BAR_WIDTH,
                    m_energyCounterModel.EnergyProgressRect.sizeDelta.y);
            }
            if (!energyController.IsEnergyUnlimit())
            {
                return;
            }
            m_energyCounterModel.InfinityEnergySignImage.gameObject.SetActive(true);
            m_energyCounterModel.EnergyProgressRect.sizeDelta = new Vector2(
                m_energyCounterModel.ENERGY_BAR_WIDTH,
                m_energyCounterModel.EnergyProgressRect.sizeDelta.y);
            m_energyCounterModel.EnergyCounterText.text = string.Empty;
            m_energyCounterModel.InfinityEnergySignImage.color = m_energyCounterModel.HiddenTextColor;
        }
        
        /// <summary>
        /// Besides the three stored handles, StopAllCoroutines halts every coroutine on the shared
        /// runner, including ones not held in these fields. Killing the tweens stops a fade in
        /// progress from changing alpha after its coroutine is gone.
        /// </summary>
        private void ClearRoutines()
        {
            if (m_togglingRoutine != null)
            {
                m_coroutineRunner.StopCoroutine(m_togglingRoutine);
            }
            
            if (m_unlimitedEnergyRoutine != null)
            {
                m_coroutineRunner.StopCoroutine(m_unlimitedEnergyRoutine);
            }
                
            if (m_rechargeEnergyRoutine != null)
            {
                m_coroutineRunner.StopCoroutine(m_rechargeEnergyRoutine);
            }

            m_coroutineRunner.StopAllCoroutines();
            if (m_twenImage != null)
            {
                m_twenImage.Kill();
            }
            if (m_twenText != null)
            {
                m_twenText.Kill();
            }
        }

        private void ShowTime (double seconds)
        {
            // Fractional seconds are truncated by the int cast, so 59.9 is formatted as 59.
            m_energyCounterModel.EnergyCounterText.text = Fmt.FmtInterval((int)seconds, false, true);
        }

        private void ShowEnergy (float energy)
        {
            float maxEnergyValue = ApplicationContainer.Instance.EnergyController.MaxEnergy;
            m_energyCounterModel.EnergyCounterText.text = $"{Mathf.Floor(energy)}/{maxEnergyValue}";
        }
        
        /// <summary>
        /// Shows at most five one-second ticks. Starting from 12 it shows 12, 11, 10, 9 and 8, then
        /// returns. Starting from 2.5 it shows three ticks (2, 1, 0 after truncation). Starting
        /// from 0 it returns at once without touching the text.
        /// </summary>
        private IEnumerator CountTimeDown (double seconds)
        {
            var iteration = 0;
            while (iteration < 5 && seconds > 0)
            {
                ShowTime(seconds);
                yield return new WaitForSeconds(1f);
                iteration++;
                seconds -= 1;
            }
        }

        private double GetSecondsToRestoreEnergy ()
        {
            return ApplicationContainer.Instance.EnergyController.LeftSecond;
        }

        private int GetRemainedSecondsForUnlimitedEnergy()
        {
            // Abs keeps the result non-negative, so an end time 30 seconds in the past also yields
            // 30.
            return (int) Mathf.Abs((float)(ApplicationContainer.Instance.EnergyController.GetUnlimEnergyEndTime() - ApplicationContainer.Instance.NTPDate.Date).TotalSeconds);
        }

        private IEnumerator ChangeImageAlpha (float endValue)
        { 
            // With no sign image, every coroutine on the runner is stopped and this fade ends
            // without tweening.
            if (m_energyCounterModel.InfinityEnergySignImage == null)
            {
                m_coroutineRunner.StopAllCoroutines();
                yield break;
            }
            m_twenImage = m_energyCounterModel.InfinityEnergySignImage
                .DOFade(endValue, m_energyCounterModel.FadeAnimationDuration);
            yield return m_twenImage.WaitForCompletion();
        }

        private IEnumerator ChangeTextAlpha (float endValue)
        {
            m_twenText = m_energyCounterModel.EnergyCounterText
                .DOFade(endValue, m_energyCounterModel.FadeAnimationDuration);
            yield return m_twenText.WaitForCompletion();
        }

        /// <summary>
        /// The tween arguments are lazy iterators: brightenTween's DOFade is only created when it
        /// is yielded, after fadingTween completes. backstageAction swaps the content while it is
        /// invisible between the two fades.
        /// </summary>
        private IEnumerator MakeBackstage (IEnumerator fadingTween,
            IEnumerator brightenTween,
            Action backstageAction = null)
        {
            m_isTogglingAnimation = true;
            yield return fadingTween;
            backstageAction?.Invoke();
            yield return brightenTween;
            m_isTogglingAnimation = false;
        }

        private IEnumerator AnimateText (Action backstageAction)
        {
            yield return MakeBackstage(ChangeTextAlpha(0f), ChangeTextAlpha (1f), backstageAction);
        }
    }
}
