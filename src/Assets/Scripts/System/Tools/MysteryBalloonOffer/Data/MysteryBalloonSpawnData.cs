/*
 * Pairs a spawn position value with the RectTransform that marks that point in the UI.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Data
{
    [Serializable]
    public sealed class MysteryBalloonSpawnData
    {
        public MysteryBalloonSpawnPosition SpawnType;
        public RectTransform SpawnPosition;
    }
}
