/*
 * Plain data holder with no logic. It bundles a piece to move with its start speed, target
 * position, start and end cells and columns, and the bomb, rainbow, balloon, ice and ore objects
 * that go with it.
 */
using UnityEngine;

namespace Assets.Scripts.Core.Level.MatchThree
{
    public class MatchThreeMoveModel
    {
        public MatchThreeItem ItemToMove { get; set; }
        public float StartSpeed { get; set; }
        public Vector3 EndPosition { get; set; }
        public MatchThreeCell StartCell { get; set; }
        public MatchThreeCell AcellAnalyz { get; set; }
        public MatchThreeCell BcellAnalyz { get; set; }
        public MatchThreeCell OneItemMatchCell { get; set; }
        public GameObject BombOnCell { get; set; }
        public GameObject RainbowOnCell { get; set; }
        public int StartColumn { get; set; }
        public int EndColumn { get; set; }
        public MatchThreeTile IceOnCell { get; set; }
        public MatchThreeCell EndCell { get; set; }
        public MatchThreeTile OreOnCell { get; set; }
        public GameObject BalloonOnCell { get; set; }
    }
}
