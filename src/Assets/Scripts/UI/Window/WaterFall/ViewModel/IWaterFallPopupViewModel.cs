/*
 * Waterfall popup view: timer text, a raycast blocker object, close and tap-to-continue buttons,
 * and a parent under which element, arrow and two text prefabs are spawned.
 */
using UnityEngine;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using TMPro;
using Assets.Scripts.UI.Elements.WaterFall;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.WaterFall.ViewModel
{
    public interface IWaterFallPopupViewModel : IViewModel
    {
        TextMeshProUGUI TimerText { get; }
        GameObject RaycastBlocker { get; }
        Button CloseButton { get; }
        RectTransform ContentSpawnParent { get; }
        WaterFallPopupElement ElementPrefab { get; }
        WaterFallPopupArrow ArrowPrefab { get; }
        /// <summary>
        /// The regular and unlimited texts share the WaterFallPopupText type and differ by prefab.
        /// </summary>
        WaterFallPopupText RegularTextPrefab { get; }
        WaterFallPopupText UnlimitedTextPrefab { get; }
        TapToContinueAnimatorController TapToContinueAnimatorController { get; }
        Button TapToContinueButton { get; }
    }
}
