/*
 * On Awake, classifies the screen by aspect ratio into a device type and moves listed UI elements
 * to the anchored positions configured for that type. Every list entry with a matching device type
 * applies, in list order, so a later entry for the same RectTransform wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.Application;
using UnityEngine;
using DeviceType = Assets.Scripts.System.Tools.DeviceScaleHelper.DeviceType;

namespace Assets.Scripts.System.Tools.DeviceOffsetHelper
{
    public class DeviceUIOffsetHelper : MonoBehaviour
    {
        #region Fields

        /// <summary>
        /// Filled in the inspector. Entries for DeviceType.None also apply when the ratio is below
        /// every threshold.
        /// </summary>
        [SerializeField]
        private List<DeviceOffsetModel> m_deviceOffsetList = new List<DeviceOffsetModel>();

        #endregion

        #region Unity Events

        private void Awake()
        {
            CheckForDeviceUIScale();
        }

        #endregion

        #region Methods

        private void CheckForDeviceUIScale()
        {
            DeviceType currentDeviceType = GetCurrentDeviceType();

            IEnumerable<DeviceOffsetModel> foundOffsets = m_deviceOffsetList.Where(
                model => currentDeviceType == model.DeviceType);

            foreach (DeviceOffsetModel offsetModel in foundOffsets)
            {
                foreach (UIOffsetModel uiOffsetModel in offsetModel.UIOffsetModels)
                {
                    if (uiOffsetModel.RectTransform == null)
                    {
                        continue;
                    }

                    // Sets the position outright rather than adding to it, and the Vector3 offset
                    // loses its z when stored as a Vector2.
                    uiOffsetModel.RectTransform.anchoredPosition = uiOffsetModel.Offset;
                }
            }
        }

        private DeviceType GetCurrentDeviceType()
        {
            // Rounded to two places before the checks, which run from widest down. For example, a
            // ratio of 1.7777 becomes 1.78 and falls in the 1.77 band, while 1.299 becomes 1.3 and
            // counts as Ipad.
            double aspectRatio = Math.Round(Singleton<ApplicationContainer>.Instance.AspectRatio, 2);

            if (aspectRatio >= 2.16) { return DeviceType.Iphone10To13; }
            if (aspectRatio >= 2.11) { return DeviceType.WideAndroid; }
            if (aspectRatio >= 2.0) { return DeviceType.SemiWideAndroid; }
            if (aspectRatio >= 1.77) { return DeviceType.Iphone7To8; }
            if (aspectRatio >= 1.6) { return DeviceType.GalaxyTabA7; }
            if (aspectRatio >= 1.4) { return DeviceType.IpadBig; }
            if (aspectRatio >= 1.3) { return DeviceType.Ipad; }

            return DeviceType.None;
        }

        #endregion
    }
}
