/*
 * Drives an event's progress bar from an EventProgressBarModel. The fill width is
 * MAX_PROGRESS_VALUE times current/max, and the text reads "current/max". InitializeProgressBar
 * and UpdateProgressBar set the bar instantly and hide it once the top reward is reached.
 * TriggerProgressBarFill tweens the width and changes the text and visibility only when the tween
 * ends.
 */
using System;
using Assets.Scripts.UI.Spine_Elements.Events.CommonEventsProgress.Model;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.UI.Spine_Elements.Events.CommonEventsProgress.Controller
{
    public class CommonEventProgressController
    {
        private readonly EventProgressBarModel m_progressBarModel;
        
        public CommonEventProgressController(EventProgressBarModel progressBarModel) => m_progressBarModel = progressBarModel;
        
        public void InitializeProgressBar(int currentProgressIndex, bool isMaxReward, int maxProgressIndex)
        {
            // At max reward both holder and fill are hidden, and the size and text are left as
            // they were.
            m_progressBarModel.ProgressBarHolder.SetActive(!isMaxReward);
            m_progressBarModel.ProgressFillObject.SetActive(!isMaxReward);

            if (isMaxReward) return;
            
            // Only this entry point clamps the index, e.g. index 7 with max 5 shows "5/5" at full
            // width.
            SetProgressBar(Mathf.Clamp(currentProgressIndex, 0, maxProgressIndex), maxProgressIndex);
        }
        
        public void UpdateProgressBar(int currentProgressIndex, int maxProgressIndex, bool isMaxReward)
        {
            m_progressBarModel.ProgressBarHolder.SetActive(!isMaxReward);

            if (isMaxReward) return;
                
            SetProgressBar(currentProgressIndex, maxProgressIndex);
        }
        
        public void TriggerProgressBarFill(int endProgress, int maxProgress, Action onComplete)
        {
            // E.g. endProgress 3 of maxProgress 5 gives 0.6, so the width tweens to 44 × 0.6 =
            // 26.4.
            float progressValue = (float) endProgress / maxProgress;
            m_progressBarModel.ProgressFillObject.SetActive(true);
            
            Vector2 endValue = new Vector2(m_progressBarModel.MAX_PROGRESS_VALUE * progressValue, m_progressBarModel.ProgressBarRect.sizeDelta.y);
            
            var sequence = DOTween.Sequence();
            
            // The ease applies to the whole sequence, which lasts the model's
            // ProgressFillDuration.
            sequence.SetEase(Ease.InQuad);
            
            sequence.Append(m_progressBarModel.ProgressBarRect.DOSizeDelta(endValue, m_progressBarModel.ProgressFillDuration, false));
            
            sequence.AppendCallback(() =>
            {
                SetProgressText(endProgress, maxProgress);

                if (endProgress == maxProgress)
                {
                    m_progressBarModel.ProgressBarHolder.SetActive(false);
                }

                // Reaching the maximum hides the whole holder, while a zero end value hides only
                // the fill object that was shown at the start of this call.
                m_progressBarModel.ProgressFillObject.SetActive(endProgress != 0);
                
                onComplete?.Invoke();
                sequence.Kill();
            });
        }

        public void Dispose()
        {
        }
        
        private void SetProgressText(int currentValue, int maxValue)
        {
            m_progressBarModel.CurrentProgressText.text = string.Format("{0}/{1}", currentValue, maxValue);
        }
        
        private void SetProgressBar(int currentProgressIndex, int maxProgressIndex)
        { 
            SetProgressText(currentProgressIndex, maxProgressIndex);
            
            float progressValue = (float) currentProgressIndex / maxProgressIndex;

            m_progressBarModel.ProgressBarRect.sizeDelta = new Vector2(m_progressBarModel.MAX_PROGRESS_VALUE * progressValue, m_progressBarModel.ProgressBarRect.sizeDelta.y);
            // The fill object is shown only for a non-zero ratio.
            m_progressBarModel.ProgressFillObject.SetActive(progressValue != 0);
        }
    }
}
