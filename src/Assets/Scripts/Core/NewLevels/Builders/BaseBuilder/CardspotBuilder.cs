/*
 * Builds the cards of a card-matching level and fills them with sprite items. It uses one of two
 * layouts, chosen by whether the level has a bot (BotSpeed above zero). The constructor takes the
 * factories, sprite pools and level model, and Build then lays out the cards and assigns their
 * items; the getters expose the results afterwards. In the single-player layout each real card
 * shares exactly one item ID with the card before it, while in the bot layout three visible cards
 * are linked by copied match items. Every item is created through one helper that records it in a
 * shared list, and its sprite is drawn from a pool that shrinks as sprites are used.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.NewLevels.GameLogicTools;
using Assets.Scripts.Core.NewLevels.Items;
using static Assets.Scripts.Core.NewLevels.Items.Card;
using static Assets.Scripts.Core.NewLevels.Items.LevelItem;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.DataBase.Models.Level;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Core.NewLevels.Builders.BaseBuilder
{
    public class CardspotBuilder
    {
        private FactoryItem m_factoryItem;
        
        private FactoryItemCard m_factoryItemCard;
        
        private List<Sprite> m_sprites;

        private List<Sprite> m_coloredTrash;
      
        private LevelModel m_levelModel;
       
        private List<LevelItem> m_levelItems;
      
        private List<Card> m_levelCards;

        private List<CardStack> m_levelStacks;

        private RandomRotateItemService m_randomRotateItemService;
        
        private CardStackDataModel m_cardStackDataModel;
       
        private Material m_materialBW;
        
        private int m_fakeCount;
        
        /// <summary>
        /// Step added to m_currentID for each new item, plus the loop index, so within a fill loop
        /// IDs rise by 2, 3, 4 and so on; a match copy reuses its source's ID instead.
        /// </summary>
        private int m_startID = 2;
        
        private float m_posLeftX = -3.5f;

        private float m_posRightX = 3.5f;
        
        /// <summary>
        /// Not assigned in this class, so it keeps its default 0 and the middle bot-layout card
        /// sits at x = 0.
        /// </summary>
        private float m_posMidlX;

        /// <summary>
        /// Z of the next card in the single-player stack; BuildCardStack(int, bool) moves it 0.5
        /// further down for each card.
        /// </summary>
        private float m_startZ = -0.2f;

        private float m_currentZ;

        private Vector3 m_scaleCard = new Vector3(0.9f, 0.9f, 1f);

        /// <summary>
        /// Maps a base sprite to its two color variants; GetSprite(null) fills it in color mode and
        /// GetSprite(origin) reads it.
        /// </summary>
        private Dictionary<Sprite, List<Sprite>> m_colorResource = new Dictionary<Sprite, List<Sprite>>();

        private int m_currentID;

        public CardspotBuilder(LevelModel levelModel, FactoryItem factoryItem, List<Sprite> sprites,
            RandomRotateItemService randomRotateItemService, FactoryItemCard factoryItemCard,
            CardStackDataModel cardStackDataModel, Material materialBw, List<Sprite> coloredTrash, int fakeCount)
        {
            m_levelModel = levelModel;
            m_factoryItem = factoryItem;
            m_sprites = sprites;
            m_randomRotateItemService = randomRotateItemService;
            m_factoryItemCard = factoryItemCard;
            m_cardStackDataModel = cardStackDataModel;
            m_materialBW = materialBw;
            m_coloredTrash = coloredTrash;
            m_fakeCount = fakeCount;
            Init();
        }

        private void Init()
        {
            m_levelItems = new List<LevelItem>();
            m_levelCards = new List<Card>();
            m_levelStacks = new List<CardStack>();
            // Bot levels spread the cards wider on x, from ±3.5 to ±5.4.
            if (m_levelModel.BotSpeed > 0)
            {
                m_posLeftX = -5.4f;
                m_posRightX = 5.4f;
            }
        }

        public List<LevelItem> GetLevelItems()
        {
            return m_levelItems;
        }

        /// <summary>
        /// Reads the cards at index 1 and 2, so the card list must hold at least three cards, as
        /// the four-card bot layout does.
        /// </summary>
        public List<LevelItem> GetItemForBot()
        {
            List<LevelItem> _items = new List<LevelItem>();
            _items.AddRange(m_levelCards[1].Items);
            _items.AddRange(m_levelCards[2].Items);
            return _items;
        }

        public List<Card> GetLevelCards()
        {
            return m_levelCards;
        }

        public List<Sprite> GetTextures()
        {
            return m_sprites;
        }

        public void Build()
        {
            if (m_levelModel.BotSpeed > 0)
            {
                BuildsPVPCardSpot();
            }
            else
            {
                BuildSinglesCardSpot();
            }
        }

        private void BuildSinglesCardSpot()
        {
            // With PairCount + 1 real cards, the chain of shared items built in BuildItems yields
            // PairCount links between neighbouring cards.
            BuildCardStack(m_levelModel.PairCount + 1,false);
            // Fake cards are created after the real ones, so they continue the z stack below them.
            BuildCardStack(m_fakeCount,true);
            BuildItems();
        }

        private void BuildsPVPCardSpot()
        {
            BuildCardStack();
            BuildItemasForBot();
            m_levelCards[2].LockUnlockCard(false);
        }

        /// <summary>
        /// Creates the four bot-layout cards with IDs 0 to 3: left, middle and right at z m_startZ,
        /// and a fourth at the origin that is deactivated but still gets items in
        /// BuildItemasForBot.
        /// </summary>
        private void BuildCardStack()
        {
            for (int i = 0; i < 4; i++)
            {
                Vector3 _pos = Vector3.zero;
                if (i == 0)
                {
                    _pos = new Vector3(m_posLeftX, 0, m_startZ);
                }

                if (i == 1)
                {
                    _pos = new Vector3(m_posMidlX, 0, m_startZ);
                }

                if (i == 2)
                {
                    _pos = new Vector3(m_posRightX, 0, m_startZ);
                }

                Card _card = CreateCard(false);
                _card.transform.localScale = m_scaleCard;
                _card.SetPos(_pos);
                _card.SetID(i);
                m_levelCards.Add(_card);
                if (i == 3)
                {
                    _card.gameObject.SetActive(false);
                }
            }
        }


        /// <summary>
        /// Stacks count cards on the left edge, each 0.5 lower in z than the last; e.g. from -0.2,
        /// three cards land at -0.2, -0.7 and -1.2 and leave m_startZ at -1.7.
        /// </summary>
        private void BuildCardStack(int count, bool isFalse)
        {
            for (int i = 0; i < count; i++)
            {
                Card _card = CreateCard(isFalse);
                _card.SetPos(new Vector3(m_posLeftX, 0, m_startZ));
                m_startZ -= 0.5f;
                m_levelCards.Add(_card);
            }
        }

        /// <summary>
        /// Works in three passes: chain the real cards through shared items, top each real card up
        /// to ItemsOnCard items, then fill the fake cards with fresh items only. Afterwards
        /// m_levelCards holds the real cards followed by the fakes.
        /// </summary>
        private void BuildItems()
        {
            List<Card> _cards = m_levelCards.FindAll(it => it.IsFake == false);
            List<Card> _fakeCards = m_levelCards.FindAll(it => it.IsFake == true);
            int _num = m_levelModel.ItemsOnCard;
            for (int i = 0; i < _cards.Count; i++)
            {
                List<LevelItem> _items = new List<LevelItem>();
                if (i == 0)
                {
                    for (int j = 0; j < 1; j++)
                    {
                        m_currentID = m_currentID + m_startID + j;
                        Sprite _sprite = m_levelModel.IsColor ? GetSprite(null) : GetSprite();
                        LevelItem _item = CreateLevelItem(m_currentID, _sprite);
                        if (m_materialBW != null && j % 2 != 0)
                        {
                            _item.SetMaterial(m_materialBW);
                        }

                        _items.Add(_item);
                    }
                }
                else
                {
                    for (int j = 0; j < 1; j++)
                    {
                        m_currentID = m_currentID + m_startID + j;
                        Sprite _sprite = m_levelModel.IsColor ? GetSprite(null) : GetSprite();
                        LevelItem _item = CreateLevelItem(m_currentID,_sprite);
                        if (m_materialBW != null && j % 2 != 0)
                        {
                            _item.SetMaterial(m_materialBW);
                        }

                        _items.Add(_item);
                    }

                    // The previous card's match item is copied with the same ID, so cards i-1 and
                    // i share exactly one ID; in color mode the copy shows one of the original's
                    // color variants rather than the same sprite.
                    LevelItem _trueItem = _cards[i - 1].GetItemForMatch();
                    Sprite _trueSprite = m_levelModel.IsColor ? GetSprite(_trueItem.Sprite) : _trueItem.Sprite;
                    LevelItem _itemTrue = CreateLevelItem(_trueItem.ID,_trueSprite);
                    // The copy gets the black-and-white material whenever the original's material
                    // has a different name, so the two items of a pair can differ in material.
                    if (m_materialBW != null && _trueItem.GetMaterial().name != m_materialBW.name)
                    {
                        _itemTrue.SetMaterial(m_materialBW);
                    }

                    _items.Add(_itemTrue);
                    _cards[i].SetTrueItem(_itemTrue);
                }

                _cards[i].AssignItems(_items);
            }

            // Second pass: the first real card holds one item and the others two, and each is
            // topped up with fresh items to ItemsOnCard; e.g. ItemsOnCard 6 adds 5 to the first
            // card and 4 to each of the rest.
            for (int i = 0; i < _cards.Count; i++)
            {
                List<LevelItem> _newItems = new List<LevelItem>();
                List<LevelItem> _levelItemsAssign = _cards[i].Items;

                for (int j = 0; j < m_levelModel.ItemsOnCard - _levelItemsAssign.Count ; j++)
                {
                    m_currentID = m_currentID + m_startID + j;
                    Sprite _sprite = m_levelModel.IsColor ? GetSprite(null) : GetSprite();
                    LevelItem _item = CreateLevelItem(m_currentID, _sprite);
                    // In the top-up and fake loops every odd j gets the black-and-white material,
                    // when one is given, so about half of a card's fresh items use it.
                    if (m_materialBW != null && j % 2 != 0)
                    {
                        _item.SetMaterial(m_materialBW);
                    }

                    _newItems.Add(_item);
                }
                _levelItemsAssign.AddRange(_newItems);
                _cards[i].AssignItems(_levelItemsAssign);
            }

            // Keeps the real cards only at this point; the fakes are appended afterwards if there
            // are any.
            m_levelCards.Clear();
            m_levelCards.AddRange(_cards);

            if (_fakeCards.Count > 0)
            {
                for (int i = 0; i < _fakeCards.Count; i++)
                {
                    List<LevelItem> _itemsFake = new List<LevelItem>();
                    // Fake cards get ItemsOnCard fresh items and no match copy, so they share no
                    // ID with any other card.
                    for (int j = 0; j < _num; j++)
                    {
                        m_currentID = m_currentID + m_startID + j;
                        Sprite _sprite = m_levelModel.IsColor ? GetSprite(null) : GetSprite();
                        LevelItem _item = CreateLevelItem(m_currentID,_sprite);
                        if (m_materialBW != null && j % 2 != 0)
                        {
                            _item.SetMaterial(m_materialBW);
                        }

                        _itemsFake.Add(_item);
                    }

                    _fakeCards[i].AssignItems(_itemsFake);
                }

                m_levelCards.RemoveAll(it => it.IsFake == true);
                m_levelCards.AddRange(_fakeCards);
            }
        }

        /// <summary>
        /// Every one of the four cards ends with ItemsOnCard items. Cards 0 and 3 get only fresh
        /// items, card 1 gets count - 1 fresh items plus a copy of card 0's match item, and card 2
        /// gets count - 2 fresh items plus copies from cards 1 and 0. With count 6 this uses 6 + 5
        /// + 4 + 6 = 21 sprites, each removed from the pool, so m_sprites must hold at least 4 *
        /// count - 3 sprites.
        /// </summary>
        private void BuildItemasForBot()
        {
            int _count = m_levelModel.ItemsOnCard;
            for (int i = 0; i < 4; i++)
            {
                List<LevelItem> _items = new List<LevelItem>();
                if (i == 0 || i == 3)
                {
                    for (int j = 0; j < _count; j++)
                    {
                        int _randumSprite = Random.Range(0, m_sprites.Count);
                        m_currentID = m_currentID + m_startID + j;
                        LevelItem _item = CreateLevelItem(m_currentID, m_sprites[_randumSprite]);
                        _items.Add(_item);
                        m_sprites.Remove(m_sprites[_randumSprite]);
                    }
                }
                else
                {
                    for (int j = 0; j < _count - i; j++)
                    {
                        m_currentID = m_currentID + m_startID + j;
                        int _randumSprite = Random.Range(0, m_sprites.Count);
                        LevelItem _item = CreateLevelItem(m_currentID, m_sprites[_randumSprite]);
                        _items.Add(_item);
                        m_sprites.Remove(m_sprites[_randumSprite]);
                    }

                    LevelItem _trueItem = m_levelCards[i-1].GetItemForMatch();
                    LevelItem _itemTrue = CreateLevelItem(_trueItem.ID,_trueItem.Sprite);
                    _items.Add(_itemTrue);
                    m_levelCards[i].SetTrueItem(_itemTrue);
                    // Card 2 links to both other visible cards, so SetTrueItem is called on it
                    // twice, once for each copy.
                    if (i == 2)
                    {
                        LevelItem _trueItem2 = m_levelCards[i-2].GetItemForMatch();
                        LevelItem _itemTrue2 = CreateLevelItem(_trueItem2.ID,_trueItem2.Sprite);
                        _items.Add(_itemTrue2);
                        m_levelCards[i].SetTrueItem(_itemTrue2);
                    }
                }
                m_levelCards[i].AssignItems(_items);
            }
        }

        /// <summary>
        /// isFalse goes straight to the factory; BuildItems later separates cards by their IsFake
        /// flag.
        /// </summary>
        private Card CreateCard(bool isFalse)
        {
            return m_factoryItemCard.Create(isFalse);
        }

        /// <summary>
        /// Every item passes through here, so m_levelItems, which GetLevelItems returns, holds all
        /// items of all cards, match copies included.
        /// </summary>
        private LevelItem CreateLevelItem(int ID, Sprite sprite)
        {
            LevelItem _levelItem = m_factoryItem.Create();
            _levelItem.SetID(ID);
            
            _levelItem.SetSprite(sprite, false);
            
            m_levelItems.Add(_levelItem);
            

            return _levelItem;
        }

        /// <summary>
        /// Draws a random sprite and removes it from m_sprites, so no sprite is handed out twice;
        /// the pool must not be empty.
        /// </summary>
        private Sprite GetSprite()
        {
            int _randum = Random.Range(0, m_sprites.Count);
            Sprite _sprite = m_sprites[_randum];
            m_sprites.Remove(m_sprites[_randum]);
            return _sprite;
        }

        /// <summary>
        /// Color mode. With a null origin, m_sprites is read as groups of three (a base sprite,
        /// then two variants). A random group is removed, its variants are stored under the base,
        /// and the base is returned. E.g. with 9 sprites, _startIndex is 0 to 2; a value of 1
        /// returns m_sprites[3], records [4] and [5], and removes indices 3 to 5. With an origin, a
        /// random stored variant is returned without removal, so variants can repeat.
        /// </summary>
        private Sprite GetSprite(Sprite origin)
        {
            Sprite _sprite = null;
            if (origin == null)
            {
                // When the grouped pool is empty, a sprite is taken from m_coloredTrash and
                // removed; it gets no entry in m_colorResource.
                if (m_sprites.Count == 0)
                {
                    int _randum = Random.Range(0, m_coloredTrash.Count);
                    _sprite = m_coloredTrash[_randum];
                    m_coloredTrash.Remove(m_coloredTrash[_randum]);
                    return _sprite;

                }
                // Integer Random.Range excludes its upper bound and Count / 3 rounds down, so
                // _startIndex * 3 + 2 always stays inside the list.
                int _startIndex = Random.Range(0, (m_sprites.Count / 3));
                Sprite _spriteTemp = null;
                List<Sprite> _colorSprites = new List<Sprite>();
                for (int i = 0; i < 3; i++)
                {
                    if (i == 0)
                    {
                        _spriteTemp = m_sprites[_startIndex * 3 + i];
                    }
                    else
                    {
                        _colorSprites.Add(m_sprites[_startIndex * 3 + i]);
                    }
                }

                m_colorResource.Add(_spriteTemp, _colorSprites);
                m_sprites.RemoveRange(_startIndex * 3, 3);
                _sprite = _spriteTemp;
            }
            else
            {
                List<Sprite> _colorSprite = m_colorResource[origin];
                int random = Random.Range(0, _colorSprite.Count);
                _sprite = _colorSprite[random];
            }

            return _sprite;
        }

        /// <summary>
        /// Takes a random sprite from m_coloredTrash and removes it, falling back to
        /// GetSprite(null) when that pool is empty.
        /// </summary>
        private Sprite GetSpriteTrash()
        {
            if (m_coloredTrash.Count == 0)
            {
                return GetSprite(null);
            }
            int _randum = Random.Range(0, m_coloredTrash.Count);
            Sprite _sprite = m_coloredTrash[_randum];
            m_coloredTrash.Remove(m_coloredTrash[_randum]);
            return _sprite;
        }

    }
}
