/*
 * Makes a puzzle piece draggable until it is dropped near its stored target position. It then
 * locks the piece there, turns off its collider, reports its index through a callback and fires a
 * particle trigger. Pieces initialized as already placed start locked on the target. Drag start,
 * drag end and each missed drop are announced on the global event holder.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.Core.Puzzle
{
    public class PuzzleItem : Level.LevelItem
    {
        [SerializeField]
        private PolygonCollider2D m_collider;
        [SerializeField]
        private Vector3 m_truePosition = Vector3.zero;
        [SerializeField]
        private Animator m_particle;
        [SerializeField]
        private float m_placingRadius = 0.5f;
        private Action<int> m_onPlacedAction;

        private int m_index = -1;

        private bool m_isPlaced = false;

        private const float FRONT_LAYER_POS = -3.1f;

        public Vector3 TruePosition
        {
            get { return m_truePosition; }
        }

        public void InitializePuzzle(int index, bool isPlaced, Action<int> onPlacedAction = null)
        {
            // Screens narrower than 16:9 get larger negative drag and drop margins.
            if (Singleton<System.Application.ApplicationContainer>.Instance.AspectRatio < 1.777777777f)
            {
                    m_dragNDropMargin = new Vector4(-1.7f, -2f, -1.7f, -2.7f);
            }
            else
            {
                m_dragNDropMargin = new Vector4(-1f, -1f, -1f, -2.4f);
            }

            SetupShapeRect();

            if (isPlaced == false)
            {
                m_isDruggable = true;
                m_onPlacedAction = onPlacedAction;
                m_index = index;
            }
            else
            {
                m_isDruggable = false;
                m_collider.enabled = false;

                transform.localPosition = m_truePosition;
            }

            // Recorded after the branch, so for a placed piece the start position is the target
            // position.
            m_startPosition = transform.localPosition;
            m_isPlaced = isPlaced;
        }

        public override void OnMouseDown()
        {
            base.OnMouseDown();
            Singleton<System.Application.ApplicationContainer>.Instance.EventHolder.OnStartPuzzleDrag();
            // Subtracts 2 from z while dragging; OnMouseUp restores the start z before comparing
            // positions.
            this.transform.localPosition += new Vector3(0, 0, -2);
        }

        public override void OnMouseUp()
        {
            base.OnMouseUp();
            Singleton<System.Application.ApplicationContainer>.Instance.EventHolder.OnEndPuzzleDrag();
            Vector3 truePuzzlePosition = new Vector3(transform.localPosition.x, transform.localPosition.y, m_startPosition.z);
            // Only x and y count. With the piece at (1.2, 0.9) and the target at (1.0, 1.0), the
            // distance is about 0.22, which is below the default radius of 0.5, so the piece
            // snaps.
            if ((Vector3.ProjectOnPlane(truePuzzlePosition - m_truePosition, Vector3.forward)).magnitude < m_placingRadius)
            {
                transform.localPosition = TruePosition;
                m_isDruggable = false;
                m_collider.enabled = false;
                m_isPlaced = true;

                m_onPlacedAction.Invoke(m_index);
                ShotParticles();

                return;
            }

            // A missed drop moves the piece to z -3.1 and lets the event listeners rearrange the
            // puzzle positions.
            truePuzzlePosition.z = FRONT_LAYER_POS;
            transform.localPosition = truePuzzlePosition;
            Singleton<System.Application.ApplicationContainer>.Instance.EventHolder.OnSetPuzzlesPositions(this);
        }

        public void ShotParticles()
        {
            m_particle.SetTrigger("Shot");
        }

        public void SetTruePositionInInspector()
        {
            Vector3 pos = transform.localPosition;
            // z is fixed at -1 whatever the current depth.
            m_truePosition = new Vector3(pos.x, pos.y, -1);
        }

        public void SetPuzzleDepthPos(float zPos)
        {
            Vector3 pos = transform.localPosition;
            pos = new Vector3(pos.x, pos.y, zPos);
            transform.localPosition = pos;
        }

        public void ChangeColliderActivity(bool isActive)
        {
            // A placed piece can have its collider turned off but never turned back on.
            if (m_isPlaced && isActive)
            {
                return;
            }

            m_collider.enabled = isActive;
           
        }
    }

}
