/*
 * Carries one booster's acquire-animation data: its type, the sprite and end position the window
 * controller fills in, a completion callback and a particle-splash flag.
 */
using System;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.UI.Window.LevelBoostersAcquireWindow
{
    public class AnimatedAcquireBoosterModel
    {
        public NonConsumableLevelBoostType BoosterType { get; set; }
        public Sprite BoosterImage { get; set; }
        public Vector3 EndPosition { get; set; }
        public int BoosterPriorityIndex { get; set; } = -1;
        public Action OnCompleteAction { get; set; }

        public bool ShouldPlayParticleOnEnd { get; set; }
    }
}
