/*
 * Serializable list of Transforms whose world positions become one flying reward's path, its first
 * Transform also passed separately.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UI.Window.AnimatedRewardController.AnimationPathModel
{
    [Serializable]
    public class AnimationPathPreset
    {
        [SerializeField] private List<Transform> m_pathPreset;
        public  List<Transform> PathPreset => m_pathPreset;
    }
}
