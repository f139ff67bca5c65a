/*
 * Builds a memory-card layout of one or more stacked layers from the level model. For each layer
 * it creates face-down card pairs that share a sprite (or a colour or halves sprite pair) and adds
 * one blank card when the cell count is odd. It then builds a grid of Cell slots and places each
 * pair, with the second card on a random free cell near the first. The sprite list is used up as
 * pairs are made, and card IDs come from a counter shared by all layers. Only the first layer
 * starts active and the others are grayed; Build must run before the two getters return anything.
 */
using Assets.Scripts.Core.NewLevels.GameLogicTools;
using Assets.Scripts.Core.NewLevels.Items;
using static Assets.Scripts.Core.NewLevels.Items.MemoriesCard;
using Assets.Scripts.System.DataBase.Models.Level;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.NewLevels.Builders.BaseBuilder
{
    public class MemoriesBuilder
    { 
        /// <summary>
        /// Used both as the spacing factor, which puts cell centers CARD_SIZE * 2 = 1.8 units
        /// apart, and as an offset in the centering formulas in CreateCellPos.
        /// </summary>
        private const float CARD_SIZE = 0.9f;
        private const float FIELD_OFFSET_Y = 0.5f;
        private const float FIELD_OFFSET_X = 0.2f;

        /// <summary>
        /// BuildItems clamps layer sizes from the model to 1..6 wide and 1..5 high, so a layer has
        /// at most 30 cells.
        /// </summary>
        private const int MAX_LAYER_WIDTH = 6;
        private const int MAX_LAYER_HEIGHT = 5;

        private LevelItem.FactoryItem m_factoryItem;
        private FactoryItemMemoriesCard m_factoryItemMemoriesCard;
        private List<Sprite> m_sprites;
        private LevelModel m_levelModel;

        /// <summary>
        /// Collects every picture item created in all layers; GetLevelItems returns this list as it
        /// is.
        /// </summary>
        private List<LevelItem> m_levelItems;
        /// <summary>
        /// One list per layer, in layer order. Within a layer the two cards of a pair are adjacent
        /// and a blank card, if any, is last; SetCardsPos relies on this order.
        /// </summary>
        private List<List<MemoriesCard>> m_levelMemoriesCards;
        /// <summary>
        /// One grid per layer, indexed [row, column]. Cell is a reference type, so marking a
        /// fetched cell occupied also updates the grid.
        /// </summary>
        private List<Cell[,]> m_cells = new List<Cell[,]>();

        private RandomRotateItemService m_randomRotateItemService;
        private Material m_bwMaterial;
        /// <summary>
        /// Running count of cards made in all layers, blank ones included. It gives each real card
        /// its ID, so IDs keep rising from one layer to the next.
        /// </summary>
        private int cardsCreated;
        //количество ячеек в радиусе клетки
        private int m_radiusRandom = 2;

        public MemoriesBuilder(LevelModel levelModel, 
            LevelItem.FactoryItem factoryItem,
            List<Sprite> sprites,
            RandomRotateItemService randomRotateItemService,
            FactoryItemMemoriesCard factoryItemMemoriesCard,
            Material bwMaterial,
            int difikalty)
        {
            m_levelModel = levelModel;
            m_factoryItem = factoryItem;
            m_sprites = sprites;
            m_randomRotateItemService = randomRotateItemService;
            m_factoryItemMemoriesCard = factoryItemMemoriesCard;
            m_levelItems = new List<LevelItem>();
            m_levelMemoriesCards = new List<List<MemoriesCard>>();
            m_bwMaterial = bwMaterial;
            // The difficulty argument replaces the default radius of 2 and becomes the search
            // radius used by GetEmtyCellOnRadius.
            m_radiusRandom = difikalty;
        }

        /// <summary>
        /// Returns the live list, not a copy, and it stays empty until Build has run.
        /// </summary>
        public List<LevelItem> GetLevelItems()
        {
            return m_levelItems;
        }

        public List<List<MemoriesCard>> GetLevelMemoriesCards()
        {
            return m_levelMemoriesCards;
        }

        public void Build()
        {
            BuildItems();
        }

        private void BuildItems()
        {
            // A model with no layers builds nothing and leaves both result lists empty.
            if (m_levelModel.LayerWidth.Count == 0)
            {
                return;
            }

            for (int i = 0; i < m_levelModel.LayerWidth.Count; i++)
            {
                // Layers get decreasing depth: with 3 layers, layer 0 gets 3, layer 1 gets 2 and
                // layer 2 gets 1, which CreateCellPos turns into z = -3, -2 and -1. LayerHeight is
                // read at the same index, so it needs at least as many entries as LayerWidth.
                int level = m_levelModel.LayerWidth.Count - i;
                int sizeX = Mathf.Clamp(m_levelModel.LayerWidth[i], 1, MAX_LAYER_WIDTH);
                int sizeY = Mathf.Clamp(m_levelModel.LayerHeight[i], 1, MAX_LAYER_HEIGHT);
                // The clamped height is passed as BuildLayer's sizeX and the width as its sizeY,
                // so inside BuildLayer and CreateCellPos sizeX is the row count and sizeY the
                // column count. Only layer 0 is built active.
                BuildLayer(i, level, sizeY, sizeX, (i == 0));
            }
        }

        private void BuildLayer(int idx, int zIndex, int sizeX, int sizeY, bool isActiveLayer = false)
        {
            List<MemoriesCard> memoriesCards = new List<MemoriesCard>();
            // Pairs are made for half the cells, rounded down: a 3x3 layer gets 4 pairs, then one
            // blank card below. If the sprite list is empty, CreatePair adds nothing and the layer
            // can end up with fewer cards than cells.
            for (int i = 0; i < (sizeX * sizeY) / 2; i++)
            {
                CreatePair(idx, i, isActiveLayer, memoriesCards);
            }

            if (sizeX * sizeY % 2 > 0)
            {
                CreateFakeCard(idx, -1, isActiveLayer, memoriesCards);
            }
            // The layer's list is added to m_levelMemoriesCards before SetCardsPos runs, because
            // SetCardsPos looks it up by layer index.
            CreateCellPos(memoriesCards, sizeX, sizeY, zIndex, idx);
            m_levelMemoriesCards.Add(memoriesCards);
            SetCardsPos(idx);
        }

        private void CreatePair(int layerID, int itemID, bool isActive, List<MemoriesCard> cards)
        {
            if(m_sprites.Count <= 0)
            {
                return;
            }

            Sprite sprite = null;
            List<Sprite> spritesForColor = new List<Sprite>();
            if (m_levelModel.IsColor)
            {
                // Colour levels take two sprites from one triple of the list; see
                // GetSpriteForCollor.
                spritesForColor = GetSpriteForCollor(2);
            }
            else if (m_levelModel.IsHalves)
            {
                // Halves sprites sit side by side: an even index pairs with the next sprite and an
                // odd index with the previous one. Index 4 gives 4 and 5, and index 3 gives 3 and
                // 2. The int Range excludes its upper bound, so the index runs from 1 to Count -
                // 2. Both sprites are removed so they cannot be picked again.
                int indexStart = Random.Range(1, m_sprites.Count - 1);
                Sprite stSprite = m_sprites[indexStart];
                Sprite ndSprite = m_sprites[indexStart % 2 == 0 ? indexStart + 1 : indexStart - 1];

                spritesForColor.Add(stSprite);
                spritesForColor.Add(ndSprite);
                m_sprites.Remove(stSprite);
                m_sprites.Remove(ndSprite);

            }
            else
            {
                // Plain levels show one random sprite on both cards and remove it from the pool,
                // so no sprite repeats across pairs.
                int spriteIdx = Random.Range(0, m_sprites.Count);
                sprite = m_sprites[spriteIdx];
                m_sprites.Remove(sprite);
            }

            for (int i = 0; i < 2; ++i)
            {
                MemoriesCard memoriesCard = m_factoryItemMemoriesCard.Create();
                memoriesCard.SetID(cardsCreated);
                memoriesCard.SetLayerID(layerID);
                // Both cards' items get the same itemID, the pair number within the layer. The
                // cards themselves get distinct IDs from cardsCreated.
                LevelItem levelItem = CreateLevelItem(itemID, memoriesCard.RotatedParent, layerID);

                if (m_levelModel.IsColor || m_levelModel.IsHalves)
                {
                    levelItem.SetSprite(spritesForColor[i]);
                }
                else if (m_levelModel.IsBlackWhite && m_bwMaterial != null && i != 0)
                {
                    levelItem.SetSprite(sprite, m_bwMaterial);
                }
                else
                {
                    levelItem.SetSprite(sprite);
                }

                if (m_levelModel.IsHalves)
                {
                    levelItem.AlignSpriteToCenter();
                }

                // The picture item starts with its collider off and, from CreateLevelItem, not
                // clickable.
                levelItem.DisableCollider();
                memoriesCard.SetRotation(new Quaternion(90, 0, 0, 0));
                memoriesCard.SetItem(levelItem);
                memoriesCard.SetActive(isActive);
                // Cards on layers other than the first start dimmed to gray.
                if (!isActive)
                {
                    memoriesCard.FadeToColor(Color.gray);
                }
                cards.Add(memoriesCard);
                cardsCreated++;
            }
        }

        /// <summary>
        /// Makes the blank card that fills an odd cell: ID -1, no picture item, marked through
        /// SetFalseCart. It still advances cardsCreated, so the next real card's ID skips one
        /// number.
        /// </summary>
        private void CreateFakeCard(int layerID, int itemID, bool isActive, List<MemoriesCard> cards)
        {
            MemoriesCard memoriesCard = m_factoryItemMemoriesCard.Create();
            memoriesCard.SetID(-1);
            memoriesCard.SetLayerID(layerID);
            memoriesCard.SetRotation(new Quaternion(0, 0, 0, 0));
            memoriesCard.SetItem(null);
            memoriesCard.SetFalseCart();
            if (!isActive)
            {
                memoriesCard.FadeToColor(Color.gray);
            }
            cards.Add(memoriesCard);
            cardsCreated++;
        }

        private LevelItem CreateLevelItem(int id, Transform parent, int layerID)
        {
            LevelItem levelItem = m_factoryItem.Create();
            levelItem.SetID(id);
            levelItem.transform.parent = parent;
            levelItem.IsClickable = false;
            levelItem.SetScale(new Vector3(0.45f, 0.45f, 1));
            levelItem.SetPosition(new Vector3(0, 0, -layerID / 100 - 0.001f));
            m_levelItems.Add(levelItem);
            return levelItem;
        }

        private void CreateCellPos(List<MemoriesCard> cards, int sizeX, int sizeY, int zIndex, int LayerIndex)
        {
            // These offsets center the grid. For a 2-row, 3-column layer, fieldOffsetX = -2.14 and
            // fieldOffsetY = 0.94. Column centers then fall at x = -1.96, -0.16 and 1.64, and row
            // centers at y = 0.76 and -1.04.
            float fieldOffsetX = (((-(sizeY - CARD_SIZE) * CARD_SIZE * 2) -CARD_SIZE) / 2) + FIELD_OFFSET_X;
            float fieldOffsetY = (((sizeX - CARD_SIZE) * CARD_SIZE * 2) + CARD_SIZE) / 2 - FIELD_OFFSET_Y;
            int idx = 0;
            // A grid is added only when this layer has none yet. Layers are built in order 0, 1, 2
            // and so on, so each call appends exactly the grid for LayerIndex.
            if (m_cells.Count <= LayerIndex)
            {
                m_cells.Add(new Cell[sizeX, sizeY]);
            }
            // The loops count from 1 for the position formula and store each cell at [i-1, j-1].
            for (int i = 1; i <= sizeX; i++)
            {
                for (int j = 1; j <= sizeY; j++)
                {
                    // Every cell is created; cells past the card count start occupied, so with
                    // full layers every cell starts empty.
                    bool isEmpty = idx < cards.Count;

                    Vector3 pos = new Vector3(fieldOffsetX + (j - CARD_SIZE) * CARD_SIZE * 2,
                                              fieldOffsetY - (i - CARD_SIZE) * CARD_SIZE * 2,
                                              -zIndex);
                    m_cells[LayerIndex][i-1, j-1] = new Cell(pos, i-1, j-1, isEmpty);
                    idx++;
                }
            }
        }

        /// <summary>
        /// Handles an odd-sized layer's last card first. That card is the blank one and goes to the
        /// bottom-right cell, which is marked occupied before any pair looks for free cells.
        /// Consecutive cards are then placed two at a time as pairs.
        /// </summary>
        private void SetCardsPos(int index)
        {
            int ranCardNum = m_levelMemoriesCards[index].Count;

            if (m_levelMemoriesCards[index].Count % 2 != 0)
            {
                ranCardNum = m_levelMemoriesCards[index].Count-1;
                SetCard(m_levelMemoriesCards[index][m_levelMemoriesCards[index].Count - 1], null, index);
            }
            for (int i = 0; i < ranCardNum; i = i + 2)
            {
                SetCard(m_levelMemoriesCards[index][i], m_levelMemoriesCards[index][i + 1], index );
            }
        }

        private void SetCard(MemoriesCard memoriesCard, MemoriesCard memoriesCard2, int indexLayer)
        {
            // Rows come from the array bounds and columns from the total length. A 2x3 grid has
            // upper bound 1 in dimension 0 and Length 6, giving 2 rows and 3 columns.
            int sizeX = m_cells[indexLayer].GetUpperBound(0) + 1;
            int sizeY = m_cells[indexLayer].Length / sizeX;
            if (memoriesCard2 == null)
            {
                memoriesCard.SetPosition(m_cells[indexLayer][sizeX - 1, sizeY - 1].Pos);
                m_cells[indexLayer][sizeX - 1, sizeY - 1].IsEmpty = false;
                return;
            }
            // The first card takes the first free cell in row-major order, so pairs fill the grid
            // from the top-left. The second card goes to a random free cell within the radius, or
            // to the next free cell in row-major order if there is none.
            Cell centerPointCell = GetEmtyCell(sizeX, sizeY, indexLayer);
            memoriesCard.SetPosition(centerPointCell.Pos);
            centerPointCell.IsEmpty = false;
            centerPointCell = GetEmtyCellOnRadius(centerPointCell, indexLayer);
            if(centerPointCell == null)
            {
                centerPointCell = GetEmtyCell(sizeX, sizeY, indexLayer);
            }
            memoriesCard2.SetPosition(centerPointCell.Pos);
            centerPointCell.IsEmpty = false;
        }

        /// <summary>
        /// Scans rows, then columns, and returns the first cell still marked empty, or null when
        /// every cell is taken.
        /// </summary>
        private Cell GetEmtyCell(int rows, int columns, int indexLayer)
        {  
            for (int i = 0; i < rows; i++) 
            {
                for(int j = 0; j < columns; j++)
                {
                    if (m_cells[indexLayer][i, j].IsEmpty)
                    {
                        return m_cells[indexLayer][i, j];
                    }
                }           
            }          
            return null;
        }

        /// <summary>
        /// Collects free cells in rows from Row - radius up to, but not including, Row + radius,
        /// and the same for columns, clamped to the grid. It then picks one at random, or returns
        /// null when none is free. With radius 2 and center (1, 1) on a 5x6 grid, it checks rows
        /// 0..2 and columns 0..2.
        /// </summary>
        private Cell GetEmtyCellOnRadius(Cell centr, int indexLayer)
        {
            int sizeX = m_cells[indexLayer].GetUpperBound(0) +1;
            int sizeY = m_cells[indexLayer].Length / sizeX;
            int rightBound = Mathf.Clamp(centr.Row + m_radiusRandom, 0, sizeX);
            int leftBound = Mathf.Clamp(centr.Row - m_radiusRandom, 0, sizeX);
            int topBound = Mathf.Clamp(centr.Column + m_radiusRandom, 0, sizeY);

            List<Cell> emptyCells = new List<Cell>();
            for(; leftBound < rightBound; leftBound++)
            {
                for (int j = Mathf.Clamp(centr.Column - m_radiusRandom, 0, sizeY); j < topBound; j++)
                {
                    if(m_cells[indexLayer][leftBound, j].IsEmpty)
                    {
                        emptyCells.Add(m_cells[indexLayer][leftBound, j]);
                    }
                }
            }
            if(emptyCells.Count == 0)
            {
                return null;
            }
            int random = Random.Range(0, emptyCells.Count);
            return emptyCells[random];
        }

        /// <summary>
        /// Treats the sprite list as triples: it picks a random triple, returns that triple's first
        /// countSprite sprites and removes all three. With 9 sprites and triple index 2, it returns
        /// sprites 6 and 7 and removes 6, 7 and 8. The list needs at least three sprites.
        /// </summary>
        private List<Sprite> GetSpriteForCollor(int countSprite)
        {
            List<Sprite> firstSprite = new List<Sprite>();

            int index = Random.Range(0, m_sprites.Count/3);
            for(int i = 0; i < countSprite; i++)
            {
                firstSprite.Add(m_sprites[index * 3 + i]);
            }
            m_sprites.RemoveRange(index*3, 3);
            
            return firstSprite;
        }

    }

    /// <summary>
    /// A grid slot holding a world position, its row and column, and whether a card can still go
    /// there. CreateCellPos creates it and SetCard marks it occupied.
    /// </summary>
    public class Cell
    {
        public Vector3 Pos;
        public bool IsEmpty;
        public int Row;
        public int Column;

        public Cell(Vector3 pos, int row, int column, bool isEmpty)
        {
            Pos = pos;
            Row = row;
            Column = column;
            IsEmpty = isEmpty;
        }
    }
}
