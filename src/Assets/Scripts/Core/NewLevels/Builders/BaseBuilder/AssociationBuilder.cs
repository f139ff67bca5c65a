/*
 * Builds the item pairs for an association level and scatters them around the play area.
 * BuildItems picks a different random key sprite for each pair and creates two items that share
 * one ID, using the first two sprites listed under that key. It also records which key sprite
 * belongs to each pair ID. RandomSortItems then gives every item a random position and rotation
 * from the injected services, plus its own z depth. Build runs these steps in order, so the two
 * getters hold data only after Build has been called.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.GameLogicTools;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using UnityEngine;

namespace Assets.Scripts.Core.NewLevels.Builders.BaseBuilder
{
    public class AssociationBuilder
    {
        private readonly LevelItem.FactoryItem m_factoryItem;
        /// <summary>
        /// Each key sprite maps to a list whose entries 0 and 1 become the two halves of one pair,
        /// so every list needs at least two sprites.
        /// </summary>
        private readonly Dictionary<Sprite, List<Sprite>> m_sprites;

        /// <summary>
        /// Scale given to every item; Build shrinks it to 0.7 when the screen aspect ratio is at or
        /// below the iPad constant.
        /// </summary>
        private Vector3 m_scale = Vector3.one;
        
        private readonly LevelModel m_levelModel;
        private readonly List<LevelItem> m_leveItems;

        /// <summary>
        /// Filled by BuildItems as pair ID to the key sprite chosen for that pair.
        /// </summary>
        private Dictionary<int, Sprite> m_textures = new Dictionary<int, Sprite>();

        private readonly RandomPosForItemService m_randomPosForItemSerice;
        private readonly RandomRotateItemService m_randomRotateItemService;

        public AssociationBuilder(LevelModel levelModel, LevelItem.FactoryItem factoryItem,
            Dictionary<Sprite, List<Sprite>> sprites, RandomPosForItemService randomPosForItemService, RandomRotateItemService randomRotateItemService)
        {
            m_factoryItem = factoryItem;
            m_sprites = sprites;
            m_levelModel = levelModel;
            m_leveItems = new List<LevelItem>();
            m_randomPosForItemSerice = randomPosForItemService;
            m_randomRotateItemService = randomRotateItemService;
        }

        /// <summary>
        /// Returns the live list, which stays empty until Build has run.
        /// </summary>
        public List<LevelItem> GetLevelItems()
        {
            return m_leveItems;
        }

        public Dictionary<int, Sprite> GetTexturesForTransformation()
        {
            return m_textures;
        }

        public void Build()
        {
            // The scale has to be chosen before BuildItems, because each item receives it when it
            // is created.
            if(ApplicationContainer.Instance.AspectRatio <= ApplicationContainer.Instance.GlobalConst.IPAD_ASPECT_RATIO)
                m_scale = Vector3.one*0.7f;
                
            BuildItems();
            RandomSortItems();
        }

        private void BuildItems()
        {
            // Working copy of the keys: a chosen key is removed from it so no two pairs share a
            // key, which means PairCount must not exceed the number of keys.
            var tempKeys = m_sprites.Keys.ToList();

            for (var i = 0; i < m_levelModel.PairCount; i++)
            {
                var tempKey = tempKeys[Random.Range(0, tempKeys.Count)];
                
                var levelItem = m_factoryItem.Create();
                
                // IDs are 1-based and shared by both items of a pair; PairCount 3 gives IDs
                // 1,1,2,2,3,3 in the item list.
                levelItem.SetID(i + 1);
                levelItem.SetScale(m_scale);
                levelItem.SetSprite(m_sprites[tempKey][0]);
                
                var levelItem2 = m_factoryItem.Create();
                
                levelItem2.SetID(i + 1);
                levelItem2.SetScale(m_scale);
                levelItem2.SetSprite(m_sprites[tempKey][1]);
                
                tempKeys.Remove(tempKey);
                m_leveItems.Add(levelItem);
                m_leveItems.Add(levelItem2);
                m_textures.Add(i + 1, tempKey);
            }
        }

        private void RandomSortItems()
        {
            // z + z*i equals -0.1*(i+1), so items 0, 1 and 2 get depths -0.1, -0.2 and -0.3,
            // giving each item its own depth.
            float z = -0.1f;
            for (var i = 0; i < m_leveItems.Count; i ++)
            {
                Vector2 pos = m_randomPosForItemSerice.RandomPairItemPos(m_leveItems[i]);
                Vector3 randomRotate = m_randomRotateItemService.RandomRotate();
                m_leveItems[i].SetPosition(new Vector3(pos.x, pos.y, z + z*i));
                // The same point is stored both as the current position and as the spawn position
                // the item starts from.
                m_leveItems[i].SetInitialSpawnPosition(new Vector3(pos.x, pos.y, z + z*i));
                m_leveItems[i].SetRotate(randomRotate);
            }
        }
    }
}
