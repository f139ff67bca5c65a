/*
 * Serializable record pairing one device type with the list of UI offset entries that belong to
 * that device.
 */
using Assets.Scripts.System.Tools.DeviceScaleHelper;
using System;
using System.Collections.Generic;

namespace Assets.Scripts.System.Tools.DeviceOffsetHelper
{
    [Serializable]
    public class DeviceOffsetModel
    {
        public DeviceType DeviceType;
        public List<UIOffsetModel> UIOffsetModels;
    }
}
