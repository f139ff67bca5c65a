/*
 * Declares UnityEvent types carrying a Color or three floats; only the first is serializable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    [System.Serializable]
    public class ColorChangedEvent : UnityEvent<Color>
    { }

    public class HSVChangedEvent : UnityEvent<float, float, float>
    { }
}
