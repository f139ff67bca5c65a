/*
 * Holds a shuffled list of level items, makes them children of this card and lays them out by item
 * count, and sets whether the player or the bot may use them. AssignItems must run before the
 * other methods, because they read the list it stores. SetUpItemsPosition can run again later to
 * lay out the same items without turning them.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;

namespace Assets.Scripts.Core.Level
{
    public class Card : MonoBehaviour
    {
        private List<LevelItem> m_cardItems;
        public List<LevelItem> CardItems => m_cardItems;
        /// <summary>
        /// Unity's Vector3 == allows a tiny tolerance, so a forward direction very close to the
        /// shared face-up constant still counts.
        /// </summary>
        public bool IsFaceUp => transform.forward == Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.GlobalConst.FACE_UP;
        public bool IsFakeCard { get; private set; }

        public void AssignItems(List<LevelItem> cardItems, bool rotate = true, bool isFake = false)
        {
            m_cardItems = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.Utility.ListOperation.ShuffleList(cardItems);
            IsFakeCard = isFake;
            SetUpItemsPosition(rotate);
        }

        public void SetUpItemsPosition(bool rotate = false)
        {
            // Item counts other than 1, 2, 3, 6 or 8 still become active children of the card, but
            // their position and scale are left as they were.
            for (int j = 0; j < m_cardItems.Count; j++)
            {
                m_cardItems[j].gameObject.SetActive(true);
                m_cardItems[j].transform.parent = transform;

                if (rotate)
                {
                    // Integer Random.Range excludes 4, so the angle is 0, 90, 180 or 270 degrees.
                    float randomAngle = 90.0f * Random.Range(0, 4);
                    m_cardItems[j].transform.rotation = Quaternion.Euler(new Vector3(0, 0, randomAngle));
                }

                // Scale is the target size divided by the sprite's larger pixel side, so a
                // 560-pixel sprite shown alone gets 280 / 560 = 0.5.
                float maxSize = Mathf.Max(m_cardItems[j].SpriteRenderer.sprite.rect.width, m_cardItems[j].SpriteRenderer.sprite.rect.height);
                if (m_cardItems.Count == 1)
                {
                    // Each item gets its own depth, 0.02 further along negative z per index.
                    m_cardItems[j].transform.localPosition = new Vector3(0, 0, -0.02f * (j + 1));
                    m_cardItems[j].transform.localScale = Vector3.one * 280f / maxSize;
                }
                else if (m_cardItems.Count == 2)
                {
                    m_cardItems[j].transform.localPosition = new Vector3(0, (0.5f - j % 2) * 3, -0.02f * (j + 1));
                    m_cardItems[j].transform.localScale = Vector3.one * 280f / maxSize;
                }
                else if (m_cardItems.Count == 3)
                {
                    m_cardItems[j].transform.localPosition = new Vector3(0, (j - 1) * 2.4f, -0.02f * (j + 1));
                    m_cardItems[j].transform.localScale = Vector3.one * 200f / maxSize;
                }
                else if (m_cardItems.Count == 6)
                {
                    m_cardItems[j].transform.localPosition = new Vector3((0.5f - j % 2) * 2.8f, (1 - j % 3) * 2.4f, -0.02f * (j + 1));
                    m_cardItems[j].transform.localScale = Vector3.one * 200f / maxSize;
                }
                else if (m_cardItems.Count == 8)
                {
                    // The j / 4 term flips the column for the second four items: j = 5 gives x =
                    // 1.25 and y = 0.9.
                    m_cardItems[j].transform.localPosition = new Vector3((0.5f - ((j + j / 4) % 2)) * 2.5f, (1.5f - j % 4) * 1.8f, -0.02f * (j + 1));
                    m_cardItems[j].transform.localScale = Vector3.one * 165f / maxSize;
                }
            }
        }

        /// <summary>
        /// Sets the flag on every item currently assigned to the card.
        /// </summary>
        public void SetCardAvailableForPlayer(bool isAvailableForPlayer)
        {
            foreach (var item in m_cardItems)
            {
                item.IsAvailableForPlayer = isAvailableForPlayer;
            }
        }

        public void SetCardAvailableForBot(bool isAvailableForBot)
        {
            foreach (var item in m_cardItems)
            {
                item.IsAvailableForBot = isAvailableForBot;
            }
        }
    }
}
