/*
 * Drives the startup splash panel. Initialize loads every sprite under the Resources path
 * "Texture/Splash" and starts a coroutine that fades each one in and out in turn. After the last
 * one, or at once when there are none, the logo sprite is shown and the progress bar appears.
 * Progress then comes either from SetPartsCount followed by one UpdateWindowProgressBar call per
 * finished part, or, when SetPartsCount was never called, from a fixed three-second fill. Both
 * paths end by raising OnLoadMainSceneComplete on the shared event holder, and destroying the
 * panel reports it as closed.
 */
using System;
using System.Collections;
using Assets.Scripts.System.Application;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Panel.SplashScreen
{
    public class SplashScreen : ObjectPanel
    {
        [SerializeField]
        private Image m_SplashImage;
        [SerializeField]
        private Image m_splashProgress;
        [SerializeField]
        private GameObject m_progressBar;
        [SerializeField]
        private CanvasGroup m_canvasGroup;
        [SerializeField]
        private Sprite m_shamanLogo;
        [SerializeField]
        private float m_animationTime;

        /// <summary>
        /// Total parts set by SetPartsCount and the number reported so far; their ratio is the
        /// bar's target fill.
        /// </summary>
        private int m_partsCount;
        private int m_usedParts;
        
        private Coroutine m_animator;
        
        private float m_progressBarCurrentValue;

        /// <summary>
        /// Set by SetPartsCount; if it is still false once the logo has been shown, ShowShaman runs
        /// its own timed fill instead.
        /// </summary>
        private bool m_isUpload;

        private Sprite[] m_splashSprites;
        
        public override void Initialize()
        {
            base.Initialize();

            m_splashSprites = Resources.LoadAll<Sprite>("Texture/Splash");
            StartCoroutine(ChangeSplashImages());
            
            m_canvasGroup.alpha = 1.0f;
        }

        public void SetPartsCount(int count)
        {
            m_isUpload = true;
            m_partsCount = count;
        }

        /// <summary>
        /// Each call counts one finished part and animates toward the new ratio. With 3 parts, the
        /// second call targets 2/3 ≈ 0.667; any running fill is stopped first, and the new one
        /// starts from m_progressBarCurrentValue, where the old one left off.
        /// </summary>
        public void UpdateWindowProgressBar()
        {
            m_usedParts++;
            float target = (float)m_usedParts / m_partsCount;

            if (m_animator != null)
            {
                StopCoroutine(m_animator);
            }
            
            m_animator = StartCoroutine(AnimateSlider(target));
        }

        private void OnDestroy()
        {
            if (Singleton<ApplicationContainer>.Instance == null ||
                Singleton<ApplicationContainer>.Instance.EventHolder == null)
            {
                return;
            }
            
            Singleton<ApplicationContainer>.Instance.EventHolder.OnClosePanel(this);
        }

        private IEnumerator ShowShaman()
        {
            m_SplashImage.sprite = m_shamanLogo;
            m_canvasGroup.alpha = 0.0f;
            m_canvasGroup.DOFade(1.0f, 0.5f).OnComplete(() => m_progressBar.SetActive(true));

            yield return new WaitForSeconds(Singleton<ApplicationContainer>.Instance.GlobalConst.SPLASH_SHOW_INTERVAL);
            
            // This branch runs only if SetPartsCount was not called before the display interval
            // ended; otherwise completion is left to AnimateSlider.
            if (!m_isUpload)
            {
                m_splashProgress.DOFillAmount(1.0f, 3.0f).OnComplete(() =>
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadMainSceneComplete();
                });
            }

            yield return null;
        }

        private IEnumerator ChangeSplashImages()
        {
            if (m_splashSprites.Length != 0)
            {
                foreach (var publisherSplash in m_splashSprites)
                {
                    m_canvasGroup.DOFade(1.0f, 1.0f);
                    m_SplashImage.sprite = publisherSplash;
                    
                    yield return new WaitForSeconds(Singleton<ApplicationContainer>.Instance.GlobalConst.SPLASH_SHOW_INTERVAL);
                    
                    // The loop does not wait for this one-second fade-out, so the next sprite's
                    // fade-in starts right away; only the fade-out of the last sprite starts
                    // ShowShaman when it completes.
                    m_canvasGroup.DOFade(0.0f, 1.0f).
                        OnComplete(() =>
                        {
                            if (publisherSplash.Equals(m_splashSprites[m_splashSprites.Length - 1]))
                            {
                                StartCoroutine(ShowShaman());
                            }
                        });
                }
            }
            else
            {
                StartCoroutine(ShowShaman());
            }
        }

        private IEnumerator AnimateSlider(float target)
        {
            float delta;

            for (float timeLeft = 0f, startValue = m_progressBarCurrentValue; timeLeft < m_animationTime; timeLeft += Time.deltaTime)
            {
                delta = Mathf.Lerp(startValue, target, (timeLeft / m_animationTime));
                m_progressBarCurrentValue = delta;
                m_splashProgress.fillAmount = m_progressBarCurrentValue;
                yield return new WaitForEndOfFrame();
            }
            
            // Only an animation aimed at a full bar, reached by the last reported part, raises the
            // completion event; the check uses a 0.001 tolerance.
            if (Math.Abs(target - 1f) < 0.001f)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadMainSceneComplete();
            }
        }
    }
}
