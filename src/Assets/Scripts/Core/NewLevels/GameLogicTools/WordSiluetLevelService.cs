/*
 * Keeps track of which item IDs are shown in the word or silhouette panel slots, stored in
 * LevelDataModel.EnableItem, and answers what each slot should display. The fill methods choose
 * positive-ID items from the end of the level item list, stepping over an ID's whole group at a
 * time. FillPanel and FillPanelSiluets then send the names or sprites through the event holder.
 * The ChangeEnable methods set m_index to a slot and update the slot contents after a guess. The
 * readers ChangeItemInPanel, ChangeItemInPanelSiluets, CheckString and ChekSprite read the slot at
 * m_index, so one of the index-setting methods must run first. The value -2 in a slot marks it
 * empty.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    public class WordSiluetLevelService
    {
        private LevelDataModel m_levelDataModel;

        /// <summary>
        /// Slot of the item last handled by a ChangeEnable method; -1 until one of them sets it.
        /// </summary>
        private int m_index = -1;
        /// <summary>
        /// Slot count that ChangeEnableTrueItem rebuilds, set by both silhouette fill methods.
        /// </summary>
        private int m_siluetsCount;
        private int m_wordCount;
        /// <summary>
        /// Saved count RestoreSiluets refills with; m_wordCount plays the same role for
        /// RestoreWords.
        /// </summary>
        private int m_siluetCount;
        private float m_fiIlSprite = 1f;

        public int Index
        {
            get { return m_index; }
        }

        public float FillSprite
        {
            get => m_fiIlSprite;
            set => m_fiIlSprite = value;
        }

        public WordSiluetLevelService(LevelDataModel levelDataModel)
        {
            m_levelDataModel = levelDataModel;
        }

        public void FillPanel(int wordCount)
        {
            Debug.Log("!!! fill panel");
            
            m_wordCount = wordCount;
            m_levelDataModel.EnableItem.Clear();
            List<string> names = new List<string>();
            int currentIndexCount = 0;
            // Only items with a positive ID can fill a slot.
            List<LevelItem> tempItems = m_levelDataModel.LevelItems.FindAll(it => it.ID > 0);

            foreach (var item in tempItems)
            {
                // Localization key is "Tools/" followed by the first space-separated word of the
                // item's NameTexture.
                item.LocalizedName =
                    I2.Loc.LocalizationManager.GetTranslation("Tools/" +
                        item.NameTexture.Split(' ')[0]);
            }
            
            for (var j = 0; j < m_wordCount; j++)
            {
                // Walks back from the end one ID group at a time. For example, IDs [1,1,2,2,3,3]
                // with 2 words give index 5 (ID 3), which adds 2, then index 3 (ID 2). An ID's
                // items must sit together at the end of the list, and there must be enough of
                // them, or the index goes below zero.
                int indexItem = (tempItems.Count - currentIndexCount - 1);
                LevelItem tempItem = tempItems[indexItem];
                currentIndexCount += m_levelDataModel.LevelItems.FindAll(it => it.ID == tempItem.ID).Count;
                m_levelDataModel.EnableItem.Add(tempItem.ID);
                
                string name = tempItem.LocalizedName;
                names.Add(name);
            }

            ApplicationContainer.Instance.EventHolder.FillWordsPanels(names);
        }

        public void RestoreWords()
        {
            FillPanel(m_wordCount);
        }

        public void RestoreSiluets()
        {
            FillPanelSiluets(m_siluetCount);
        }
        public void FillPanelSiluets(int siluetaCount)
        {
            m_siluetCount = siluetaCount;
            m_levelDataModel.EnableItem.Clear();
            List<Sprite> sprites = new List<Sprite>();
            m_siluetsCount = siluetaCount;
            int currentIndexCount = 0;
            List<LevelItem> tempItems = m_levelDataModel.LevelItems.FindAll(it => it.ID > 0);
            for (var j = 0; j < m_siluetCount; j++)
            {
                int indexItem = (tempItems.Count - currentIndexCount - 1);
                LevelItem tempItem = tempItems[indexItem];
                currentIndexCount += m_levelDataModel.LevelItems.FindAll(it => it.ID == tempItem.ID).Count;
                m_levelDataModel.EnableItem.Add(tempItem.ID);
                
                if (m_levelDataModel.IsAssociation)
                {
                    // Association levels show the key texture recorded for the pair ID; other
                    // levels show the item's own sprite.
                    sprites.Add(m_levelDataModel.TexturesForAssociation[tempItem.ID]);
                }
                else
                {
                    sprites.Add(tempItem.Sprite);
                }
            }
            ApplicationContainer.Instance.EventHolder.FillSiluetPanels(sprites);
        }
        
        public void FillPanelSiluetsFromAssociativeSerie(int siluetaCount)
        {
            List<Sprite> sprites = new List<Sprite>();
            m_siluetsCount = siluetaCount;
            // Triple series start one item further from the end. Unlike FillPanelSiluets this
            // method does not clear EnableItem, so the chosen IDs are appended.
            int currentIndexCount = m_levelDataModel.IsAssociativeSeriesTriple ? 1 : 0;
            List<LevelItem> tempItems = m_levelDataModel.LevelItems.FindAll(it => it.ID > 0);
            for (var j = 0; j < siluetaCount; j++)
            {
                int indexItem = (tempItems.Count - currentIndexCount - 1);
                LevelItem tempItem = tempItems[indexItem];
                currentIndexCount += m_levelDataModel.LevelItems.FindAll(it => it.ID == tempItem.ID).Count;
                m_levelDataModel.EnableItem.Add(tempItem.ID);
                
                if (m_levelDataModel.IsAssociation)
                {
                    sprites.Add(m_levelDataModel.TexturesForAssociation[tempItem.ID]);
                }
                else
                {
                    sprites.Add(tempItem.Sprite);
                }
            }
        }

        /// <summary>
        /// Runs after an item is found. If its ID is not in a slot, m_index becomes -1 and nothing
        /// changes. If two items with that ID remain, the slot stays as it is. Otherwise LevelItems
        /// is re-sorted by ascending ID and scanned from the highest index down to index 1. The
        /// first nonzero ID not already shown replaces the slot, with ID -1 written as the -2 empty
        /// marker.
        /// </summary>
        public void ChangeEnableItem(int IDItem)
        {
            if (m_levelDataModel.EnableItem.Count > 0)
            {
                int id = IDItem;
                m_index = m_levelDataModel.EnableItem.IndexOf(id);
                if (m_index < 0)
                {
                    Debug.Log("Index = " + m_index);
                    return;
                }

                var temp = m_levelDataModel.LevelItems.FindAll(it => it.ID == IDItem).Count;
                if (temp == 2)
                    return;
                
                m_levelDataModel.LevelItems = m_levelDataModel.LevelItems.OrderBy(it => it.ID).ToList();
                for (var i = m_levelDataModel.LevelItems.Count - 1; i > 0; i--)
                {
                    if (!m_levelDataModel.EnableItem.Contains(m_levelDataModel.LevelItems[i].ID) && m_levelDataModel.LevelItems[i].ID != 0)
                    {
                        if (m_levelDataModel.LevelItems[i].ID == -1)
                        {
                            m_levelDataModel.EnableItem[m_index] = -2;
                            return;
                        }
                        m_levelDataModel.EnableItem[m_index] = m_levelDataModel.LevelItems[i].ID;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Sets m_index to the slot of the wrongly chosen ID (-1 if it is not shown) and plays the
        /// incorrect-plate animation for that slot.
        /// </summary>
        public void ChangeEnableFalseItem(int IDitem)
        {
            m_index = m_levelDataModel.EnableItem.IndexOf(IDitem);
            LevelItem item = m_levelDataModel.LevelItems.Find(it => it.ID == IDitem);
            
            ApplicationContainer.Instance.EventHolder.OnPlayIncorrectOneOddPlateAnimation(m_index);
        }

        /// <summary>
        /// Records the slot of the correct ID before rebuilding all m_siluetsCount slots from the
        /// end of the list. Once the items run out the remaining slots get -2; for example,
        /// positive items [4,4] with 3 slots give [4,-2,-2]. With no positive items, EnableItem is
        /// left empty.
        /// </summary>
        public void ChangeEnableTrueItem(int IDitem)
        {
            if (m_levelDataModel.EnableItem.Count > 0)
            {
                m_index = m_levelDataModel.EnableItem.IndexOf(IDitem);
            }

            m_levelDataModel.EnableItem.Clear();
            int currentIndexCount = 0;
            List<LevelItem> tempItems = m_levelDataModel.LevelItems.FindAll(it => it.ID > 0);
            if (tempItems.Count == 0)
                return;
            
            for (var j = 0; j < m_siluetsCount; j++)
            {
                int indexItem = (tempItems.Count - currentIndexCount - 1);
                if (indexItem < 0)
                {
                    m_levelDataModel.EnableItem.Add(-2);
                    continue;
                }
                LevelItem tempItem = tempItems[indexItem];
                currentIndexCount += m_levelDataModel.LevelItems.FindAll(it => it.ID == tempItem.ID).Count;
                m_levelDataModel.EnableItem.Add(tempItem.ID);
            }
        }
    
        /// <summary>
        /// Returns null for an empty slot, and an empty string when no item has the slot's ID.
        /// </summary>
        public string ChangeItemInPanel()
        {
            string name = string.Empty;
            if (m_levelDataModel.EnableItem[m_index] != -2)
            {
                var item = m_levelDataModel.LevelItems.Find(it => it.ID == m_levelDataModel.EnableItem[m_index]);
                if(item != null)
                    name = item.LocalizedName;
            }
            else
            {
                name = null;
            }
            return name;
        }

        /// <summary>
        /// Returns null for an empty slot or when no item has the slot's ID.
        /// </summary>
        public Sprite ChangeItemInPanelSiluets()
        {
            Sprite spriteSiluet = null;
            if (m_levelDataModel.EnableItem[m_index] != -2)
            {
                var item = m_levelDataModel.LevelItems.Find(it => it.ID == m_levelDataModel.EnableItem[m_index]);
                if(item != null)
                    if (m_levelDataModel.IsAssociation)
                    {
                        spriteSiluet = m_levelDataModel.TexturesForAssociation[item.ID];
                    }
                    else
                    {
                        spriteSiluet = item.Sprite;
                    }
            }
            return spriteSiluet;
        }

        /// <summary>
        /// Reads the slot at m_index; returns null for an empty slot or when no item matches.
        /// </summary>
        public string CheckString(int index)
        {
            string name = null;
            if (m_levelDataModel.EnableItem[m_index] != -2)
            {
                var temp = m_levelDataModel.LevelItems.Find(it => it.ID == m_levelDataModel.EnableItem[m_index]);
                if(temp != null)
                    name = temp.LocalizedName;
            }
            return name;
        }
        
        /// <summary>
        /// One sprite per slot in slot order; every slot must hold an ID that some item has,
        /// because the found item is used directly.
        /// </summary>
        public List<Sprite> ChangeItemInPanelAssociativeSerie()
        {
            List<Sprite> tempSprites = new List<Sprite>();
            for (var i = 0; i < m_levelDataModel.EnableItem.Count; i++)
            {
                var tempID = m_levelDataModel.EnableItem[i];
                var temp = m_levelDataModel.LevelItems.Find(it => it.ID == tempID);
                tempSprites.Add(temp.Sprite);
            }
            return tempSprites;
        }
        
        /// <summary>
        /// Same lookup as ChangeItemInPanelSiluets, reading the slot at m_index.
        /// </summary>
        public Sprite ChekSprite(int index)
        {
            Sprite sprite = null;
            if (m_levelDataModel.EnableItem[m_index] != -2)
            {
                var temp = m_levelDataModel.LevelItems.Find(it => it.ID == m_levelDataModel.EnableItem[m_index]);
                if (temp != null)
                    if (m_levelDataModel.IsAssociation)
                    {
                        sprite = m_levelDataModel.TexturesForAssociation[temp.ID];
                    }
                    else
                    {
                        sprite = temp.Sprite;
                    }
            }
            return sprite; 
        }
    }
}
