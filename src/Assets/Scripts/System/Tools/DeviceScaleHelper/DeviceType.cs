/*
 * Device classes, from iPhone ranges and iPads to Android widths; None is the zero default.
 */
using System;

namespace Assets.Scripts.System.Tools.DeviceScaleHelper
{
    [Serializable]
    public enum DeviceType
    {
        None = 0,
        Iphone7To8 = 1,
        Iphone10To13 = 2,
        Ipad = 3,
        GalaxyTabA7 = 4,
        WideAndroid = 5,
        SemiWideAndroid = 6,
        IpadBig = 7,
    }
}
