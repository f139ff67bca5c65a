/*
 * Draws a stretched sprite between two scene objects, with glow markers at each end, and keeps it
 * aligned while they move. Initialize records the endpoints, computes per-end offsets to each
 * LevelItem's shape center, picks the condition that keeps the line alive, and starts a per-frame
 * coroutine. That coroutine repositions this line and every subline added through AddSubline. A
 * subline starts no loop of its own, so its parent's loop moves it. The show-next, destroy-one and
 * destroy-all events each remove the line together with its sublines.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Singleton<Assets.Scripts.System.Application.ApplicationContainer>;


namespace Assets.Scripts.Core.Level
{
    public class HintLine : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer m_sprite;

        [SerializeField]
        private GameObject m_mainGlowAnim;

        [SerializeField]
        private GameObject m_secondGlowAnim;

        [SerializeField]
        private float m_ZPos;

        /// <summary>
        /// Endpoint positions from the last UpdatePosition, already shifted to shape centers and
        /// placed at m_ZPos.
        /// </summary>
        private Vector3 m_A_pos = Vector3.zero, m_B_pos = Vector3.zero;
        private Transform m_A, m_B;
        private Coroutine m_lifeRoutine;
        private List<HintLine> m_subline = new List<HintLine>();
        /// <summary>
        /// Offsets from each endpoint's pivot to its item's shape center, rotated by the item's
        /// local rotation. They stay zero when the endpoint has no LevelItem, and are computed
        /// once, so a later rotation is not followed.
        /// </summary>
        private Vector2 m_shapeShiftA = Vector2.zero, m_shapeShiftB = Vector2.zero;
        private LevelItem m_itemA;
        private Func<bool> m_loopCondition;



        public void Initialize(Transform A, Transform B, bool allowItembasedCondition = true)
        {
            m_A = A;
            m_B = B;

            // Must run before the condition is chosen, because it is what sets m_itemA.
            CalculateShapeShift();

            // With an item at A, the line lives until that item is matched; otherwise it lives
            // until either endpoint is destroyed or inactive.
            if (m_itemA != null && allowItembasedCondition)
                m_loopCondition = ItemBasedCondition;
            else
                m_loopCondition = TransformaBasedCondition;


            UpdatePosition();

            m_lifeRoutine = StartCoroutine(UpdatePositionSequence());
            InitEvent();
        }

        public void InitializeAsSubline(Transform A, Transform B)
        {
            m_A = A;
            m_B = B;

            CalculateShapeShift();

            // Only the parent shows the main glow at the shared start. No coroutine or event
            // subscription is set up here, so the parent both moves and destroys this line.
            m_mainGlowAnim.gameObject.SetActive(false);
            UpdatePosition();
        }

        void InitEvent()
        {
            Instance.EventHolder.OnShowNextHintLineEvent += OnShowNextHintLine;
            Instance.EventHolder.OnDestroyHintLineEvent += DestroySelf;
            Instance.EventHolder.OnDestroyAllHintObjectsEvent += DestroySelf;
        }

        void UnInitEvent()
        {
            // Guards teardown when the application container is already gone.
            if (Instance == null)
            {
                return;
            }

            Instance.EventHolder.OnShowNextHintLineEvent -= OnShowNextHintLine;
            Instance.EventHolder.OnDestroyHintLineEvent -= DestroySelf;
            Instance.EventHolder.OnDestroyAllHintObjectsEvent -= DestroySelf;
        }

        public void AddSubline(HintLine line)
        {
            m_subline.Add(line);
        }

        void CalculateShapeShift()
        {
            var item = m_A.GetComponent<LevelItem>();
            if (item != null)
            {
                m_itemA = item;
                m_shapeShiftA = item.GetShapeCenter();
                // Rotating the offset keeps the anchor on the visible center of a rotated item.
                m_shapeShiftA = m_A.localRotation * m_shapeShiftA;
            }

            item = m_B.GetComponent<LevelItem>();
            if (item != null)
            {
                m_shapeShiftB = item.GetShapeCenter();
                m_shapeShiftB = m_B.localRotation * m_shapeShiftB;
            }
        }

        IEnumerator UpdatePositionSequence()
        {
            while (m_loopCondition())
            {
                UpdatePosition();

                foreach (var line in m_subline)
                {
                    line.UpdatePosition();
                }

                yield return null;
            }

            // Reached once the condition fails; the next-hint request is raised with true.
            Instance.EventHolder.ShowNextHintLine(true);
        }

        bool TransformaBasedCondition()
        {
            return m_A != null && m_A.gameObject.activeInHierarchy
                && m_B != null && m_B.gameObject.activeInHierarchy;
        }

        bool ItemBasedCondition()
        {
            return m_itemA != null && !m_itemA.IsMatchItem;
        }

        public void UpdatePosition()
        {
            m_A_pos = new Vector3(m_A.position.x + m_shapeShiftA.x, m_A.position.y + m_shapeShiftA.y, m_ZPos);
            transform.position = m_A_pos;

            m_B_pos = new Vector3(m_B.position.x + m_shapeShiftB.x, m_B.position.y + m_shapeShiftB.y, m_ZPos);
            m_secondGlowAnim.transform.position = m_B_pos;

            // The sprite is stretched to the endpoint distance and turned so its local x axis
            // points from A to B; e.g. A at (0,0) and B at (3,4) gives width 5.
            m_sprite.size = new Vector2((m_B_pos - m_A_pos).magnitude, m_sprite.size.y);
            m_sprite.transform.right = m_B_pos - m_A_pos;
        }

        private void OnShowNextHintLine(bool debitTry)
        {
            DestroySelf();
        }

        private void DestroySelf()
        {
            StopCoroutine(m_lifeRoutine);
            Destroy(gameObject);
            foreach (var item in m_subline)
            {
                Destroy(item.gameObject);
            }
        }

        private void OnDestroy()
        {
            UnInitEvent();
        }
    }
}
