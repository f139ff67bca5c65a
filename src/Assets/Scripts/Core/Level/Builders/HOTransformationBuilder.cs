/*
 * Lays out a transformation level: it copies the per-group sprite lists into a private pool,
 * places decoy items, then creates linked pairs or triples of TransformationElement objects from
 * that pool. Every pick removes the sprite from the pool and drops any list left with fewer than
 * two sprites, so decoys and objectives draw from what remains. Depth is stacked in StepZ units:
 * decoys take the lowest slots, each objective group takes the next slot, and TopZ is set above
 * them. CreateItem reads m_instants and m_currentModel, which BuildSimpleItems sets, so
 * BuildSimpleItems must run first.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.Core.Level.Transformation;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.Tools;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Builders {
    internal class HOTransformationBuilder : LevelHOBuilder {
        /// <summary>
        /// Copied from the level model; routes decoy and objective placement through RandomPosBW
        /// and decides where the black-and-white material is applied.
        /// </summary>
        private bool m_isBlackWhite;
        private bool m_isHalf;
        private bool m_isBigsmall;
        /// <summary>
        /// One array per pair or triple, in build order until reversed; this is the same list
        /// object handed back through the out parameter.
        /// </summary>
        private List<TransformationElement[]> m_instants;
        /// <summary>
        /// Private sprite pool, one list per source node, consumed as items are built.
        /// </summary>
        private List<List<Sprite>> m_spriteList;
        /// <summary>
        /// Scale for every item built in this pass: 0.7 when the aspect ratio is under about 4:3
        /// plus 0.002, otherwise 1.
        /// </summary>
        private Vector3 m_scale;
            
        /// <summary>
        /// Stores the inputs in the base builder's fields, then works in a fixed order: field
        /// setup, decoys, objectives, reversal, additional objects, TopZ. Decoys come first because
        /// they consume the pool before the objectives, and the objectives' startZ is computed from
        /// FakeCount.
        /// </summary>
        public void BuildSimpleItems(
            LevelModel levelModel,
            List<RentimeLoadedSpriteListNode> spriteList, 
            GameObject itemPrefab, 
            Transform parent, 
            out List<TransformationElement[]> instants, 
            out List<HO_Element> fakeItems,
            Func<Sprite> getCristal,
            GameObject commonPrefab,
            GameObject leavesPrefab,
            Sprite bombSprite,
            ref List<LeavesHO> leavesList, 
            ref List<CellLeaves> leavesPositions,
            List<LevelController.AreaRect> areas
        ) {
            m_currentModel = levelModel;
            // Works on a copy so removing used sprites never changes the caller's lists.
            m_spriteList = CopyList(spriteList);
            m_getCristal = getCristal;
            m_itemPrefab = itemPrefab;
            m_itemsParent = parent;
            m_commonPrefab = commonPrefab;
            m_leavesPrefab = leavesPrefab;
            m_bombSprite = bombSprite;
            m_leavesList = leavesList;
            m_leavesPositions = leavesPositions;
            m_itemsAreaShape = areas;
                
            SetUpField(m_currentModel.Word > 0 || m_currentModel.Siluet > 0);

            m_isBlackWhite = levelModel.IsBlackWhite;

            // The out list and m_instants are the same object, so groups added by the generators
            // reach the caller.
            instants = new List<TransformationElement[]>();
            m_instants = instants;

            m_scale = Vector3.one;

            // Compares the raw difference, so any ratio below about 1.3353 shrinks items, portrait
            // ones included: 4:3 gives 0 and scale 0.7, while 16:9 gives 0.444 and keeps scale 1.
            if (ApplicationContainer.Instance.AspectRatio - 4f / 3f < 0.002) {
                m_scale = Vector3.one * 0.7f;
            }
            
            // Decoys occupy z = 0 to (FakeCount - 1) * StepZ, so the objectives start at FakeCount
            // * StepZ.
            BuildFakeItems(out fakeItems, levelModel.FakeCount, m_scale);
                
            // Any other type builds no objectives and leaves m_instants empty.
            switch (m_currentModel.Type) {
                case "transformation":
                    GenerateObjectivesPair(levelModel.PairCount, levelModel.FakeCount * StepZ);
                    break;
                case "transformationTripples":
                    GenerateObjectivesTripple(levelModel.PairCount, levelModel.FakeCount * StepZ);
                    break;
            }
                
            // After this the most recently built group comes first; BuildAdditionalObjects
            // receives only the group count.
            m_instants.Reverse();
                
            BuildAdditionalObjects(m_instants.Count, false);
                
            // Leaves three spare steps above all decoys and groups; for example, 5 decoys and 4
            // pairs give TopZ = 12 * StepZ.
            TopZ = (m_currentModel.FakeCount + m_instants.Count + 3) * StepZ;
        }

        /// <summary>
        /// Builds new lists that hold the same sprite references, one per node and in the same
        /// order.
        /// </summary>
        private List<List<Sprite>> CopyList(List<RentimeLoadedSpriteListNode> spriteList) 
        {
            var result = new List<List<Sprite>>();

            for (var i = 0; i < spriteList.Count; ++i) 
            {
                var list = new List<Sprite>();
                
                foreach (var sprite in spriteList[i].Value) 
                {
                    list.Add(sprite);
                }
                
                result.Add(list);
            }

            return result;
        }

        /// <summary>
        /// Each iteration picks a list with at least two sprites, takes two entries A and B out of
        /// it and makes a pair: a first element showing A and B, and a second showing A alone. When
        /// not in black-and-white mode, the second element is placed from the first through
        /// GeneratePairPosition, and the first is placed from the previous pair's second. The loop
        /// ends early once no list has two sprites, so fewer than count pairs can result.
        /// </summary>
        private void GenerateObjectivesPair(int count, float startZ = 0) {
            TransformationElement prevItem = null;
            TransformationElement transformationElement1 = null;
            Sprite spriteA = null;
            Sprite spriteB = null;
            var index = 0;

            for (var i = 0; i < count && m_spriteList.Count > 0; ++i) {
                
                index = UnityEngine.Random.Range(0, m_spriteList.Count);
                
                // Tries up to Count times to find a list with at least two sprites. If none is
                // found, it takes the first such list, or stops when there is none.
                for (var j = 0; m_spriteList[index].Count < 2 && j < m_spriteList.Count; ++j) {
                    index = UnityEngine.Random.Range(0, m_spriteList.Count);
                }

                if (m_spriteList[index].Count < 2) {
                    index = m_spriteList.FindIndex(list => list.Count >= 2);
                    if (index < 0) {
                        break;
                    }
                }

                spriteA = m_spriteList[index][UnityEngine.Random.Range(0, m_spriteList[index].Count)];
                m_spriteList[index].Remove(spriteA);

                spriteB = m_spriteList[index][UnityEngine.Random.Range(0, m_spriteList[index].Count)];
                m_spriteList[index].Remove(spriteB);

                // A list with fewer than two sprites left cannot supply another pair, so it leaves
                // the pool and its remaining sprite is not drawn again.
                if (m_spriteList[index].Count < 2) {
                    m_spriteList.RemoveAt(index);
                }

                // Only the first element gets the model's black-and-white flag for RandomPosBW;
                // the second always passes false and is the only one that can be staying.
                prevItem = CreateItem(spriteA, spriteB, transformationElement1, ElementType.HoElement, m_scale,
                    startZ, true, true, m_currentModel.IsBlackWhite, false);
                // Sits half a step above its partner, and both add StepZ for each group already
                // built; for example, the third pair lands at startZ + 2 * StepZ and startZ + 2.5
                // * StepZ.
                transformationElement1 = CreateItem(spriteA, null, prevItem, ElementType.HoElement, m_scale, startZ + StepZ / 2f,
                    true, true, false, m_currentModel.IsStaying);

                // KeyPair links both elements of group i; KeyA and KeyB are set on the first
                // element only.
                prevItem.KeyPair = i;
                prevItem.KeyA = i;
                prevItem.KeyB = -i;
                transformationElement1.KeyPair = i;

                // The black-and-white material goes on the second element only.
                if (m_isBlackWhite) {
                    transformationElement1.SetShader(ApplicationContainer.Instance.UIController.BWMaterial);
                }
                    
                m_instants.Add(new TransformationElement[] {
                    prevItem,
                    transformationElement1
                });
            }
        }
        
        /// <summary>
        /// Uses the same selection as the pair generator, but each group has three elements: the
        /// first shows A and B, and the next two show A only. Each element is positioned from the
        /// one before it, and the first is positioned from the previous group's third. Only two
        /// sprites leave the pool per group.
        /// </summary>
        private void GenerateObjectivesTripple(int count, float startZ = 0) {
            TransformationElement prevItem = null;
            TransformationElement transformationElement1 = null;
            TransformationElement transformationElement2 = null;
            Sprite spriteA = null;
            Sprite spriteB = null;
            var index = 0;

            for (var i = 0; i < count && m_spriteList.Count > 0; ++i) {
                        
                index = UnityEngine.Random.Range(0, m_spriteList.Count);
                
                for (var j = 0; m_spriteList[index].Count < 2 && j < m_spriteList.Count; ++j) {
                    index = UnityEngine.Random.Range(0, m_spriteList.Count);
                }

                if (m_spriteList[index].Count < 2) {
                    index = m_spriteList.FindIndex(list => list.Count >= 2);
                    if (index < 0) {
                        break;
                    }
                }

                spriteA = m_spriteList[index][UnityEngine.Random.Range(0, m_spriteList[index].Count)];
                m_spriteList[index].Remove(spriteA);

                spriteB = m_spriteList[index][UnityEngine.Random.Range(0, m_spriteList[index].Count)];
                m_spriteList[index].Remove(spriteB);

                if (m_spriteList[index].Count < 2) {
                    m_spriteList.RemoveAt(index);
                }

                prevItem = CreateItem(spriteA, spriteB, transformationElement2, ElementType.HoElement, m_scale,
                    startZ, true, true, false, false);
                transformationElement1 =
                    CreateItem(spriteA, null,  prevItem, ElementType.HoElement, m_scale, startZ + StepZ / 3, true, true, false, false);
                // Depths step by a third of StepZ (startZ, startZ + StepZ/3 and startZ + 2 *
                // StepZ/3), plus StepZ for each group already built.
                transformationElement2 = CreateItem(spriteA, null, transformationElement1, ElementType.HoElement,
                    m_scale, startZ + 2 * StepZ / 3, true, true, false, false);
                // CheckTripplePosition receives all three positions, and its result replaces the
                // position CreateItem chose for the third element.
                transformationElement2.transform.localPosition = CheckTripplePosition(prevItem.transform.localPosition,
                    transformationElement1.transform.localPosition, transformationElement2.transform.localPosition);

                // KeyPair is set on all three elements; KeyA and KeyB are set on the first two
                // only.
                prevItem.KeyPair = i;
                prevItem.KeyA = i;
                prevItem.KeyB = -i;
                transformationElement1.KeyPair = i;
                transformationElement1.KeyA = i;
                transformationElement1.KeyB = -i;
                transformationElement2.KeyPair = i;
                    
                m_instants.Add(new TransformationElement[] {
                    prevItem,
                    transformationElement1,
                    transformationElement2
                });
            }
        }
        /// <summary>
        /// Makes count plain HO_Element decoys from the pool. The retry looks for a list with two
        /// or more sprites but has no fallback, unlike the objective generators, so after Count
        /// failed draws it takes a sprite from whatever list it landed on.
        /// </summary>
        private void BuildFakeItems(out List<HO_Element> fakeList, int count, Vector3 scale, bool isRotate = true) {
            HO_Element item = null;
            Sprite sprite = null;
            bool flag = false;

            fakeList = new List<HO_Element>();
            var index = 0;

            for (var j = 0; j < count; ++j) {
                
                index = UnityEngine.Random.Range(0, m_spriteList.Count);
                
                for (var j2 = 0; m_spriteList[index].Count < 2 && j2 < m_spriteList.Count; ++j2) 
                {
                    index = UnityEngine.Random.Range(0, m_spriteList.Count);
                }

                sprite = m_spriteList[index][UnityEngine.Random.Range(0, m_spriteList[index].Count)];
                // The sprite leaves the pool, so objectives built later cannot use it.
                m_spriteList[index].Remove(sprite);

                if (m_spriteList[index].Count < 2) {
                    m_spriteList.RemoveAt(index);
                }

                item = UnityEngine.Object.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
                item.Initialize(sprite, ElementType.HoElement, BoxType.none, false, false, m_itemsAreaShape);

                item.transform.localScale = scale;
                
                var degRotation = 0.0f;

                // flag starts false and flips only in black-and-white mode, so the 2nd, 4th and
                // later even-numbered decoys get the material, and RandomPosBW alternates its
                // argument.
                if (m_isBlackWhite & flag) {
                    item.SetShader(ApplicationContainer.Instance.UIController.BWMaterial);
                }

                if (m_isBigsmall) {
                    item.transform.localScale = !flag ? scale * 0.8f : scale * 1.2f;
                }

                if (isRotate) {
                    // The integer overload of Range excludes the maximum, so angles are whole
                    // degrees from 0 to 359.
                    degRotation = UnityEngine.Random.Range(0, 360);
                }

                Vector3 randomPosition;
                
                if (m_isBlackWhite) {
                    randomPosition = RandomPosBW(flag);

                    flag = !flag;
                } else {
                    randomPosition = GetRandomPosition();
                }
                
                // Decoy j sits at depth j * StepZ.
                item.transform.localPosition = new Vector3(randomPosition.x, randomPosition.y, j * StepZ);
                item.transform.rotation = Quaternion.Euler(new Vector3(0, 0, degRotation));
                
                fakeList.Add(item);
            }
        }

        private void BuildFakeColorItems(out List<HO_Element> fakeList, int count, Vector3 scale, bool isRotate = true) {
            fakeList = new List<HO_Element>();
        }
        
        /// <summary>
        /// Instantiates one element under the items parent, initialises it with A, the optional B,
        /// the staying flag and the area shapes, and scales it. Its position comes from RandomPosBW
        /// in black-and-white mode, otherwise from GeneratePairPosition when a previous item is
        /// given, otherwise at random. When randomizePosition is false, position and depth stay as
        /// instantiated.
        /// </summary>
        public TransformationElement CreateItem(
            Sprite spriteA, 
            Sprite spriteB, 
            LevelItem prevItem, 
            ElementType type, 
            Vector3 scale, 
            float startZ, 
            bool randomizePosition, 
            bool randomizeRatation, 
            bool BWFlag, 
            bool stayingFlag
        ) {
            var transformationElement = UnityEngine.Object.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<TransformationElement>();
            transformationElement.Initialize(spriteA, spriteB, stayingFlag, m_itemsAreaShape);
            transformationElement.transform.localScale = scale;
            var num = 0.0f;
            
            if (randomizeRatation) {
                num = UnityEngine.Random.Range(0, 360);
            }

            Vector3 vector3;
            if (randomizePosition) {
                if (m_isBlackWhite) {
                    vector3 = RandomPosBW(BWFlag);
                } else if (prevItem != null) {
                    vector3 = GeneratePairPosition(prevItem);
                } else {
                    vector3 = GetRandomPosition();
                }
                
                // Depth adds StepZ for each group already in m_instants, so the caller's startZ
                // only sets the offset within the group.
                transformationElement.transform.localPosition = new Vector3(vector3.x, vector3.y,
                    startZ + StepZ * m_instants.Count);
            }

            transformationElement.transform.rotation = Quaternion.Euler(new Vector3(0, 0, num));

            // Only staying elements of a staying level record their start depth, which is the same
            // value used for their position.
            if (m_currentModel.IsStaying & stayingFlag) {
                transformationElement.SetStartZ(startZ + StepZ * m_instants.Count);
            }

            return transformationElement;
        }
    }
}
