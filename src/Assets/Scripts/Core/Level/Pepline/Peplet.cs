/*
 * Holds one fluid segment of a pipe item: its colour, its fluid sprite and the elements whose
 * trigger links point at touching segments. ChetTriger walks those links depth first, handing this
 * colour to middle segments, reporting colour matches at finish items through EventHolder and
 * recursing onward. Ordinary segments take the colour that reaches them and are visited once per
 * trace. Mix segments collect every distinct colour that enters, add them together in SetColor and
 * can be entered again, so colours from several starts combine. Initialize must run before
 * SetColor or InitDefaults, since both use m_enteredColor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.System.Application;
namespace Assets.Scripts.Core.Level.Pepline
{
    public class Peplet : MonoBehaviour
    {
        [SerializeField]
        private PeplineItem m_myItem;
        
        [SerializeField]
        public List<PepletElement> m_elements;

        [SerializeField]
        private Color32 m_currentColor;

        [SerializeField]
        private SpriteRenderer m_fluid;

        /// <summary>
        /// Distinct colours that have reached a mix segment; SetColor rebuilds the mixed colour
        /// from this list.
        /// </summary>
        private List<Color32> m_enteredColor;

        /// <summary>
        /// True once a trace has coloured this segment; LevelPepline reads it to decide whether a
        /// mix item gets its second trace.
        /// </summary>
        [SerializeField]
        private bool m_isActive;

        /// <summary>
        /// Marks an ordinary segment as visited in the current trace; mix segments never set it.
        /// </summary>
        [SerializeField]
        private bool m_isCheck;

        public SpriteRenderer Fluid
        {
            get
            {
                return m_fluid;
            }
        }

        public List<PepletElement> Elements
        {
            get
            {
                return m_elements;
            }
        }

        public Color32 CurrentColor
        {
            get
            {
                return m_currentColor;
            }
            set
            {
                m_currentColor = value;
            }
        }

        public PeplineItem MyItem
        {
            get
            {
                return m_myItem;
            }
        }

        public bool isActive
        {
            get
            {
                return m_isActive;
            }
            set
            {
                m_isActive = value;
            }
        }

        public void Initialize(Color32 color)
        {
            m_currentColor = color;
            m_fluid.color = m_currentColor;
          


            m_enteredColor = new List<Color32>();
        }

        public void SetRotate(Boolean flag)
        {
            foreach (PepletElement item in m_elements)
            {
                item.IsRotate = flag;
            }
        }

        /// <summary>
        /// Each element is moved by one unit and back around the collider change, so its position
        /// ends where it started.
        /// </summary>
        public void ActiveColider(Boolean flag)
        {
            foreach (PepletElement item in m_elements)
            {

                item.transform.localPosition += Vector3.one;
                item.ActiveColoder(flag);
                item.transform.localPosition -= Vector3.one;
            }
        }


        /// <summary>
        /// Clears the visit flags and all trigger links for a new trace. Only mix segments clear
        /// their colour list, since only they read it.
        /// </summary>
        public void InitDefaults()
        {
            m_isCheck = false;
            m_isActive = false;
   
            foreach (PepletElement item in m_elements)
            {
                item.triggerPeplet = null;
                item.usedColliders.Clear();
            }

            if(MyItem.IsMix)
            m_enteredColor.Clear();
        }

        public void StartRotate()
        {
            m_enteredColor = new List<Color32>();
        }

        /// <summary>
        /// prewItem is the segment the trace came from, and links back to it are skipped. An
        /// ordinary segment returns at once if already visited. A middle neighbour takes this
        /// colour only if it is still inactive or is a mix segment. A finish neighbour is compared
        /// channel by channel and reports true only on an exact RGBA match.
        /// </summary>
        public void ChetTriger(Peplet prewItem)
        {
            if (m_isCheck && !MyItem.IsMix)
                return;
            if(!MyItem.IsMix)
            m_isCheck = true;
            foreach (PepletElement item in m_elements)
            {
                if (item != null)
                {
                    if (item.triggerPeplet != null && item.triggerPeplet != prewItem)
                    {
                        if ((!item.triggerPeplet.MyItem.IsStart && !item.triggerPeplet.MyItem.IsFinish)
                            && (!item.triggerPeplet.isActive || item.triggerPeplet.MyItem.IsMix))
                        {
                            item.triggerPeplet.SetColor(m_currentColor);
                            item.triggerPeplet.isActive = true;
                        }
                        else if (item.triggerPeplet.MyItem.IsFinish)
                        {
                            if(item.triggerPeplet.CurrentColor.a == item.MyPeplet.CurrentColor.a
                                && item.triggerPeplet.CurrentColor.r == item.MyPeplet.CurrentColor.r
                                && item.triggerPeplet.CurrentColor.g == item.MyPeplet.CurrentColor.g
                                && item.triggerPeplet.CurrentColor.b == item.MyPeplet.CurrentColor.b)
                            {
                                ApplicationContainer.Instance.EventHolder.OnCheckFinish(item.triggerPeplet.m_myItem, true);
                            }
                            else
                            {
                                ApplicationContainer.Instance.EventHolder.OnCheckFinish(item.triggerPeplet.m_myItem, false);
                            }

                        }

                        PeplineItem pepplet = item.MyPeplet.MyItem;
                        // A single-colour item recurses into any unvisited neighbour. An item with
                        // more colours recurses only into unvisited ordinary neighbours, so mix
                        // segments are not entered from it.
                        if (m_myItem.ColorCount == 1)
                        {
                            if (!item.triggerPeplet.m_isCheck)
                            {
                                item.triggerPeplet.ChetTriger(item.MyPeplet);
                            }
                        }
                        else
                            if (!item.triggerPeplet.MyItem.IsMix && !item.triggerPeplet.m_isCheck)
                        {
                            item.triggerPeplet.ChetTriger(item.MyPeplet);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the colours channel by channel and caps each at 255; red (255,0,0,255) plus blue
        /// (0,0,255,255) gives (255,0,255,255).
        /// </summary>
        private void MixColor(Color32 otherColor)
        {
            Color32 newColor = m_currentColor;
            // A colour equal to the current one leaves newColor at the current colour, so it keeps
            // the colour.
            if (otherColor.ToString() != m_currentColor.ToString())
            {
                int r = m_currentColor.r + otherColor.r;
                int g = m_currentColor.g + otherColor.g;
                int b = m_currentColor.b + otherColor.b;
                int a = m_currentColor.a + otherColor.a;
                r = r > 255 ? 255 : r;
                g = g > 255 ? 255 : g;
                b = b > 255 ? 255 : b;
                a = a > 255 ? 255 : a;
                newColor = new Color32((byte)r, (byte)g, (byte)b, (byte)a);

            }

            m_currentColor = newColor;

        }
        

        /// <summary>
        /// A mix segment records the colour once, then starts from new Color32(), which is all
        /// zeros, and adds each recorded colour in turn. Red then blue entering gives
        /// (255,0,255,255), and red entering twice still leaves one red in the list. Any other
        /// segment simply takes the incoming colour.
        /// </summary>
        public void SetColor(Color32 otherColor)
        {
            if (MyItem.IsMix)
            {
                if (!m_enteredColor.Contains(otherColor))
                    m_enteredColor.Add(otherColor);
                m_currentColor = new Color32();
                foreach (Color32 c in m_enteredColor)
                {
                    MixColor(c);
                }

            }
            else
            {
                m_currentColor = otherColor;
            }


            m_fluid.color = m_currentColor;
        }
    }
}
