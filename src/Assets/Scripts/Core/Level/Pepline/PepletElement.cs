/*
 * Marks one connection end of a segment: a trigger collider that stores the Peplet of any
 * PepletElement it starts to overlap, which ChetTriger then follows. The link is cleared by
 * Peplet.InitDefaults and by the start check in LevelPepline, not on trigger exit.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Assets.Scripts.Core.Level.Pepline

{
    public class PepletElement : MonoBehaviour
    {
        [SerializeField]
        private BoxCollider2D m_colider;

        [SerializeField]
        private bool m_isRotate;

        [SerializeField]
        private Peplet m_myPeplet;

        public List<Collider2D> usedColliders = new List<Collider2D>();

        private PeplineItem m_temp;

        private Peplet m_triggerPeplet;


        public bool IsRotate
        {
            get
            {
                return m_isRotate;
            }
            set
            {
                m_isRotate = value;
            }
        }

        public Peplet MyPeplet
        {
            get
            {
                return m_myPeplet;
            }
        }

        public Peplet triggerPeplet
        {
            get
            {
                return m_triggerPeplet;
            }
            set
            {
                m_triggerPeplet = value;
            }
        }

        /// <summary>
        /// Only overlaps with another PepletElement count, and a newer overlap replaces the stored
        /// link.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D coll)
        {
            if (coll.GetComponent<PepletElement>() != null)
            {
                m_triggerPeplet = coll.GetComponent<PepletElement>().MyPeplet;
            }
        }

        public void ActiveColoder(bool flag)
        {
            m_colider.enabled = flag;
        }

    }
}
