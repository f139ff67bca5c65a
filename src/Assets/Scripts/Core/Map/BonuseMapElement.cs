/*
 * Shows one bonus marker on the map. Initialize picks its icon sprite from a type string and
 * records the parent level and index. MoveTo slides the marker to a local position through a
 * coroutine. Only one movement runs at a time, because each MoveTo stops the coroutine it started
 * before.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Core.Map
{
    public class BonuseMapElement : MonoBehaviour
    {
        private readonly bool FREE_BONUSE_LEVEL = false;

        /// <summary>
        /// Both stay -1 until Initialize sets them.
        /// </summary>
        private int m_parentLevel = -1;
        private int m_index = -1;

        [SerializeField] private SpriteRenderer m_spriteItem;
        [SerializeField] private Sprite m_spriteHo;
        [SerializeField] private Sprite m_spritePeiplain;
        [SerializeField] private Sprite m_spriteMemory;
        [SerializeField] private Sprite m_spriteMatchThree;

        private Coroutine m_curenCorutine;


        /// <summary>
        /// Any unknown type string falls back to the same sprite as "pairs".
        /// </summary>
        public void Initialize(string type, int parentLevel, int index)
        {
            switch (type)
            {
                case "pairs":
                    m_spriteItem.sprite = m_spriteHo;
                    break;

                case "matchthree":
                    m_spriteItem.sprite = m_spriteMatchThree;
                    break;

                case "pepline":
                    m_spriteItem.sprite = m_spritePeiplain;
                    break;

                case "memory":
                    m_spriteItem.sprite = m_spriteMemory;
                    break;

                default:
                    m_spriteItem.sprite = m_spriteHo;
                    break;
            }

            m_index = index;
            m_parentLevel = parentLevel;
        }

        public void OnClick()
        {

        }

        /// <summary>
        /// When an earlier movement is stopped, its onFinish callback is never called; only the
        /// newest movement reports completion.
        /// </summary>
        public void MoveTo(Vector3 endPos, Action onFinish = null, float moveSped = 2, float force = 1)
        {
            if (m_curenCorutine != null)
            {
                StopCoroutine(m_curenCorutine);
            }

            m_curenCorutine = StartCoroutine(Move(endPos, onFinish, moveSped, force));
        }

        private IEnumerator Move(Vector3 endPos, Action onFinish, float moveSped, float force)
        {
            bool move = true;
            while (move)
            {
                // Speed is multiplied by force every frame. Force 1 keeps it constant, and larger
                // values speed it up geometrically: speed 2 with force 1.5 gives 3, then 4.5, then
                // 6.75 units per second.
                moveSped = moveSped * force;
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, endPos, Time.deltaTime * moveSped);

                // Exact equality is reached because MoveTowards returns the target once the
                // remaining distance fits within one step. onFinish then runs in that same frame,
                // and the loop ends after one more yield.
                if (transform.localPosition == endPos)
                {
                    move = false;
                    if (onFinish != null)
                    {
                        onFinish();
                    }
                }

                yield return null;
            }
        }
    }
}
