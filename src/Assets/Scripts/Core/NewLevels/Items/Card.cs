/*
 * Builds one card from a list of items. It shuffles them, lays them out in a fixed grid chosen by
 * how many there are, and scales each to a common size. It also keeps a second list of "true"
 * items that other code picks or assigns as the card's answers. AssignItems must run before the
 * methods that read m_items, since that list is only filled there. GetItemForMatch and both
 * SetTrueItem overloads grow or reset the true list. The nested factory lets Zenject create cards
 * already flagged as fake.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.Items
{
    public class Card : MonoBehaviour
    {
        /// <summary>
        /// Items counted as this card's answers; GetItemForMatch and SetTrueItem append to it, and
        /// the four-argument SetTrueItem clears it first.
        /// </summary>
        [SerializeField] private List<LevelItem> m_trueItems = new List<LevelItem>();
        [SerializeField] private int m_ID = -1;
        /// <summary>
        /// The shuffled working list, set only by AssignItems; it is null until then.
        /// </summary>
        private List<LevelItem> m_items;
        [SerializeField] private bool m_isFalse = false;

        public List<LevelItem> Items
        {
            get => m_items;
        }

        public List<LevelItem> TrueItems
        {
            get => m_trueItems;
        }

        public bool IsFake => m_isFalse;
        public int ID => m_ID;

        public void SetIsFalseCard(bool isFalse)
        {
            m_isFalse = isFalse;
        }

        public void AssignItems(List<LevelItem> items)
        {
            // The shuffled result is stored and laid out at once, so items keep their shuffled
            // order as grid slots.
            m_items = Singleton<ApplicationContainer>.Instance.Utility.ListOperation.ShuffleList(items);
            SetUpItemsPosition();
        }

        /// <summary>
        /// Sets the clickable flag on every item and always clears the bot lock, whatever the flag
        /// is.
        /// </summary>
        public void LockUnlockCard(bool flag)
        {
            for (int i = 0; i < m_items.Count; i++)
            {
                m_items[i].IsClickable = flag;
                m_items[i].LockByBot(false);
            }
        }

        /// <summary>
        /// Picks a random item not yet in the true list and records it, so repeated calls return
        /// different items. With an empty true list any item can be chosen.
        /// </summary>
        public LevelItem GetItemForMatch()
        {
            int x = -1;
            LevelItem levelItem = null;

            if (m_trueItems.Count == 0)
            {
                x = UnityEngine.Random.Range(0, m_items.Count);
                levelItem = m_items[x];
            }
            else
            {
                var restItems = new List<LevelItem>(m_items);
                restItems.RemoveAll(it => m_trueItems.Contains(it));
                x = UnityEngine.Random.Range(0, restItems.Count);
                levelItem = restItems[x];
            }

            m_trueItems.Add(levelItem);
            return levelItem;
        }

        public void SetTrueItem(LevelItem trueItem)
        {
            m_trueItems.Add(trueItem);
        }

        /// <summary>
        /// Rebuilds the answers as exactly two items: slot 0 takes item2's ID and sprite, and a
        /// random slot x takes item1's. With a non-null texture list, every other slot gets the
        /// next sprite and a fresh ID above maxID.
        /// </summary>
        public void SetTrueItem(LevelItem item1, LevelItem item2, int maxID, List<Sprite> newtexture)
        {
            m_trueItems.Clear();
            // The integer Range excludes its upper bound, so x falls in 1..Count-1 and never
            // overlaps slot 0; this needs at least two items.
            int x = UnityEngine.Random.Range(1, m_items.Count);

            m_items[x].SetID(item1.ID);
            m_items[x].SetSprite(item1.Sprite, false);

            m_items[0].SetID(item2.ID);
            m_items[0].SetSprite(item2.Sprite, false);

            m_trueItems.Add(m_items[0]);
            m_trueItems.Add(m_items[x]);

            if (newtexture != null)
            {
                for (int i = 0; i < m_items.Count; i++)
                {
                    m_items[i].gameObject.SetActive(true);
                    m_items[i].IsMove = false;

                    if (i != 0 && i != x)
                    {
                        m_items[i].SetSprite(newtexture[0], false);
                        // maxID is a local copy, so the raised IDs are not passed back to the
                        // caller. For example, maxID 10 with four items gives the two filler slots
                        // IDs 11 and 12.
                        maxID++;
                        m_items[i].SetID(maxID);
                        // Takes sprites from the front of the caller's list and removes them, so
                        // the caller's list shrinks by one per filler slot.
                        newtexture.Remove(newtexture[0]);
                    }
                }
            }

            SetUpItemsPosition();
        }

        public void SetID(int value)
        {
            m_ID = value;
        }

        /// <summary>
        /// Reparents each item to this card and places it in its grid slot. The slot is recorded as
        /// both start and spawn position. Items that are null or have no sprite are skipped.
        /// </summary>
        public void SetUpItemsPosition()
        {
            for (int i = 0; i < m_items.Count; i++)
            {
                if (m_items[i] == null || m_items[i].Sprite == null)
                {
                    continue;
                }

                m_items[i].gameObject.SetActive(true);
                m_items[i].transform.parent = transform;

                float biggestSideSize = Mathf.Max(m_items[i].Sprite.rect.width, m_items[i].Sprite.rect.height);
                Vector3 pos = FormulaPosition(m_items.Count, i);

                m_items[i].SetPosition(pos);
                m_items[i].SetInitialSpawnPosition(pos);
                
                // Scales the sprite's larger side to 180 pixels' worth: a 360-pixel sprite gets
                // scale 0.5, and a 90-pixel one gets 2.
                m_items[i].SetScale(Vector3.one * 180 / biggestSideSize);
            }
        }

        /// <summary>
        /// Fixed layouts by item count, all slightly offset in z. With two items y is 1.5 and -1.5;
        /// with three, y is -2.4, 0 and 2.4. With six items, or any count not listed, even indices
        /// go to x 1.4 and odd ones to x -1.4, while i%3 picks y 2.4, 0 or -2.4.
        /// </summary>
        private Vector3 FormulaPosition(int countItems, int currentIndex)
        {
            Vector3 pos = Vector3.zero; 

            switch (countItems)
            {
                case 1:
                    pos = new Vector3(0 , 0, -0.01f);
                    break;
                case 2:
                    pos = new Vector3(0, (0.5f - currentIndex % 2) * 3, -0.01f);
                    break;
                case 3:
                    pos = new Vector3(0, (currentIndex - 1) * 2.4f, -0.01f);
                    break;
                case 6:
                    pos = new Vector3((0.5f - currentIndex % 2) * 2.8f, (1 - currentIndex % 3) * 2.4f, -0.01f);
                    break;
                case 8:
                    // With eight items i%4 picks the row (y 2.7, 0.9, -0.9, -2.7), and adding i/4
                    // flips the column parity for indices 4-7. Index 0 goes to (1.25, 2.7) and
                    // index 4 to (-1.25, 2.7), so each row holds one item per column.
                    pos = new Vector3((0.5f - ((currentIndex + currentIndex / 4) % 2)) * 2.5f, (1.5f - currentIndex % 4) * 1.8f, -0.01f);
                    break;
                default:
                    pos = new Vector3((0.5f - currentIndex % 2) * 2.8f, (1 - currentIndex % 3) * 2.4f, -0.01f);
                    break;
            }
            return pos;
        }

        public void SetPos(Vector3 pos)
        {
            transform.localPosition = pos;
        }

        /// <summary>
        /// Zenject factory whose Create overload marks the new card as fake or real straight after
        /// creating it.
        /// </summary>
        public class FactoryItemCard : PlaceholderFactory<Card>
        {
            public Card Create(bool isFalse)
            {
                var card = Create();
                card.SetIsFalseCard(isFalse);
                return card;
            }
        }
    }
}
