/*
 * Pairs a card with optional flip and move settings. Each setting has its own State, Animated or
 * Complite, which callers can change, while its target values are fixed by its constructor.
 */
using Assets.Scripts.Core.NewLevels.Items;
using UnityEngine;
// ReSharper disable IdentifierTypo
namespace Assets.Scripts.Core.NewLevels.Models
{
    public class CardSpotAnimationModel
    {
        public Card Card { get; set; }
        public FlipSetting FlipSettingData { get; set; }
        public MoveSetting MoveSettingData { get; set; }

        /// <summary>
        /// Move target made of Start, two intermediate points P1 and P2, End and a duration Time;
        /// only State has a public setter.
        /// </summary>
        public class MoveSetting
        {
            public State State { get; set; }
            public Vector3 P1 { get; private set; }
            public Vector3 P2 { get; private set; }
            public Vector3 End { get; private set; }
            public Vector3 Start { get; private set; }
            public float Time { get; private set; }

            public MoveSetting(Vector3 start, Vector3 p1, Vector3 p2, Vector3 end, float time)
            {
                Start = start;
                P1 = p1;
                P2 = p2;
                End = end;
                Time = time;
            }
        }

        public class FlipSetting
        {
            public State State { get; set; }
            /// <summary>
            /// Forward vector to turn toward, set once by the constructor.
            /// </summary>
            public Vector3 NewForvard { get; private set; }

            public FlipSetting(Vector3 newForward)
            {
                NewForvard = newForward;
            }
        }

        public enum State
        {
            Animated,
            Complite
        }
    }
}
