/*
 * A gnome tile that holds a gnome number and a list of cells forming its parts, with a fixed
 * priority of 10. DestroyGnome plays a sound and rotates the tile back to zero over 0.3 seconds.
 * When the rotation ends, it moves the tile to layer 10 and unsubscribes from the base events.
 */
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.Level.MatchThree.MatchThreeTiles
{
    public class TileGnomes : MatchThreeTile
    {
        /// <summary>
        /// Stays at -1 until a caller assigns a number through GnomeNumber.
        /// </summary>
        private int _gnomeNumber = -1;

        private Sprite m_gnomesSprite;

        private List<MatchThreeCell> _partList;

        public List<MatchThreeCell> PartList
        {
            get
            {
                return _partList;
            }
            set
            {
                _partList = value;
            }
        }
        public int GnomeNumber
        {
            get
            {
                return _gnomeNumber;
            }
            set
            {
                _gnomeNumber = value;
            }
        }
        public override void Initialize(Sprite sprite)
        {
            base.Initialize(sprite);

            Priority = 10;
            // Keeps the sprite passed in, which base.Initialize has also received.
            m_gnomesSprite = sprite;
        }
        public void DestroyGnome(int tempNum)
        {
            GnomeFlyAwayAnimation(tempNum);
        }
        private void GnomeFlyAwayAnimation(int tempNum)
        {
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("m3/Found You!");

            // The callback runs only once the rotation finishes, so the layer change and the
            // unsubscription happen at the end of the animation.
            RotateTo(Vector3.zero, 0.3f, () =>
            {
                var tempGO = new ItemData { IsGnome = true };

                SetLayerIndex(10);
                tempGO.tempGO = gameObject;

                UnInitEvents();
            });
        }
        public override void Destroy()
        {
            base.Destroy();
        }

        protected override void InitEvents()
        {
            base.InitEvents();
        }
        protected override void UnInitEvents()
        {
            base.UnInitEvents();
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
