// Stand-in for DOTween (DG.Tweening.DOTweenModuleUI, DOTweenModuleSprite, the TextMesh Pro shortcuts): tweens of colours, alphas, fills and texts.
using System;
using System.Text;
using DG.Tweening.Core;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensionsUI
    {
        static Color WithAlpha(Color c, float a) => new Color(c.r, c.g, c.b, a);

        public static TweenerCore<Color> DOColor(this Graphic target, Color endValue, float duration) =>
            DOTween.To(() => target.color, c => target.color = c, endValue, duration).On(target);

        public static TweenerCore<float> DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.To(() => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration).On(target);

        public static TweenerCore<float> DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.To(() => target.alpha, a => target.alpha = a, endValue, duration).On(target);

        public static TweenerCore<Color> DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            DOTween.To(() => target.color, c => target.color = c, endValue, duration).On(target);

        public static TweenerCore<float> DOFade(this SpriteRenderer target, float endValue, float duration) =>
            DOTween.To(() => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, duration).On(target);

        public static TweenerCore<float> DOFillAmount(this Image target, float endValue, float duration) =>
            DOTween.To(() => target.fillAmount, f => target.fillAmount = f, Math.Clamp(endValue, 0f, 1f), duration).On(target);

        /// <summary>Types <paramref name="endValue"/> over the text it starts with, a character at a time (rich text
        /// tags count as none); with a scramble, the characters still to come show as random ones from <paramref name="scrambleChars"/>.</summary>
        public static TweenerCore<string> DOText(this TMP_Text target, string endValue, float duration, bool richTextEnabled = true,
            ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            endValue ??= "";
            var t = new TweenerCore<string>(() => target.text, s => target.text = s, endValue, duration, null).On(target);
            var random = new System.Random(0);
            t.m_Evaluate = f =>
            {
                string start = t.m_StartValue ?? "";
                int visible = 0;
                for (int i = 0; i < endValue.Length; i++) if (!richTextEnabled || !InTag(endValue, i)) visible++;
                int shown = (int)Math.Round(visible * Math.Clamp(f, 0f, 1f));
                var sb = new StringBuilder();
                int count = 0, cut = endValue.Length;
                for (int i = 0; i < endValue.Length; i++)
                {
                    bool tag = richTextEnabled && InTag(endValue, i);
                    if (!tag && count == shown) { cut = i; break; }
                    sb.Append(endValue[i]);
                    if (!tag) count++;
                }
                if (cut < endValue.Length)
                {
                    bool scramble = scrambleMode != ScrambleMode.None && !string.IsNullOrEmpty(scrambleChars);
                    if (scramble) for (int i = shown; i < visible; i++) sb.Append(scrambleChars[random.Next(scrambleChars.Length)]);
                    else if (start.Length > shown) sb.Append(start, shown, start.Length - shown);
                }
                return sb.ToString();
            };
            return t;
        }

        // whether text[i] is part of a <tag>
        static bool InTag(string text, int i)
        {
            int open = text.LastIndexOf('<', i), close = i > 0 ? text.LastIndexOf('>', i - 1) : -1;
            return open >= 0 && open > close && text.IndexOf('>', i) >= 0;
        }
    }
}
