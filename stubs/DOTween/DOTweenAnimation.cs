// Stand-in for DOTween Pro (DG.Tweening.DOTweenAnimation): a component that describes one tween of its own object and makes it when it awakes.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        /// <summary>
        /// This enum has fewer kinds than DOTween Pro's, which also animates colour, text, punches
        /// and shakes.
        /// </summary>
        public enum AnimationType { None, Move, LocalMove, Rotate, Scale, Fade, AnchorPos }

        public AnimationType animationType;
        public string id = "";
        public float duration = 1f;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool autoPlay = true;
        public bool autoKill = true;
        public Vector3 endValueV3;
        public Vector2 endValueV2;
        public float endValueFloat;

        /// <summary>The tween made in Awake (null for no animation); its target is this game object.</summary>
        [NonSerialized] public Tween tween;

        void Awake()
        {
            Tween t = null;
            switch (animationType)
            {
                case AnimationType.Move: t = transform.DOMove(endValueV3, duration); break;
                case AnimationType.LocalMove: t = transform.DOLocalMove(endValueV3, duration); break;
                case AnimationType.Rotate: t = transform.DORotate(endValueV3, duration); break;
                case AnimationType.Scale: t = transform.DOScale(endValueV3, duration); break;
                case AnimationType.AnchorPos:
                    if (transform is RectTransform rt) t = rt.DOAnchorPos(endValueV2, duration);
                    break;
                case AnimationType.Fade:
                    if (GetComponent<CanvasGroup>() is CanvasGroup group && group != null) t = group.DOFade(endValueFloat, duration);
                    else if (GetComponent<Graphic>() is Graphic graphic && graphic != null) t = graphic.DOFade(endValueFloat, duration);
                    break;
            }
            if (t == null) return;
            t.m_Target = gameObject;
            t.m_Id = id;
            tween = t.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType).SetAutoKill(autoKill);
            if (!autoPlay) tween.Pause();
        }

        /// <summary>Plays the tweens of this object.</summary>
        public void DOPlay()
        {
            foreach (Tween t in DOTween.s_Tweens.ToArray())
                if (Equals(t.m_Target, gameObject)) t.Play();
        }

        /// <summary>Plays forward the tweens of this object that have the id.</summary>
        public void DOPlayForwardAllById(string id)
        {
            // This plays only this object's tweens that have the id. DOTween Pro's AllById methods
            // act on every tween with that id, whatever its target.
            foreach (Tween t in DOTween.s_Tweens.ToArray())
                if (Equals(t.m_Target, gameObject) && Equals(t.m_Id, id)) t.PlayForward();
        }

        public void DOPlayBackwardsAllById(string id)
        {
            // The same limit as DOPlayForwardAllById applies here.
            foreach (Tween t in DOTween.s_Tweens.ToArray())
                if (Equals(t.m_Target, gameObject) && Equals(t.m_Id, id)) t.PlayBackwards();
        }
    }
}
