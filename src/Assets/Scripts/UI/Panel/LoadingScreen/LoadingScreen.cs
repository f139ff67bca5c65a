/*
 * Shows a loading panel whose progress bar is filled by a coroutine at a fixed rate per second.
 * SetData resets the bar and fills it toward 0.8. FinalizeLoading later resumes from the same
 * shared progress value toward 1. When progress reaches 1, the panel asks to be closed, runs the
 * stored finish callback, starts music for the current scene and raises the loading-finished
 * event. Initialize stops any playing music, shows a random tip and resets progress, so each
 * showing starts empty.
 */
using Assets.Scripts.System.Application;
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Panel.LoadingScreen
{
    public class LoadingScreen : ObjectPanel
    {
        /// <summary>
        /// Bar width when progress is 1; the width scales linearly, so progress 0.5 gives 203.
        /// </summary>
        private const float PROGRESS_BAR_MAX_WIDTH = 406f;
        [SerializeField]
        private RectTransform m_progressBarRect;
        [SerializeField]
        private TextMeshProUGUI m_tips;
        private Action m_onFinish;
        /// <summary>
        /// Progress gained per second, scaled by Time.deltaTime: going from 0 to 0.8 takes about 2
        /// s, and reaching 1 takes about 2.5 s, at any frame rate.
        /// </summary>
        private float m_speed = 0.4f;
        /// <summary>
        /// Shared by every Load run, so the run started by FinalizeLoading continues from where the
        /// SetData run stopped instead of starting again from 0.
        /// </summary>
        private float m_process = 0;
        private Coroutine m_routine;
        private DateTime m_startLoading;
        private DateTime m_endLoading;

        public override void Initialize()
        {
            ApplicationContainer.Instance.AudioController.StopMusic();
            base.Initialize();
            m_tips.text = ApplicationContainer.Instance.LoadingTipsService.PickAndReturnRandomTip();
            m_process = 0;
        }

        /// <summary>
        /// The callback is not run here; OnLoadingFinish runs it once the bar reaches 1. If the
        /// panel is inactive, Loading starts nothing, so neither the callback nor the finish event
        /// fires.
        /// </summary>
        public void FinalizeLoading(Action onFinish = null)
        {
            m_onFinish = onFinish;
            Loading(1f);
        }


        /// <summary>
        /// Order matters: the close request goes out first, then the caller's callback, then
        /// PlayCurrentTrack, which reads the scene that is current after the callback has run.
        /// </summary>
        public void OnLoadingFinish()
        {
            m_endLoading = DateTime.UtcNow;
            ApplicationContainer.Instance.EventHolder.OnClosePanel(this);
            m_onFinish?.Invoke();
            PlayCurrentTrack();
        }

        private void PlayCurrentTrack()
        {
            var currentScene = ApplicationContainer.Instance.ApplicationController.CurrentScene;

            // Pazle and Map play the same track, Game picks randomly among three tracks, and any
            // scene not listed plays nothing.
            switch (currentScene)
            {
                case SceneLoaded.StarBuilding:
                    ApplicationContainer.Instance.EventHolder.OnPlayCurrentSBTrack();
                    break;
                case SceneLoaded.Pazle:
                    ApplicationContainer.Instance.AudioController.PlayMusic(MusicTrackList.map.ToString());
                    break;
                case SceneLoaded.Map:
                    ApplicationContainer.Instance.AudioController.PlayMusic(MusicTrackList.map.ToString());
                    break;
                case SceneLoaded.Game:
                    ApplicationContainer.Instance.AudioController.PlaySelectedRandomLevelMusic(new()
                    {
                        MusicTrackList.ho_play_1.ToString(),
                        MusicTrackList.ho_play_2.ToString(),
                        MusicTrackList.ho_play_3.ToString(),
                    });
                    break;
            }
        }

        private void Loading(float fill)
        {
            // StartCoroutine cannot run on an inactive component, so the request is dropped while
            // the panel is hidden.
            if (isActiveAndEnabled)
            {
                // Only one fill coroutine may run; two at once would both add to m_process and
                // double the fill speed.
                if (m_routine != null)
                {
                    StopCoroutine(m_routine);
                    m_routine = null;
                }

                m_routine = StartCoroutine(Load(fill));
            }
        }

        private IEnumerator Load(float fill)
        {
            var isLoad = true;
            var progressBarSizeDelta = new Vector2(0, m_progressBarRect.sizeDelta.y);

            while (isLoad)
            {
                // Progress is checked after the increment, so it can overshoot the target by up to
                // one frame's step, for example about 0.0067 at 60 fps.
                m_process += m_speed * Time.deltaTime;
                progressBarSizeDelta.x = PROGRESS_BAR_MAX_WIDTH * m_process;
                m_progressBarRect.sizeDelta = progressBarSizeDelta;

                // Stops at the target but keeps m_process, so the next run resumes from here.
                if (m_process >= fill)
                {
                    isLoad = false;
                }

                // Runs at most once per coroutine, because isLoad is false and the loop exits
                // after this frame's yield.
                if (m_process >= 1)
                {
                    isLoad = false;
                    OnLoadingFinish();
                    ApplicationContainer.Instance.EventHolder.OnLoadingScreenFinish(false);
                }

                yield return null;
            }
        }

        /// <summary>
        /// The bar is reset visually, but m_process is not reset here (Initialize does that). The
        /// callback is invoked straight away, without waiting for the fill to reach 0.8.
        /// </summary>
        public void SetData(Action invock)
        {
            m_startLoading = DateTime.UtcNow;
            m_progressBarRect.sizeDelta = new Vector2(0f, m_progressBarRect.sizeDelta.y);
            Loading(0.8f);
            invock?.Invoke();
        }

        private void FillProgressBar(float endValue, float duration)
        {
            var progressBarTargetSize = new Vector2(endValue, m_progressBarRect.sizeDelta.y);
            var fillProgressBar = DG.Tweening.DOTween.Sequence();
            fillProgressBar.SetEase(DG.Tweening.Ease.InQuad);
            fillProgressBar.Append(m_progressBarRect.DOSizeDelta(progressBarTargetSize, duration));
        }
    }
}
