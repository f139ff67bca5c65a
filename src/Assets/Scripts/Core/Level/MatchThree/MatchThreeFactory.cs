/*
 * Refills the board from factory cells. When the event holder raises the factory action for a
 * cell, the factory finds the lowest empty cell in the unbroken empty run below it and takes the
 * item object that cell already holds. It moves that item up to the factory, gives it a new type
 * and look, and hands a move model to the itemMove callback supplied by the level. The type comes
 * from a random level colour, from the fixed anchor value, or from the factory cell's generator
 * pattern, which can also attach a bomb or rainbow object. _moveModel and _tempItemToMove are
 * shared between FactoryAction and the generator helpers, so those helpers only work while
 * FactoryAction is preparing an item; UnInitEvents drops the subscription made in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.Level.MatchThree.MatchThreeItems;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.Tools;
using UnityEngine;

/// <summary>
/// Фабрика матч 3 элементов
/// </summary>
namespace Assets.Scripts.Core.Level.MatchThree
{
    public class MatchThreeFactory
    {
        /// <summary>
        /// Type chosen for the item being prepared; GeneratorAction may overwrite it before
        /// FactoryAction applies it.
        /// </summary>
        private MatchThreeElementType _typeFromGenerator = MatchThreeElementType.M3_None;

        //ссылка на массив ячеек
        private MatchThreeCell[,] m_tilesArray;
        //ссылка на метод получения спрайта в любом случае
        private Func<MatchThreeElementType, Sprite> m_getSprite;
        //ссылка на действие для обработки движений
        private Action<MatchThreeMoveModel> m_itemMove;
        //модель для движения
        private MatchThreeMoveModel _moveModel;
        //модели данных
        private LevelModel m_currentLevelModel;

        //ссылка на метод получения смещения для спрайта
        private Func<MatchThreeElementType, Vector2> m_getOffset;

        /// <summary>
        /// Item being prepared by the current FactoryAction call; the generator branch attaches
        /// bombs and rainbows to it.
        /// </summary>
        private MatchThreeItem _tempItemToMove;

        /// <summary>
        /// Создает фабрику элементов матч 3 для уровня
        /// </summary>
        /// <param name="levelModel"></param>
        /// <param name="tilesArray"></param>
        /// <param name="getSprite"></param>
        /// <param name="itemMove"></param>
        /// <param name="currentOffset"></param>
        public MatchThreeFactory(LevelModel levelModel, MatchThreeCell[,] tilesArray, Func<MatchThreeElementType, Sprite> getSprite, Action<MatchThreeMoveModel> itemMove, Func<MatchThreeElementType, Vector2> currentOffset)
        {
            m_currentLevelModel = levelModel;
            m_getSprite = getSprite;
            m_getOffset = currentOffset;
            m_tilesArray = tilesArray;
            m_itemMove = itemMove;
            // The subscription is made on construction, so each factory keeps reacting to factory
            // events until UnInitEvents runs.
            InitEvents();
        }

        private void InitEvents()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnFactoryActionEvent += FactoryAction;
        }

        public void UnInitEvents()
        {
            if (Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.OnFactoryActionEvent -= FactoryAction;
        }

        /// <summary>
        /// Метод который выполяет действие фабрики для ячейки
        /// Фабрика - создает элемент и перемещает его в первую свободную ячейку
        /// </summary>
        /// <param name="currentFactory"> ячейка фабрики </param>
        private void FactoryAction(MatchThreeCell currentFactory, int needNewAnchor)
        {
            MatchThreeCell tempColToMove = null;

            // Walks down from the cell below the factory and stops at the first missing or
            // non-empty cell. The target is the lowest empty cell in that unbroken run, down to
            // the last row.
            for (int row = currentFactory.Row + 1; row < m_currentLevelModel.rowsCount; row++)
            {
                if (m_tilesArray[row, currentFactory.Column] != null && m_tilesArray[row, currentFactory.Column].CellModel.CellType == TypeOfCell.Cell_Emty)
                {
                    tempColToMove = m_tilesArray[row, currentFactory.Column];
                }
                else
                {
                    break;
                }
            }

            // Example: with the factory at row 2, rowsCount 8, rows 3 to 5 empty and row 6 holding
            // a chip, the target is row 5; if row 3 is missing or busy the target stays null and
            // the call does nothing.
            if (tempColToMove != null)
            {
                if (tempColToMove.CellModel.CellType != TypeOfCell.Cell_Emty)
                {
                    return;
                }

                _moveModel = new MatchThreeMoveModel();

                // Marking the target Cell_In_Action before the move makes the next factory event's
                // downward walk stop at this cell instead of picking it again.
                tempColToMove.CellModel.CellType = TypeOfCell.Cell_In_Action;
                // The new element is the item object the empty cell already owns; it is placed at
                // the factory position plus a global correction offset and is moved back to the
                // target from there.
                _tempItemToMove = tempColToMove.CellModel.ItemOnCell;

                _tempItemToMove.transform.position = currentFactory.transform.position + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_ITEM_CORRECT_POSITION;



                // A positive needNewAnchor selects the fixed anchor type; otherwise a random level
                // colour, which the generator branch may still replace.
                _typeFromGenerator = GetCurrentTypeForNewItem(needNewAnchor);

                var needToChangeType = true;

                // The generator pattern is only consulted while level goals remain, on generator
                // cells, and when no anchor was requested.
                if (!MatchThreeLineModel.IsAllGoalsComplete && currentFactory.IsGenereator && needNewAnchor <= 0)
                {
                    needToChangeType = GeneratorAction(currentFactory, tempColToMove);
                }
                // True for colours, random chips and freaks and whenever the generator is skipped;
                // bombs, rainbows, added-move items and unlisted types return false and keep their
                // current renderer setup and flags.
                if (needToChangeType)
                {
                    _tempItemToMove.SpriteRenderer.sprite = null;
                    _tempItemToMove.SpriteRenderer.sprite = m_getSprite(_typeFromGenerator);

                    if (_tempItemToMove.MorphingRenderer != null)
                    {
                        // The morphing renderer, when present, is shifted by the per-type offset
                        // from the level's lookup.
                        _tempItemToMove.MorphingRenderer.offset = m_getOffset(_typeFromGenerator);
                    }

                    _tempItemToMove.SpriteRenderer.sprite = null;

                    // Non-freak types get the ordinary chip flags; a freak keeps whatever flags it
                    // already has, such as those GeneratorAction set.
                    if (_typeFromGenerator != MatchThreeElementType.M3_Freak)
                    {
                        _tempItemToMove.IsDestroyByNeighbour = false;
                        _tempItemToMove.IsCanDestroyNeighbor = true;
                        _tempItemToMove.IsDestroyByBomb = true;
                        _tempItemToMove.IsMatchable = true;
                    }
                }

                _tempItemToMove.IsExist = true;
                _tempItemToMove.CurrentMatchThreeType = _typeFromGenerator;

                // The name carries the type, row and column of the target cell, e.g.
                // M3_Chip_Red_5_3 for row 5, column 3.
                _tempItemToMove.name = _typeFromGenerator + "_" + tempColToMove.Row.ToString() + "_" + tempColToMove.Column.ToString();
                _tempItemToMove.FadeOut(0.5f);
                _tempItemToMove.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;

                 MatchThreeLineModel.SetCurrentItemColor(_tempItemToMove);

                _moveModel.ItemToMove = _tempItemToMove;
                _moveModel.StartSpeed = 2f;
                _moveModel.EndPosition = tempColToMove.transform.position;
                _moveModel.EndCell = tempColToMove;
                _moveModel.StartCell = null;
                // The item has no start board cell in this move; the factory column is recorded as
                // StartColumn.
                _moveModel.AcellAnalyz = _tempItemToMove.CurrentCell;
                _moveModel.BcellAnalyz = null;
                _moveModel.OneItemMatchCell = _tempItemToMove.CurrentCell;
                _moveModel.StartColumn = currentFactory.Column;

                // Listeners learn about the factory match and that falling is in progress before
                // the move callback starts the motion.
                Singleton<ApplicationContainer>.Instance.EventHolder.OnItemMatchFactory();
                Singleton<ApplicationContainer>.Instance.EventHolder.OnSetIsFalling(true);
      
                // The level's move handler takes over from here; the factory keeps no further
                // state for this item apart from the fields reused on the next call.
                m_itemMove(_moveModel);
            }
        }

        /// <summary>
        /// Метод который определяет тип для нового сгенерированого айтема
        /// </summary>
        /// <param name="isAnchor"> нужно ли создавать якорь </param>
        /// <returns></returns>
        private MatchThreeElementType GetCurrentTypeForNewItem(int isAnchor)
        {
            var typeFromGenerator = MatchThreeElementType.M3_None;
            // The values are MatchThreeElementType numbers; an empty list makes Random.Range(0, 0)
            // return 0, and indexing the list then throws.
            List<int> availableColors = m_currentLevelModel.ModelForMatchTree.LevelColors;

            if (isAnchor <= 0)
            {
                // Random.Range with ints excludes the upper bound, so each listed colour is
                // equally likely: with 4 colours the index is 0 to 3.
                int randomColorIndex = UnityEngine.Random.Range(0, availableColors.Count());
                // The number is converted through its enum name; a value with no member gives a
                // null name, and Enum.Parse then throws.
                string name = Enum.GetName(typeof(MatchThreeElementType), availableColors[randomColorIndex]);
                typeFromGenerator =
                    (MatchThreeElementType)Enum.Parse(typeof(MatchThreeElementType), name);
            }
            //если якорь то
            else
            {
                int value = 200;
                string name = Enum.GetName(typeof(MatchThreeElementType), value);
                typeFromGenerator =
                    (MatchThreeElementType)Enum.Parse(typeof(MatchThreeElementType), name);
            }

            return typeFromGenerator;
        }

        /// <summary>
        /// Метод который осуществляет генерацию 
        /// при типе - бомба приватный метод внутри создаёт бомбу и ставит то что игровой элемент обному разрушить не может
        /// </summary>
        /// <param name="currentFactory"></param>
        /// <param name="tempCell"></param>
        /// <returns></returns>
        private bool GeneratorAction(MatchThreeCell currentFactory, MatchThreeCell tempCell)
        {
            int temptype;
            // Reads the pattern entry at the current increment before Calc_Gener_Incr updates the
            // factory cell, so the first call on a fresh cell uses entry 0.
            int inccr = currentFactory.CellModel.GeneratorIncrement;
            temptype = currentFactory.CellModel.GeneratorPatern[inccr];
            currentFactory.Calc_Gener_Incr();
            //convert temptype to ->
            MatchThreeElementType fromGenType = MatchThreeElementType.M3_None;
            string name = Enum.GetName(typeof(MatchThreeElementType), temptype);
            fromGenType = (MatchThreeElementType)Enum.Parse(typeof(MatchThreeElementType), name);

            _typeFromGenerator = fromGenType;
            switch (fromGenType)
            {
                // A random-chip entry takes a level colour the same way as an ordinary factory
                // item.
                case MatchThreeElementType.M3_Ramdom_Chip:
                    _typeFromGenerator = GetCurrentTypeForNewItem(0);
                    return true;
                case MatchThreeElementType.M3_Chip_White:
                case MatchThreeElementType.M3_Chip_Blue:
                case MatchThreeElementType.M3_Chip_Red:
                case MatchThreeElementType.M3_Chip_Green:
                case MatchThreeElementType.M3_Chip_Purple:
                case MatchThreeElementType.M3_Chip_Yellow:
                    return true;
                case MatchThreeElementType.M3_Bomb_1:
                case MatchThreeElementType.M3_Bomb_2:
                case MatchThreeElementType.M3_Bomb_3:
                case MatchThreeElementType.M3_Bomb_4:
                    // The bomb is attached first so that the cell model already holds it when the
                    // move model copies it.
                    CreateBombsObject(fromGenType, _tempItemToMove);

                    _moveModel.BombOnCell = _tempItemToMove.CurrentCell.CellModel.BombOnCell;

                    _tempItemToMove.IsDestroyByNeighbour = false;
                    return false;
                case MatchThreeElementType.M3_Rainbow:
                    CreateRainbowObject(_tempItemToMove);
                    return false;
                // Freak: destroyed by neighbours and bombs, cannot destroy neighbours, never
                // matches and has no colour; returning true still applies its sprite and offset.
                case MatchThreeElementType.M3_Freak:
                    _tempItemToMove.IsDestroyByNeighbour = true;
                    _tempItemToMove.IsCanDestroyNeighbor = false;
                    _tempItemToMove.IsDestroyByBomb = true;
                    _tempItemToMove.IsMatchable = false;
                    _tempItemToMove.IsItemColor = MatchItemColor.NONE;
                    return true;
                case MatchThreeElementType.M3_ItemAddMove:
                    return false;
            }

            // Any other pattern type leaves the item's look untouched, although _typeFromGenerator
            // already holds that type.
            return false;
        }

        /// <summary>
        /// Создает бомбу в клетке
        /// </summary>
        /// <param name="tempType">тип бомбы</param>
        /// <param name="tempGo">ссылка на элемент</param>
        private void CreateBombsObject(MatchThreeElementType tempType, MatchThreeItem tempGo)
        {
            // Each bomb level loads the prefab at BombIdlePath with the level number 1 to 4
            // appended; any other type leaves tempBomb null, and the parenting line below then
            // throws.
            SpriteRenderer tempBomb = null;

            switch (tempType)
            {
                case MatchThreeElementType.M3_Bomb_1:
                    tempBomb = ObjectCreator<SpriteRenderer>.Create(Singleton<ApplicationContainer>.Instance.GlobalConst.BombIdlePath + 1);
                    break;
                case MatchThreeElementType.M3_Bomb_2:
                    tempBomb = ObjectCreator<SpriteRenderer>.Create(Singleton<ApplicationContainer>.Instance.GlobalConst.BombIdlePath + 2);
                    break;
                case MatchThreeElementType.M3_Bomb_3:
                    tempBomb = ObjectCreator<SpriteRenderer>.Create(Singleton<ApplicationContainer>.Instance.GlobalConst.BombIdlePath + 3);
                    break;
                case MatchThreeElementType.M3_Bomb_4:
                    tempBomb = ObjectCreator<SpriteRenderer>.Create(Singleton<ApplicationContainer>.Instance.GlobalConst.BombIdlePath + 4);
                    break;
            }

            tempBomb.transform.parent = tempGo.transform;
            // The item's own sprite is made fully transparent so only the bomb shows; the bomb
            // sits at z −4 relative to the item.
            tempGo.SpriteRenderer.color = new Color(tempGo.SpriteRenderer.color.r, tempGo.SpriteRenderer.color.g, tempGo.SpriteRenderer.color.b, 0);
            tempBomb.transform.localPosition = new Vector3(0, 0, -4);
            tempBomb.transform.localScale = new Vector3(1, 1, 1);
            tempGo.IsItemColor = MatchItemColor.NONE;

            // Registered on the cell model of the item's CurrentCell, where GeneratorAction then
            // reads it back for the move model.
            tempGo.CurrentCell.CellModel.BombOnCell = tempBomb.gameObject;
        }

        /// <summary>
        /// Создает радугу в клетке
        /// </summary>
        /// <param name="tempGo"> ссылка на элемент </param>
        private void CreateRainbowObject(MatchThreeItem tempGo)
        {
            // Unlike a bomb, the rainbow leaves the item's own sprite colour unchanged, and it is
            // stored on the move model directly.
            ItemRainbow tempRainbow = ObjectCreator<ItemRainbow>.Create(Singleton<ApplicationContainer>.Instance.GlobalConst.RainbowIdlePath);
            tempRainbow.transform.parent = tempGo.transform;
            tempRainbow.transform.localPosition = Vector3.zero;
            tempRainbow.transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            tempGo.CurrentCell.CellModel.RainbowOnCell = tempRainbow.gameObject;

            tempRainbow.SpriteRenderer.sortingOrder = 0;
            tempRainbow.CircleIdleAnim.sortingOrder = 0;

            tempGo.IsItemColor = MatchItemColor.NONE;

            _moveModel.RainbowOnCell = tempRainbow.gameObject;
        }
    }
}
