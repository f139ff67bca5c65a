/*
 * Holds the play-field bounds, spawn-area limits, bottom-UI limits and screen-unit values as plain
 * settable floats. Nothing is validated, and every value is zero until it is assigned.
 */
using UnityEngine;

namespace Assets.Scripts.Core.NewLevels.Models
{
    public class LevelBorderDataModel
    {
        public float MinX { get; set; }
        public float MinY { get; set; }

        public float MaxX { get; set; }
        public float MaxY { get; set; }

    


        public float MinXSpawnArea { get; set; }
        public float MinYSpawnArea { get; set; }

        public float BottomUIMinYValue { get; set; }
        public float FakeItemMinYSpawnArea { get; set; }

        public float BottomMinXPosition { get; set; }
        public float BottomMaxXPosition { get; set; }


        public float MaxXSpawnArea { get; set; }
        public float MaxYSpawnArea { get; set; }
        public Vector2 UnitsScreen { get; set; }
        public float OffSetScreen { get; set; }
    }
}
