/*
 * Builds random level objectives from a sprite pool. Each of model.PairCount picks removes one
 * figure from a copy of the pool and pushes a two-sprite pair onto one of model.Siluet stacks, and
 * the sprites left over become the trash list. The three Generate methods read the pool
 * differently: as single sprites used twice, as consecutive pairs, or as groups of three whose
 * first two form the pair. They also store the prefab and parent that CreateItem uses, so a
 * Generate call must come before CreateItem.
 */
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Tossing
{
    class TossingBuilder
    {
        protected float m_stepZ = -0.2f;

        protected LevelModel m_currentModel;

        protected List<Sprite> m_spriteList;

        protected GameObject m_itemPrefab;

        protected Transform m_itemsParent;

        public void GenerateSimpleObjective(LevelModel model, ICollection<Sprite> spriteList, GameObject itemPrefab, Transform itemsParent, out Stack<Sprite[]>[] objective, out List<Sprite> trash)
        {
            m_spriteList = new List<Sprite>(spriteList);
            objective = new Stack<Sprite[]>[model.Siluet];

            for (int i = 0; i < model.Siluet; i++)
            {
                objective[i] = new Stack<Sprite[]>();
            }

            int randFigure;
            int randSiluet;

            m_itemPrefab = itemPrefab;
            m_itemsParent = itemsParent;

            // siluetQueue holds the last Siluet - 2 silhouette indices, seeded randomly, and a new
            // pick must avoid all of them. With Siluet 5 a stack is never chosen twice within
            // three picks, and at least two candidates always remain free.
            Queue<int> siluetQueue = new Queue<int>();

            for (int i = 0; i < model.Siluet - 2; i++)
            {
                siluetQueue.Enqueue(UnityEngine.Random.Range(0, model.Siluet));
            }

            for (int i = 0; i < model.PairCount; i++)
            {
                // Each used figure is removed from the pool, so pairs never repeat. The pool must
                // hold at least PairCount sprites, or indexing fails once it is empty.
                randFigure = UnityEngine.Random.Range(0, m_spriteList.Count);

                do
                {
                    randSiluet = UnityEngine.Random.Range(0, model.Siluet);
                } while (siluetQueue.Contains(randSiluet));

                siluetQueue.Enqueue(randSiluet);
                // Enqueue followed by Dequeue keeps the queue length fixed, so the oldest excluded
                // silhouette becomes allowed again.
                siluetQueue.Dequeue();

                objective[randSiluet].Push(new Sprite[2] { m_spriteList[randFigure], m_spriteList[randFigure] });
                m_spriteList.RemoveAt(randFigure);
            }

            trash = new List<Sprite>(m_spriteList);
        }

        public void GenerateHalvesObjective(LevelModel model, ICollection<Sprite> spriteList, GameObject itemPrefab, Transform itemsParent, out Stack<Sprite[]>[] objective, out List<Sprite> trash)
        {
            m_spriteList = new List<Sprite>(spriteList);
            objective = new Stack<Sprite[]>[model.Siluet];

            for (int i = 0; i < model.Siluet; i++)
            {
                objective[i] = new Stack<Sprite[]>();
            }

            int randFigure;
            int randSiluet;

            m_itemPrefab = itemPrefab;
            m_itemsParent = itemsParent;

            Queue<int> siluetQueue = new Queue<int>();

            for (int i = 0; i < model.Siluet - 2; i++)
            {
                siluetQueue.Enqueue(UnityEngine.Random.Range(0, model.Siluet));
            }

            for (int i = 0; i < model.PairCount; i++)
            {
                // The pool is read as consecutive pairs, where figure k is elements 2k and 2k+1.
                // With 10 sprites k ranges over 0–4; picking k = 3 pushes elements 6 and 7 and
                // removes both, which keeps the later pairs aligned.
                randFigure = UnityEngine.Random.Range(0, m_spriteList.Count / 2);

                do
                {
                    randSiluet = UnityEngine.Random.Range(0, model.Siluet);
                } while (siluetQueue.Contains(randSiluet));

                siluetQueue.Enqueue(randSiluet);
                siluetQueue.Dequeue();

                objective[randSiluet].Push(new Sprite[2] { m_spriteList[randFigure * 2], m_spriteList[randFigure * 2 + 1] });
                m_spriteList.RemoveRange(randFigure * 2, 2);
            }

            // A step of 2 takes the first half of each remaining pair, so 6 leftover sprites give
            // 3 trash entries.
            trash = SelectEach(m_spriteList, 0, 2);
        }

        public void GenerateColorObjective(LevelModel model, ICollection<Sprite> spriteList, GameObject itemPrefab, Transform itemsParent, out Stack<Sprite[]>[] objective, out List<Sprite> trash)
        {
            m_spriteList = new List<Sprite>(spriteList);
            objective = new Stack<Sprite[]>[model.Siluet];

            for (int i = 0; i < model.Siluet; i++)
            {
                objective[i] = new Stack<Sprite[]>();
            }

            int randFigure;
            int randSiluet;

            m_itemPrefab = itemPrefab;
            m_itemsParent = itemsParent;

            Queue<int> siluetQueue = new Queue<int>();

            for (int i = 0; i < model.Siluet - 2; i++)
            {
                siluetQueue.Enqueue(UnityEngine.Random.Range(0, model.Siluet));
            }

            for (int i = 0; i < model.PairCount; i++)
            {
                // The pool is read as groups of three spanning 3k to 3k+2. Only the first two
                // sprites form the pair, but all three are removed. With 9 sprites k ranges over
                // 0–2.
                randFigure = UnityEngine.Random.Range(0, m_spriteList.Count / 3);

                do
                {
                    randSiluet = UnityEngine.Random.Range(0, model.Siluet);
                } while (siluetQueue.Contains(randSiluet));

                siluetQueue.Enqueue(randSiluet);
                siluetQueue.Dequeue();

                objective[randSiluet].Push(new Sprite[2] { m_spriteList[randFigure * 3], m_spriteList[randFigure * 3 + 1] });
                m_spriteList.RemoveRange(randFigure * 3, 3);
            }

            // Trash gets the first sprite of each remaining group of three.
            trash = SelectEach(m_spriteList, 0, 3);
        }

        /// <summary>
        /// Uses m_itemPrefab and m_itemsParent from the last Generate call. BWFlag swaps in the UI
        /// controller's BWMaterial. Rotation is around Z only: a random whole number of degrees
        /// from 0 to 359 when randomizeRatation is true, otherwise 0.
        /// </summary>
        public HO_Element CreateItem(Sprite sprite, ElementType type, Vector3 scale, bool randomizeRatation, bool BWFlag)
        {
            HO_Element item = UnityEngine.Object.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
            item.Initialize(sprite, type);
            item.transform.localScale = scale;
            
            if (BWFlag)
            {
                item.SetShader(Singleton<ApplicationContainer>.Instance.UIController.BWMaterial);
            }
            
            float ratation = 0;

            if (randomizeRatation)
            {
                ratation = UnityEngine.Random.Range(0, 360);
            }

            item.transform.rotation = Quaternion.Euler(new Vector3(0, 0, ratation));

            return item;
        }
        /// <summary>
        /// Returns every selectorIndex-th element starting at startIndex; for a list of 7 with
        /// start 0 and step 3, it returns indices 0, 3 and 6. selectorIndex must be positive for
        /// the loop to end.
        /// </summary>
        private List<Sprite> SelectEach(List<Sprite> list, int startIndex, int selectorIndex)
        {
            List<Sprite> returnList = new List<Sprite>();

            for (int i = startIndex; i < list.Count; i += selectorIndex)
            {
                returnList.Add(list[i]);
            }

            return returnList;
        }
    }
}
