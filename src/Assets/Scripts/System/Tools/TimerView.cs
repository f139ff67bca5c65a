/*
 * Shows a countdown in a TextMeshPro label by asking a caller-supplied function for the remaining
 * seconds every frame. Init stores the function and format and draws once. Update redraws only
 * when the value differs from m_prevTime. SetTimerText formats the value, applies the optional
 * pattern and raises OnTimeRunOut when the value newly reaches 0. Nothing is drawn until Init is
 * called.
 */
using UnityEngine;
using TMPro;
using System;

namespace Assets.Scripts.System.Tools {
    // Unity 엔에서 시간을 보여줌
    public class TimerView : MonoBehaviour {

        // <param>초단위 남은 시간</param>
        public delegate string CustomFormat(int interval);
        /// <summary>
        /// Returns the remaining time in whole seconds; Update calls it once per frame.
        /// </summary>
        public delegate int GetTimeFunc();

        public enum Format {
            Timer,
            Interval,
            Custom
        }

        public CustomFormat CustomFormatter;

        public string fmtPattern;

        private TMPro.TextMeshProUGUI m_label;
        /// <summary>
        /// Finds the TextMeshProUGUI on this GameObject on first use and caches it; assigning null
        /// forces a fresh lookup.
        /// </summary>
        private TextMeshProUGUI Label {
            get {
                if (m_label == null) {
                    m_label = this.gameObject.GetComponent<TextMeshProUGUI>();
                }
                return m_label;
            }
            set {
                m_label = value;
            }
        }

        private GetTimeFunc m_getTime;
        /// <summary>
        /// Last value drawn, so Update can skip unchanged frames and a 0 fires OnTimeRunOut only on
        /// the change to 0.
        /// </summary>
        private int m_prevTime = int.MaxValue;
        private Format m_format = Format.Interval;

        public Action OnTimeRunOut;   // 시간 다 되면 호출됨.

        // <param name="func">Timerview가 Update마다 초단위 남은 시간 가져옴.</param>


        public void Init(GetTimeFunc func, Format format = Format.Interval, int initial_val = int.MaxValue) {

            Label = null;

            m_getTime = func;
            // initial_val acts as the previous value for the first draw, so with the default
            // int.MaxValue a function already returning 0 fires OnTimeRunOut at once, while
            // passing 0 suppresses that.
            m_prevTime = initial_val;
            m_format = format;
            int seconds = m_getTime();
            SetTimerText(seconds);
            m_prevTime = seconds;
        }

        void Update() {
            if (m_getTime is null)
                return;
            int seconds = m_getTime();
            if (seconds == m_prevTime)
                return;
            SetTimerText(seconds);
            m_prevTime = seconds;
        }

        public void ForceRefresh() {
            if (m_getTime is null)
                return;

            // Redraws even when the value is unchanged, but leaves m_prevTime as it is.
            int seconds = m_getTime();
            SetTimerText(seconds);
            return;
        }

        void SetTimerText(int time) {
            string res = "";
            switch (m_format) {
                case Format.Timer:
                    res = Fmt.FmtTimer(time, true);
                    break;
                case Format.Interval:
                    res = Fmt.FmtInterval(time, false, true);
                    break;
                case Format.Custom:
                    res = CustomFormatter(time);
                    break;
            }

            if (fmtPattern == null) {
                Label.text = res;
            } else {
                // res is passed as the {0} argument, so a pattern like "Left: {0}" wraps the
                // formatted time.
                Label.text = string.Format(fmtPattern, res);
            }

            // Example: previous 1 and now 0 fires the callback once; the next frame sees 0 equal
            // to m_prevTime and returns early.
            if (m_prevTime != time) {
                if (time == 0 && OnTimeRunOut != null) {
                    OnTimeRunOut();
                }
            }
        }

    }


}
