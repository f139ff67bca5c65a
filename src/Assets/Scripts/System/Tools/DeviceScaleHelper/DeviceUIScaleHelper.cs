/*
 * Sorts the screen into a device type by its aspect ratio, rounded to two decimals, once in Awake.
 * It then writes the configured local scale onto every RectTransform listed under that device
 * type. Scaling is applied once and is not reapplied if the ratio changes later.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.Application;
using UnityEngine;


namespace Assets.Scripts.System.Tools.DeviceScaleHelper
{
    public class DeviceUIScaleHelper : MonoBehaviour
    {
        [SerializeField] private List<DeviceScaleModel> m_deviceScaleModelList = new List<DeviceScaleModel>();
        
        private void Awake()
        {
            CheckForDeviceUIScale();
        }

        private void CheckForDeviceUIScale()
        {
            var deviceType = GetCurrentDeviceType();
            // Every model whose type matches is applied in list order, so if two models list the
            // same RectTransform, the later entry's scale wins.
            var devicesModels = m_deviceScaleModelList.Where(model => deviceType == model.DeviceType);
            foreach (var deviceModel in devicesModels)
            {
                foreach (var uiScalableModel in deviceModel.UIScalableModels)
                {
                    // An entry with no RectTransform assigned, or one whose object was destroyed,
                    // is skipped instead of throwing.
                    if (uiScalableModel.RectTransform == null)
                    {
                        continue;
                    }
                    uiScalableModel.RectTransform.transform.localScale = uiScalableModel.Scale;
                }
            }
        }

        private DeviceType GetCurrentDeviceType()
        {
            // The ratio is rounded before the threshold checks. For example, 2.1666 rounds to 2.17
            // and gives Iphone10To13, 1.7777 rounds to 1.78 and gives Iphone7To8, and 1.3333
            // rounds to 1.33 and gives Ipad.
            var aspectRatio = global::System.Math.Round(ApplicationContainer.Instance.AspectRatio, 2);
            if (aspectRatio >= 2.16)
            {
                return DeviceType.Iphone10To13;
            }
            if (aspectRatio >= 2.1)
            {
                return DeviceType.WideAndroid;
            }
            if (aspectRatio >= 2.0)
            {
                return DeviceType.SemiWideAndroid;
            }
            if (aspectRatio >= 1.77)
            {
                return DeviceType.Iphone7To8;
            }
            if (aspectRatio >= 1.77)
            {
                return DeviceType.GalaxyTabA7;
            }
            if (aspectRatio >= 1.6)
            {
                return DeviceType.GalaxyTabA7;
            }
            if (aspectRatio >= 1.4)
            {
                return DeviceType.IpadBig;
            }
            if (aspectRatio >= 1.3)
            {
                return DeviceType.Ipad;
            }
            // Ratios below 1.3 fall through to None, so only models configured with
            // DeviceType.None are applied on such screens.
            return DeviceType.None;
        }
    }
}
