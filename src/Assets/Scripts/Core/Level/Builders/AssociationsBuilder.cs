/*
 * Builds the items of an associations level from a list of element models. It picks objective
 * models by generation, walks each one's component keys down to leaf models, and spawns those
 * leaves as blocked items, each placed relative to the item spawned before it. Fake items are
 * picked from generation 1 and spawned before the objective leaves, and BuildAdditionalObjects
 * runs last with the total item count. Every picking step shares one used-key list, reset in
 * Build, so a later pick skips keys an earlier one took. Build must run before CreateItem is
 * called, since CreateItem relies on the lists Build creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.Level.Associations;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Builders
{
    public class AssociationsBuilder : LevelHOBuilder
    {
        List<AssociationsElementModel> m_modelList;
        /// <summary>
        /// This is the same list object as Build's instants output, so items added later by
        /// CreateItem also appear in the caller's list.
        /// </summary>
        List<Associations_Element> m_instants;
        /// <summary>
        /// Maps each objective key to the leaf models that must be spawned for it.
        /// </summary>
        Dictionary<string, List<AssociationsElementModel>> m_toBuildDictionary;
        List<string> m_usedItemKeys;

        Vector3 m_scale;

        internal void Build(
            LevelModel levelModel,
            List<AssociationsElementModel> modelList,
            GameObject itemPrefab,
            Transform parent,
            out List<Associations_Element> instants,
            out List<string> objectives,
            out List<AssociationsElementModel> selectedModels,
            Func<Sprite> getCristal,
            GameObject commonPrefab,
            GameObject leavesPrefab,
            Sprite bombSprite,
            ref List<LeavesHO> leavesList,
            ref List<CellLeaves> leavesPositions,
            List<LevelController.AreaRect> areas
        )
        {

            m_itemsAreaShape = areas;
            m_currentModel = levelModel;
            m_getCristal = getCristal;
            m_itemPrefab = itemPrefab;
            m_itemsParent = parent;
            m_commonPrefab = commonPrefab;
            m_leavesPrefab = leavesPrefab;
            m_bombSprite = bombSprite;
            m_leavesList = leavesList;
            m_leavesPositions = leavesPositions;

            // Reset on every build so that keys taken for an earlier level do not block picks in
            // this one.
            m_usedItemKeys = new List<string>();
            SetUpField();

            m_modelList = modelList;

            instants = new List<Associations_Element>();
            m_instants = instants;
            objectives = new List<string>();
            m_scale = Vector3.one;

            // The test is one-sided, so any aspect ratio below 4/3 + 0.002 gets the 0.7 scale. A
            // 4:3 screen gives 0 and is scaled down, while 16:9 gives about 1.778 - 1.333 = 0.444
            // and keeps scale 1.
            if (Singleton<ApplicationContainer>.Instance.AspectRatio - 4F / 3F < 0.002)
            {
                m_scale = Vector3.one * 0.7F;
            }

            var siluet = levelModel.Siluet;

            m_toBuildDictionary = new Dictionary<string, List<AssociationsElementModel>>();
            selectedModels = new List<AssociationsElementModel>();

            // Generations are drawn from highest to lowest, so larger objectives claim their keys
            // and components first. FindAll returns new lists, so GenerateObjectives can remove
            // picks without changing m_modelList.
            GenerateObjectives(levelModel.ThirdPairCount, objectives, m_modelList.FindAll(x => x.Generation == 4), ref selectedModels);
            GenerateObjectives(levelModel.SecondPairCount, objectives, m_modelList.FindAll(x => x.Generation == 3), ref selectedModels);
            GenerateObjectives(levelModel.PairCount, objectives, m_modelList.FindAll(x => x.Generation == 2), ref selectedModels);

            objectives = ShuffleList(objectives);
            // Fakes are chosen after the objectives, so they skip every key the objectives and
            // their components took. They are spawned before the objective leaves.
            BuildFakeItems(levelModel.FakeCount, m_scale);

            // prev carries across objectives, so only the very first leaf gets a random position.
            // Every later leaf, including the first leaf of the next objective, is placed relative
            // to the leaf spawned just before it.
            LevelItem prev = null;
            foreach (string objective in objectives)
            {
                foreach (var model in m_toBuildDictionary[objective])
                {
                    prev = CreateItem(model, prev, m_scale);
                    prev.IsBlocked = true;
                }
            }

            BuildAdditionalObjects(m_instants.Count);
        }

        /// <summary>
        /// Each pick retries random indices until a candidate has an unused key and, by
        /// ContainsOneOf, no taken component. The list must therefore hold a usable candidate for
        /// each of the pairCount picks. The pick is then removed from potentialObjective so that
        /// later draws cannot hit it.
        /// </summary>
        private void GenerateObjectives(int pairCount, List<string> objectives, List<AssociationsElementModel> potentialObjective, ref List<AssociationsElementModel> selectedModels)
        {
            for (int i = 0; i < pairCount; i++)
            {
                int index;
                do
                {
                    index = UnityEngine.Random.Range(0, potentialObjective.Count);
                } while (m_usedItemKeys.Contains(potentialObjective[index].Key) || ContainsOneOf(m_usedItemKeys, potentialObjective[index].Components));

                m_usedItemKeys.Add(potentialObjective[index].Key);
                string objective = potentialObjective[index].Key;
                selectedModels.Add(potentialObjective[index]);

                var toBuildList = new List<AssociationsElementModel>();
                objectives.Add(objective);
                SelectComponents(potentialObjective[index].Components, toBuildList, ref selectedModels);
                m_toBuildDictionary.Add(objective, toBuildList);
                potentialObjective.RemoveAt(index);
            }
        }

        /// <summary>
        /// Walks the component keys depth first. A model with components is recorded in
        /// selectedModels and in the used keys, then expanded further. A model with no components
        /// is a leaf and goes to toBuildList. Example: k1 has components k2 and k3, k2 has
        /// components k4 and k5, and k3 has none, so the result is toBuildList [k4, k5, k3] and
        /// selectedModels gains k2. Every key must exist in m_modelList, because Find then returns
        /// null and reading its Components throws.
        /// </summary>
        void SelectComponents(List<string> components, List<AssociationsElementModel> toBuildList, ref List<AssociationsElementModel> selectedModels)
        {
            foreach (string key in components)
            {
                var model = m_modelList.Find(x => x.Key == key);
                if (model.Components.Count > 0)
                {
                    selectedModels.Add(model);
                    m_usedItemKeys.Add(model.Key);
                    SelectComponents(model.Components, toBuildList, ref selectedModels);
                }
                else
                {
                    m_usedItemKeys.Add(model.Key);
                    toBuildList.Add(model);
                }
            }
        }

        /// <summary>
        /// Needs at least count generation 1 models that are not yet used, or the draw loop keeps
        /// retrying. The depth offset is startZ plus StepZ times the loop index, counted from 0 on
        /// each call.
        /// </summary>
        void BuildFakeItems(int count, Vector3 scale, float startZ = 0.0F, bool isRotate = true)
        {
            Associations_Element prev = null;
            var fakeModels = m_modelList.FindAll(x => x.Generation == 1);
            for (int i = 0; i < count; i++)
            {
                Associations_Element instant = UnityEngine.Object.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<Associations_Element>();

                int randomIndex;
                do
                {
                    randomIndex = UnityEngine.Random.Range(0, fakeModels.Count);
                } while (m_usedItemKeys.Contains(fakeModels[randomIndex].Key));

                AssociationsElementModel selectedModel = fakeModels[randomIndex];
                m_usedItemKeys.Add(selectedModel.Key);

                instant.Initialize(selectedModel.Sprite, selectedModel.Key);

                instant.transform.localScale = scale;

                float rotation = 0F;
                if (isRotate)
                {
                    rotation = UnityEngine.Random.Range(0, 360);
                }

                float posX, posY;
                if (prev == null)
                {
                    GetRandomPosition(out posX, out posY);
                }
                else
                {
                    var position = GeneratePairPosition(prev);
                    posX = position.x;
                    posY = position.y;
                }

                instant.transform.localPosition = new Vector3(
                    posX,
                    posY,
                    instant.transform.localPosition.z + startZ + StepZ * i
                );

                instant.transform.rotation = Quaternion.Euler(new Vector3(0.0F, 0.0F, rotation));

                m_instants.Add(instant);
            }
        }

        /// <summary>
        /// Registers the key without checking for duplicates. With randomizePosition false, the
        /// item sits at x = 0, y = 0. The depth offset is StepZ times the item count before this
        /// item is added, so with 5 items already built it gets 5 * StepZ on top of the prefab's
        /// own z.
        /// </summary>
        internal Associations_Element CreateItem(AssociationsElementModel itemModel, LevelItem prev, Vector3 scale, bool randomizePosition = true, bool randomizeRatation = true)
        {

            Associations_Element instant = UnityEngine.Object.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<Associations_Element>();
            m_usedItemKeys.Add(itemModel.Key);
            instant.Initialize(itemModel.Sprite, itemModel.Key);

            instant.transform.localScale = scale;

            float rotation = 0F;
            if (randomizeRatation)
            {
                rotation = UnityEngine.Random.Range(0, 360);
            }
            float posX = 0;
            float posY = 0;
            if (randomizePosition)
            {
                if (prev != null)
                {
                    var position = GeneratePairPosition(prev);
                    posX = position.x;
                    posY = position.y;
                }
                else
                {
                    GetRandomPosition(out posX, out posY);
                }
            }

            instant.transform.localPosition = new Vector3(
                posX,
                posY,
                instant.transform.localPosition.z + StepZ * m_instants.Count
            );

            instant.transform.rotation = Quaternion.Euler(new Vector3(0.0F, 0.0F, rotation));

            m_instants.Add(instant);
            return instant;
        }

        /// <summary>
        /// Splits the screen into a 4 by 3 grid and returns the centres of two rows of four cells,
        /// left to right, lower row first. Example: width 8, height 6 and minimum point (-4, -3)
        /// give 2 by 2 cells, x at -3, -1, 1 and 3, and rows at y 0 and 2, which are the middle and
        /// top rows.
        /// </summary>
        List<Vector2> BuildGridForLeaves()
        {
            var poses = new List<Vector2>();

            float width = Singleton<ApplicationContainer>.Instance.Width / 4F;
            float height = Singleton<ApplicationContainer>.Instance.Height / 3F;

            var startPos = new Vector2(Singleton<ApplicationContainer>.Instance.ScrenMinPoint.x + width / 2F,
                Singleton<ApplicationContainer>.Instance.ScrenMinPoint.y + 3F * (height / 2F));

            for (int y = 0; y < 2; y++)
            {
                for (int x = 0; x < 4; x++)
                {
                    poses.Add(new Vector2(startPos.x + width * x, startPos.y));
                }
                startPos = new Vector2(startPos.x, startPos.y + height);
            }

            return poses;
        }
    }
}
