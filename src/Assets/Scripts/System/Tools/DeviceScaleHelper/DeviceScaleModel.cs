/*
 * Serializable inspector data that maps one device type to a set of RectTransforms, each with the
 * local scale it should get on that device.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.System.Tools.DeviceScaleHelper
{
    [Serializable]
    public class DeviceScaleModel
    {
        public DeviceType DeviceType;
        public List<UIScalableModel> UIScalableModels;
    }

    [Serializable]
    public class UIScalableModel
    {        
        public RectTransform RectTransform;
        /// <summary>
        /// Defaults to (1,1,1), so an entry whose scale is never edited resets its element to
        /// normal size rather than leaving it unchanged.
        /// </summary>
        public Vector3 Scale = Vector3.one;

    }
}
