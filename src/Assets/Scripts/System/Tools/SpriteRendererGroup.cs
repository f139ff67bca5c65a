/*
 * Switches a sprite-built object between two visual states. Active elements are shown and inactive
 * ones hidden, either at once through SetProgress or, in SetUpgrade, by per-renderer fade
 * coroutines. During SetUpgrade a magic effect prefab is spawned on each animation anchor and a
 * callback fires after m_waitTime. Anchors and their scales are parallel lists matched by index,
 * which AutosetAnimAnchors fills together, and CollectChildren widens the two element lists to
 * include child renderers.
 */
using Assets.Scripts.System.Application;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{

    public class SpriteRendererGroup : MonoBehaviour
    {
        [SerializeField]
        List<SpriteRenderer> m_activeElements = null;
        [SerializeField]
        List<SpriteRenderer> m_inactiveElements = null;
        [SerializeField]
        List<SpriteRenderer> m_deactivateElements = null;
        [SerializeField]
        List<GameObject> m_animationAnchors = null;
        /// <summary>
        /// Local scale for the effect spawned on the anchor with the same index; needs at least as
        /// many entries as m_animationAnchors.
        /// </summary>
        [SerializeField]
        List<Vector3> m_animationScales = null;
        /// <summary>
        /// Seconds before spawned effects are destroyed and the finish callback runs, independent
        /// of fadeTime.
        /// </summary>
        [SerializeField]
        float m_waitTime = 3f;
        [SerializeField]
        bool m_isNeedToScroll;


        public bool IsNeedToScroll
        {
            get { return m_isNeedToScroll; }
            set { m_isNeedToScroll = value; }
        }
        public List<SpriteRenderer> ActiveElements
        {
            get { return this.m_activeElements; }
            // Setters copy the incoming list, while getters hand out the live list.
            set { this.m_activeElements = new List<SpriteRenderer>(value); }
        }
        public List<SpriteRenderer> InactiveElements
        {
            get { return this.m_inactiveElements; }
            set { this.m_inactiveElements = new List<SpriteRenderer>(value); }
        }
        public List<GameObject> AnimationAnchors => this.m_animationAnchors;

        /// <summary>
        /// Instant end state: active renderers are enabled at full alpha and inactive ones disabled
        /// at zero alpha, with their RGB kept.
        /// </summary>
        public void SetProgress()
        {
            foreach (var span in m_activeElements)
            {
                span.gameObject.SetActive(true);
                span.color = new Color(span.color.r, span.color.g, span.color.b, 1.0f);
            }

            foreach (var span in m_inactiveElements)
            {
                span.gameObject.SetActive(false);
                span.color = new Color(span.color.r, span.color.g, span.color.b, 0.0f);
            }
        }

        public void SetDeactivateProgress()
        {
            foreach (var span in m_deactivateElements)
            {
                span.gameObject.SetActive(false);
                span.color = new Color(span.color.r, span.color.g, span.color.b, 0.0f);
            }
        }

        /// <summary>
        /// Both fades and the effect spawning start in the same frame. The callback is timed from
        /// m_waitTime, so it can run before or after the fades end, depending on fadeTime.
        /// </summary>
        public void SetUpgrade(GameObject magicAnimation, float fadeTime, Action onFinishUpgradeEvent, bool deactivateSprite = true)
        {
            ApplicationContainer.Instance.AudioController.PlaySound("starbuild/Starbuild Magic");

            foreach (var span in m_activeElements)
            {
                StartCoroutine(Fade(1, fadeTime, span, deactivateSprite));
            }
            foreach (var span in m_inactiveElements)
            {
                StartCoroutine(Fade(-1, fadeTime, span, deactivateSprite));
            }

            for (var i = 0; i < m_animationAnchors.Count; i++)
            {
                GameObject inst = Instantiate(magicAnimation, m_animationAnchors[i].transform);
                inst.transform.localPosition = Vector3.zero;
                inst.transform.localScale = m_animationScales[i];
                Destroy(inst, m_waitTime);
            }

            StartCoroutine(WaitTime(m_waitTime, () =>
            {
                onFinishUpgradeEvent();
            }));
        }

        public void Deactivate(float fadeTime)
        {
            foreach (var span in m_deactivateElements)
            {
                StartCoroutine(Fade(-1, fadeTime, span));
            }
        }

        IEnumerator WaitTime(float waitTime, Action onFinishUpgradeEvent)
        {
            yield return new WaitForSeconds(waitTime);
            onFinishUpgradeEvent?.Invoke();
        }

        /// <summary>
        /// Moves alpha linearly away from its starting value at one unit per fadeTime seconds,
        /// upward for a positive factor and downward otherwise. Example: factor -1, start alpha 1,
        /// fadeTime 2 gives 0.75 after 0.5 s and 0.5 after 1 s. The loop body runs at least once,
        /// and the final SetAlpha pins the value to exactly 1 or 0, since the last frame rarely
        /// lands exactly on fadeTime.
        /// </summary>
        IEnumerator Fade(int factor, float fadeTime, SpriteRenderer spriteRenderer, bool deactivateSprite = true)
        {
            var startTime = Time.time;
            var alpha = spriteRenderer.color.a;

            // Enabled before the first frame so that a hidden renderer can fade in.
            spriteRenderer.gameObject.SetActive(true);

            do
            {
                SetAlpha(alpha + factor * (Time.time - startTime) / fadeTime, spriteRenderer, deactivateSprite);
                yield return null;
            }
            while (Time.time < startTime + fadeTime);

            if (factor > 0)
                SetAlpha(1.0f, spriteRenderer, deactivateSprite);
            else
                SetAlpha(0.0f, spriteRenderer, deactivateSprite);
        }

        /// <summary>
        /// Clamps the value to 0..1. A positive value enables the object and writes the alpha. Zero
        /// only decides activity, disabling the object unless deactivateSprite is false, and leaves
        /// the color as it was.
        /// </summary>
        void SetAlpha(float alpha, SpriteRenderer spriteRenderer, bool deactivateSprite = true)
        {
            var value = Mathf.Clamp01(alpha);

            if (value > 0f)
            {
                spriteRenderer.gameObject.SetActive(true);
                spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, value);
            }
            else
            {
                spriteRenderer.gameObject.SetActive(!deactivateSprite);
            }
        }

        public void SetUpgradeDebug(GameObject magicAnimation, float fadeTime, bool deactivateSprite = true)
        {
            foreach (var span in m_activeElements)
            {
                StartCoroutine(Fade(1, fadeTime, span, deactivateSprite));
            }
            foreach (var span in m_inactiveElements)
            {
                StartCoroutine(Fade(-1, fadeTime, span, deactivateSprite));
            }

            for (var i = 0; i < m_animationAnchors.Count; i++)
            {
                GameObject inst = Instantiate(magicAnimation, m_animationAnchors[i].transform);
                inst.transform.localPosition = Vector3.zero;
                inst.transform.localScale = m_animationScales[i];
                DestroyObject(inst, m_waitTime); 
            }
        }

        /// <summary>
        /// Averages the anchors' local positions, so anchors at (0,0,0) and (2,4,0) give (1,2,0);
        /// with no anchors it returns zero.
        /// </summary>
        public Vector3 GetMiddleAnchorPosition()
        {
            var middlePoints = Vector3.zero;

            if (m_animationAnchors.Count > 0)
            {
                foreach (var anchor in m_animationAnchors)
                    middlePoints += anchor.transform.localPosition;

                middlePoints /= m_animationAnchors.Count;
            }

            return middlePoints;
        }

        /// <summary>
        /// Replaces both anchor lists, one entry per renderer. Each scale is half the extent of the
        /// sprite's shape border, with z left at 0: a border from (-1,-2) to (3,2) gives (2,2,0).
        /// </summary>
        public void AutosetAnimAnchors(List<SpriteRenderer> changes)
        {
            m_animationAnchors = new List<GameObject>();
            m_animationScales = new List<Vector3>();

            foreach (var span in changes)
            {
                m_animationAnchors.Add(span.gameObject);
                Vector2 min;
                Vector2 max;
                ApplicationContainer.Instance.Utility.GeometricAnalysis.FindShapeBorder(span.sprite, out min, out max);
                m_animationScales.Add((max - min) / 2f);
            }
        }

        /// <summary>
        /// Iterates over copies because the loops append to the lists being read.
        /// GetComponentsInChildren also returns the renderer itself, so Distinct removes those
        /// repeats and any overlap between nested entries.
        /// </summary>
        public void CollectChildren()
        {
            foreach (var span in new List<SpriteRenderer>(m_activeElements))
            {
                m_activeElements.AddRange(span.GetComponentsInChildren<SpriteRenderer>());
            }

            m_activeElements = m_activeElements.Distinct().ToList();

            foreach (var span in new List<SpriteRenderer>(m_inactiveElements))
            {
                m_inactiveElements.AddRange(span.GetComponentsInChildren<SpriteRenderer>());
            }

            m_inactiveElements = m_inactiveElements.Distinct().ToList();
        }
    }
}
