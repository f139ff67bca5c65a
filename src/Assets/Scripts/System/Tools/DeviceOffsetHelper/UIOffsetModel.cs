/*
 * Pairs a RectTransform with the anchored position it gets; Offset defaults to Vector3.one.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.System.Tools.DeviceOffsetHelper
{
    [Serializable]
    public class UIOffsetModel
    {
        #region Fields

        public RectTransform RectTransform;
        public Vector3 Offset = Vector3.one;

        #endregion
    }
}
