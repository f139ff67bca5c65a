/*
 * Shows a one-off tutorial overlay on certain match-three levels. The level number picks the
 * tutorial, and the saved game state shows which of its steps already have a key.
 * ShowMatchThreeTutorial is the single entry point. It does nothing while another tutorial is
 * active; otherwise it picks the first step of the current level whose key is absent. It then
 * collects the board objects for that step and raises OnShowTutorial with a TutorialData
 * describing them. Each shown step also resets the shared m_potentialMatches list to that step's
 * items, so later readers see only the latest step's set. The method itself writes no step keys,
 * so repeated calls keep choosing the same step until a key for it appears in the game state.
 */
using Assets.Scripts.Core;
using Assets.Scripts.DataTools;
using Assets.Scripts.System;
using Assets.Scripts.System.Application;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using I2.Loc;
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using Sequence = DG.Tweening.Sequence;

namespace Assets.Scripts.Core.Level.MatchThree
{
    public partial class LevelMatchThree : LevelBase
    {
        /// <summary>
        /// Chooses at most one tutorial step for the current level and raises it through the event
        /// holder. isLevelStart matters only for steps 103 and 111: a call with it set to true
        /// skips them and shows nothing in their place.
        /// </summary>
        private void ShowMatchThreeTutorial(List<GameObject> externalObjects = null, bool isLevelStart=false)
        {
          
            // While a tutorial is active nothing changes at all. No event is raised and
            // m_potentialMatches keeps whatever the previous step put in it.
            if (ApplicationContainer.Instance.TutorialController.IsActive)
            {
                return;
            }
          
            // Levels are matched by exact number: 4, 9, 14, 19, 24, 29, 34, 49 and 54. Any other
            // level gets no tutorial and leaves m_potentialMatches untouched. Within a level the
            // steps form an else-if chain, so the first step whose game-state key is missing wins
            // and later steps wait for a later call.
            if (m_currentLevelModel.LevelNumber == 4)
            {
                // The key combines GlobalConst.TUTORIAL_STEP_NUMBER with the step number. While
                // the key for 101 is missing, every call on level 4 shows 101 again. Once it
                // exists the chain falls through to 102, and after that to 103.
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 101))
                {
                    Debug.Log("show 101");
                    {
                        // elements collects every GameObject handed to the overlay. Its order is
                        // fixed: all items first, in cell order, then each cell followed by that
                        // cell's tiles.
                        List<GameObject> elements = new List<GameObject>();
                        // These coordinates index m_fieldCellsArray directly, so this step relies
                        // on level 4's board layout. An index outside the array throws. Each
                        // listed cell must also hold an item, or reading its gameObject in the
                        // loop below throws.
                        var cells = new List<MatchThreeCell>()
                        {
                            m_fieldCellsArray[4, 4],
                            m_fieldCellsArray[5, 3],
                            m_fieldCellsArray[5, 5],
                            m_fieldCellsArray[5, 4]
                        };

                        // The list is reset rather than appended to, so it holds only the current
                        // step's items. The null branch covers a call made before the list was
                        // ever created.
                        if (m_potentialMatches == null)
                        {
                            m_potentialMatches = new();
                        }
                        else
                        {
                            m_potentialMatches.Clear();
                        }

                        // The same items go into elements and m_potentialMatches in the same
                        // order. For this step the first four entries of elements therefore line
                        // up with the four entries of m_potentialMatches.
                        foreach (var element in cells)
                        {
                            elements.Add(element.CellModel.ItemOnCell.gameObject);
                            m_potentialMatches.Add(element.CellModel.ItemOnCell);
                        }
                
                        // Worked count for step 101: four items come first. Then, for each of the
                        // four cells, the cell itself plus its tiles. With one tile per cell the
                        // array ends at 4 + 4 × 2 = 12 objects; with no tiles it has 8.
                        foreach (var element in cells)
                        {
                            elements.Add(element.gameObject);
                            // An empty TilesOnCell adds nothing here, and only the cell object
                            // itself is included.
                            foreach (var item in element.CellModel.TilesOnCell)
                            {
                                elements.Add(item.gameObject);
                            }
                        }
                
                        var indexes  =  new List<int>(){ 1, 2 };//image index
                
                        // ToArray copies the list, so later changes to elements would not reach
                        // the overlay. Text is looked up with the term Tutorial/Tutorial_step_101,
                        // so every step needs a matching localization term. Z is the same
                        // GlobalConst value for every step in this method.
                        var tutorialData = new TutorialData
                        {
                            objects = elements.ToArray(),
                            Indexes = indexes,
                            Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 101)),
                            Step = 101,
                            Z = ApplicationContainer.Instance.GlobalConst.MATCHTHREE_TUTORIAL_OBJECT_Z
                        };
                
                        // Listeners on EventHolder receive the data. Nothing in this method
                        // records that step 101 was shown; the step repeats on later calls until
                        // its key exists.
                        ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                    }
                }
                else if(!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 102))
                {
                    // Reached on level 4 only when the key for 101 already exists and the key for
                    // 102 does not.
                    Debug.Log("show 102");
                    {
                        List<GameObject> elements = new List<GameObject>();
                        // Five cells: (4, 2) plus four cells sharing the second index 1, from (3,
                        // 1) to (6, 1), with (4, 1) listed last. m_potentialMatches ends with
                        // those five items in this order.
                        var cells = new List<MatchThreeCell>()
                        {
                            m_fieldCellsArray[4, 2],
                            m_fieldCellsArray[3, 1],
                            m_fieldCellsArray[5, 1],
                            m_fieldCellsArray[6, 1],
                            m_fieldCellsArray[4, 1]
                        };
                
                        if (m_potentialMatches == null)
                        {
                            m_potentialMatches = new();
                        }
                        else
                        {
                            m_potentialMatches.Clear();
                        }

                        // With one tile per cell, elements for step 102 holds 5 items + 5 cells +
                        // 5 tiles = 15 objects.
                        foreach (var element in cells)
                        {
                            elements.Add(element.CellModel.ItemOnCell.gameObject);
                            m_potentialMatches.Add(element.CellModel.ItemOnCell);
                        }
                    
                        foreach (var element in cells)
                        {
                            elements.Add(element.gameObject);
                            foreach (var item in element.CellModel.TilesOnCell)
                            {
                                elements.Add(item.gameObject);
                            }
                        }
                
                        // Three indexes for this step, against two for step 101.
                        var indexes  =  new List<int>(){ 1, 2 ,3}; //image index
                
                        // Only the step number, the object array and the index list differ from
                        // step 101. The localization term follows the same Tutorial/Tutorial_step_
                        // pattern.
                        var tutorialData = new TutorialData
                        {
                            objects = elements.ToArray(),
                            Indexes = indexes,
                            Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 102)),
                            Step = 102,
                            Z = ApplicationContainer.Instance.GlobalConst.MATCHTHREE_TUTORIAL_OBJECT_Z
                        };
                
                        ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                    }
                }
                else if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 103)&&!isLevelStart)
                {
                    // Step 103 needs keys for 101 and 102, no key for 103, and isLevelStart false.
                    // A level-start call on level 4 with 101 and 102 done shows nothing, and
                    // m_potentialMatches is left as it was.
                    Debug.Log("show 103");
                    {
                        List<GameObject> elements = new List<GameObject>();
                        // A single cell, (6, 1), which also appears in step 102's row.
                        var cells = new List<MatchThreeCell>()
                        {
                            m_fieldCellsArray[6, 1]
                        };
                
                        // The list is cleared here but not refilled in this branch, so after step
                        // 103 is raised m_potentialMatches is empty.
                        if (m_potentialMatches == null)
                        {
                            m_potentialMatches = new();
                        }
                        else
                        {
                            m_potentialMatches.Clear();
                        }


                        // Only the item's GameObject is gathered from this cell. With one tile on
                        // (6, 1), elements ends as item, cell, tile: 3 objects.
                        foreach (var element in cells)
                        {
                            elements.Add(element.CellModel.ItemOnCell.gameObject);
                        }

                        foreach (var element in cells)
                        {
                            elements.Add(element.gameObject);
                            foreach (var item in element.CellModel.TilesOnCell)
                            {
                                elements.Add(item.gameObject);
                            }
                        }

                        // Indexes is null for this step. Steps 107 and 129 pass an empty list
                        // instead, so a listener can receive either form.
                        var tutorialData = new TutorialData
                        {
                            objects = elements.ToArray(),
                            Indexes = null,
                            Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 103)),
                            Step = 103,
                            Z = ApplicationContainer.Instance.GlobalConst.MATCHTHREE_TUTORIAL_OBJECT_Z
                        };

                        ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                    }
                }
            }
            else if(m_currentLevelModel.LevelNumber==9)
            {
                // Level 9 has two steps, 106 then 107. Once both keys exist, calls on level 9 show
                // nothing and leave m_potentialMatches untouched.
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 106))
                {
                    Debug.Log("show 106");
                    {
                        List<GameObject> elements = new List<GameObject>();
                        // Six cells, with (3, 1) listed last. All six items go into
                        // m_potentialMatches in this order.
                        var cells = new List<MatchThreeCell>()
                        {
                            m_fieldCellsArray[2, 1],
                            m_fieldCellsArray[3, 0],
                            m_fieldCellsArray[3, 2],
                            m_fieldCellsArray[4, 1],
                            m_fieldCellsArray[5, 1],
                            m_fieldCellsArray[3, 1]
                        };

                        if (m_potentialMatches == null)
                        {
                            m_potentialMatches = new();
                        }
                        else
                        {
                            m_potentialMatches.Clear();
                        }
                        
                        
                        // With no tiles on these cells, elements holds 6 items + 6 cells = 12
                        // objects; each tile adds one more.
                        foreach (var element in cells)
                        {
                            elements.Add(element.CellModel.ItemOnCell.gameObject);
                            m_potentialMatches.Add(element.CellModel.ItemOnCell);
                        }
                
                        foreach (var element in cells)
                        {
                            elements.Add(element.gameObject);
                            foreach (var item in element.CellModel.TilesOnCell)
                            {
                                elements.Add(item.gameObject);
                            }
                        }
                
                        // Four indexes, the most of any level-9 step.
                        var indexes = new List<int>() { 1,2,3,4 }; //image index
                
                        var tutorialData = new TutorialData
                        {
                            objects = elements.ToArray(),
                            Indexes = indexes,
                            Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 106)),
                            Step = 106,
                            Z = ApplicationContainer.Instance.GlobalConst.MATCHTHREE_TUTORIAL_OBJECT_Z
                        };
                
                        ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                    }
                }
                else if(!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 107))
                {
                    // Reached on level 9 when 106's key exists and 107's does not. Unlike steps
                    // 103 and 111, isLevelStart does not block this step.
                    Debug.Log("show 107");
                    {
                        List<GameObject> elements = new List<GameObject>();
                        // Two cells, (5, 1) before (4, 1). Both also appear in step 106, and their
                        // items fill m_potentialMatches in this order.
                        var cells = new List<MatchThreeCell>()
                        {
                            m_fieldCellsArray[5, 1],
                            m_fieldCellsArray[4, 1]
                        };
                
                        if (m_potentialMatches == null)
                        {
                            m_potentialMatches = new();
                        }
                        else
                        {
                            m_potentialMatches.Clear();
                        }

                        // indexesList is never added to, so step 107 sends an empty Indexes list
                        // rather than null.
                        var indexesList = new List<int>();
                
                        foreach (var element in cells)
                        {
                            elements.Add(element.CellModel.ItemOnCell.gameObject);
                            m_potentialMatches.Add(element.CellModel.ItemOnCell);
                        }

                        // With one tile per cell, elements holds 2 items + 2 cells + 2 tiles = 6
                        // objects.
                        foreach (var element in cells)
                        {
                            elements.Add(element.gameObject);
                            foreach (var item in element.CellModel.TilesOnCell)
                            {
                                elements.Add(item.gameObject);
                            }
                        }

                        var tutorialData = new TutorialData
                        {
                            objects = elements.ToArray(),
                            Indexes = indexesList,
                            Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 107)),
                            Step = 107,
                            Z = ApplicationContainer.Instance.GlobalConst.MATCHTHREE_TUTORIAL_OBJECT_Z
                        };

                        ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                    }
                }
                
                
            }
            else if(m_currentLevelModel.LevelNumber==14)
            {
                // Level 14 has two steps, 108 then 109, with no isLevelStart gate on either.
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 108))
                {
                    Debug.Log("show 108");
                    {
                        List<GameObject> elements = new List<GameObject>();
                        // Two cells, (3, 5) before (2, 5). Their items become the whole of
                        // m_potentialMatches.
                        var cells = new List<MatchThreeCell>()
                        {
                            m_fieldCellsArray[3, 5],
                            m_fieldCellsArray[2, 5]
                        };
                
                        if (m_potentialMatches == null)
                        {
                            m_potentialMatches = new();
                        }
                        else
                        {
                            m_potentialMatches.Clear();
                        }


                        foreach (var element in cells)
                        {
                            elements.Add(element.CellModel.ItemOnCell.gameObject);
                            m_potentialMatches.Add(element.CellModel.ItemOnCell);
                        }
                
                        foreach (var element in cells)
                        {
                            elements.Add(element.gameObject);
                            foreach (var item in element.CellModel.TilesOnCell)
                            {
                                elements.Add(item.gameObject);
                            }
                        }
                        
                        // Indexes is null here although two cells are highlighted. Steps 110 and
                        // 111 do the same.
                        var tutorialData = new TutorialData
                        {
                            objects = elements.ToArray(),
                            Indexes = null,
                            Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 108)),
                            Step = 108,
                            Z = ApplicationContainer.Instance.GlobalConst.MATCHTHREE_TUTORIAL_OBJECT_Z
                        };
                
                        ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                    }
                }
                else if(!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 109))
                {
                    // Step 109 highlights no board objects: the data carries null for both objects
                    // and Indexes. m_potentialMatches is cleared and left empty.
                    Debug.Log("show 109");
                    {
                        List<GameObject> elements = new List<GameObject>();

                        if (m_potentialMatches == null)
                        {
                            m_potentialMatches = new();
                        }
                        else
                        {
                            m_potentialMatches.Clear();
                        }
                        
                        // Only the text, step number and Z carry values for this step.
                        var windowModel = new TutorialData
                        {
                            objects = null, Indexes = null,
                            Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}",
                                109)), Step = 109,
                            Z = ApplicationContainer.Instance.GlobalConst.MATCHTHREE_TUTORIAL_OBJECT_Z
                        };
                        
                        ApplicationContainer.Instance.EventHolder.OnShowTutorial(windowModel);
                    }
                }
                
                
            }
            else if(m_currentLevelModel.LevelNumber==19)
            {
                // Level 19 has two steps, 110 then 111. Only 111 is blocked when isLevelStart is
                // true.
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 110))
                {
                    Debug.Log("show 110");
                    {
                        List<GameObject> elements = new List<GameObject>();
                        // Four cells in the same shape as step 101 on level 4, moved down by one
                        // in the first index: (4,4)→(3,4), (5,3)→(4,3), (5,5)→(4,5), (5,4)→(4,4).
                        var cells = new List<MatchThreeCell>()
                        {
                            m_fieldCellsArray[3, 4],
                            m_fieldCellsArray[4, 3],
                            m_fieldCellsArray[4, 5],
                            m_fieldCellsArray[4, 4]
                        };
                
                        if (m_potentialMatches == null)
                        {
                            m_potentialMatches = new();
                        }
                        else
                        {
                            m_potentialMatches.Clear();
                        }


                        // As in step 101, four items end up in m_potentialMatches. elements holds
                        // 8 objects plus one per tile.
                        foreach (var element in cells)
                        {
                            elements.Add(element.CellModel.ItemOnCell.gameObject);
                            m_potentialMatches.Add(element.CellModel.ItemOnCell);
                        }
                
                        foreach (var element in cells)
                        {
                            elements.Add(element.gameObject);
                            foreach (var item in element.CellModel.TilesOnCell)
                            {
                                elements.Add(item.gameObject);
                            }
                        }
                        
                        // Indexes is null, unlike step 101, which passes two indexes for the same
                        // cell shape.
                        var tutorialData = new TutorialData
                        {
                            objects = elements.ToArray(),
                            Indexes = null,
                            Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 110)),
                            Step = 110,
                            Z = ApplicationContainer.Instance.GlobalConst.MATCHTHREE_TUTORIAL_OBJECT_Z
                        };
                
                        ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                    }
                }
                else if(!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 111)&&!isLevelStart)
                {
                    // Mirrors step 103: it runs only on a call with isLevelStart false, after step
                    // 110's key exists.
                    Debug.Log("show 111");
                    {
                        List<GameObject> elements = new List<GameObject>();
                        // A single cell, (5, 4), which is not among the four cells of step 110.
                        var cells = new List<MatchThreeCell>()
                        {
                            m_fieldCellsArray[5, 4]
                        };

                        // Cleared and not refilled in this branch, so m_potentialMatches is empty
                        // after step 111 is raised.
                        if (m_potentialMatches == null)
                        {
                            m_potentialMatches = new();
                        }
                        else
                        {
                            m_potentialMatches.Clear();
                        }

                        // Only the item's GameObject is gathered here. With one tile on (5, 4),
                        // elements holds 3 objects.
                        foreach (var element in cells)
                        {
                            elements.Add(element.CellModel.ItemOnCell.gameObject);
                        }

                        foreach (var element in cells)
                        {
                            elements.Add(element.gameObject);
                            foreach (var item in element.CellModel.TilesOnCell)
                            {
                                elements.Add(item.gameObject);
                            }
                        }

                        var tutorialData = new TutorialData
                        {
                            objects = elements.ToArray(),
                            Indexes = null,
                            Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 111)),
                            Step = 111,
                            Z = ApplicationContainer.Instance.GlobalConst.MATCHTHREE_TUTORIAL_OBJECT_Z
                        };

                        ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                    }
                }
            }
            else if(m_currentLevelModel.LevelNumber==24)
            {
                // Level 24 has a single step, 120. Once its key exists, calls on this level show
                // nothing and leave m_potentialMatches untouched.
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 120))
                {
                    Debug.Log("show 120");
                    {
                        List<GameObject> elements = new List<GameObject>();
                        // Indexes reach 9 in the first dimension and 10 in the second. The board
                        // array must therefore be at least 10 by 11, or the first out-of-range
                        // access throws before any event is raised.
                        var cells = new List<MatchThreeCell>()
                        {
                            m_fieldCellsArray[8, 8],
                            m_fieldCellsArray[9, 6],
                            m_fieldCellsArray[9, 7],
                            m_fieldCellsArray[9, 9],
                            m_fieldCellsArray[9,10],
                            m_fieldCellsArray[9, 8]
                        };

                        if (m_potentialMatches == null)
                        {
                            m_potentialMatches = new();
                        }
                        else
                        {
                            m_potentialMatches.Clear();
                        }
                        
                        // Six items, (8, 8) first and (9, 8) last, fill m_potentialMatches.
                        foreach (var element in cells)
                        {
                            elements.Add(element.CellModel.ItemOnCell.gameObject);
                            m_potentialMatches.Add(element.CellModel.ItemOnCell);
                        }
                
                        foreach (var element in cells)
                        {
                            elements.Add(element.gameObject);
                            foreach (var item in element.CellModel.TilesOnCell)
                            {
                                elements.Add(item.gameObject);
                            }
                        }
                        
                        // Two indexes for six cells; the index list length does not follow the
                        // cell count.
                        var indexes = new List<int>() {1,2}; //image index
                
                        var tutorialData = new TutorialData
                        {
                            objects = elements.ToArray(),
                            Indexes = indexes,
                            Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 120)),
                            Step = 120,
                            Z = ApplicationContainer.Instance.GlobalConst.MATCHTHREE_TUTORIAL_OBJECT_Z
                        };
                
                        ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                    }
                }
            }
            else if (m_currentLevelModel.LevelNumber == 29)
            {
                // Level 29 has a single step, 113.
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 113))
                {
                    Debug.Log("show 113");
                    {
                        List<GameObject> elements = new List<GameObject>();
                        // Same five-cell shape and order as step 102 on level 4, moved up by 3 in
                        // the second index: (4,2)→(4,5), (3,1)→(3,4), (5,1)→(5,4), (6,1)→(6,4),
                        // (4,1)→(4,4).
                        var cells = new List<MatchThreeCell>()
                        {
                            m_fieldCellsArray[4, 5],
                            m_fieldCellsArray[3, 4],
                            m_fieldCellsArray[5, 4],
                            m_fieldCellsArray[6, 4],
                            m_fieldCellsArray[4, 4]
                        };

                        if (m_potentialMatches == null)
                        {
                            m_potentialMatches = new();
                        }
                        else
                        {
                            m_potentialMatches.Clear();
                        }


                        // The five items fill m_potentialMatches in cell order. With one tile per
                        // cell, elements ends at 15 objects.
                        foreach (var element in cells)
                        {
                            elements.Add(element.CellModel.ItemOnCell.gameObject);
                            m_potentialMatches.Add(element.CellModel.ItemOnCell);
                        }

                        foreach (var element in cells)
                        {
                            elements.Add(element.gameObject);
                            foreach (var item in element.CellModel.TilesOnCell)
                            {
                                elements.Add(item.gameObject);
                            }
                        }

                        // Three indexes, as in step 102 with the same cell shape.
                        var indexes = new List<int>() { 1, 2, 3 }; //image index

                        var tutorialData = new TutorialData
                        {
                            objects = elements.ToArray(),
                            Indexes = indexes,
                            Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 113)),
                            Step = 113,
                            Z = ApplicationContainer.Instance.GlobalConst.MATCHTHREE_TUTORIAL_OBJECT_Z
                        };

                        ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                    }
                }
            }
            else if(m_currentLevelModel.LevelNumber==34)
            {
                // Level 34 has a single step, 116.
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 116))
                {
                    Debug.Log("show 116");
                    {
                        List<GameObject> elements = new List<GameObject>();
                        // Four cells: (6, 9) plus three cells sharing the first index 7, with
                        // second indexes 7 to 9. The board needs a second dimension longer than 9.
                        var cells = new List<MatchThreeCell>()
                        {
                            m_fieldCellsArray[6, 9],
                            m_fieldCellsArray[7, 7],
                            m_fieldCellsArray[7, 8],
                            m_fieldCellsArray[7, 9]
                        };

                        if (m_potentialMatches == null)
                        {
                            m_potentialMatches = new();
                        }
                        else
                        {
                            m_potentialMatches.Clear();
                        }

                        // m_potentialMatches receives the four items in this order.
                        foreach (var element in cells)
                        {
                            elements.Add(element.CellModel.ItemOnCell.gameObject);
                            m_potentialMatches.Add(element.CellModel.ItemOnCell);
                        }

                        foreach (var element in cells)
                        {
                            elements.Add(element.gameObject);
                            foreach (var item in element.CellModel.TilesOnCell)
                            {
                                elements.Add(item.gameObject);
                            }
                        }

                        // Two indexes for four cells.
                        var indexes = new List<int>() { 1, 2 }; //image index

                        var tutorialData = new TutorialData
                        {
                            objects = elements.ToArray(),
                            Indexes = indexes,
                            Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 116)),
                            Step = 116,
                            Z = ApplicationContainer.Instance.GlobalConst.MATCHTHREE_TUTORIAL_OBJECT_Z
                        };

                        ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                    }
                }
            }
            else if (m_currentLevelModel.LevelNumber == 49)
            {
                // Level 49 has two steps, 126 then 127. The second is reached only after the first
                // key exists.
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 126))
                {
                    Debug.Log("show 126");
                    {
                        List<GameObject> elements = new List<GameObject>();
                        // Seven cells, (3, 6) listed last. With no tiles, elements holds 7 + 7 =
                        // 14 objects.
                        var cells = new List<MatchThreeCell>()
                        {
                            m_fieldCellsArray[2, 6],
                            m_fieldCellsArray[3, 4],
                            m_fieldCellsArray[3, 5],
                            m_fieldCellsArray[4, 4],
                            m_fieldCellsArray[4, 5],
                            m_fieldCellsArray[4, 6],
                            m_fieldCellsArray[3, 6]
                        };

                        if (m_potentialMatches == null)
                        {
                            m_potentialMatches = new();
                        }
                        else
                        {
                            m_potentialMatches.Clear();
                        }

                        foreach (var element in cells)
                        {
                            elements.Add(element.CellModel.ItemOnCell.gameObject);
                            m_potentialMatches.Add(element.CellModel.ItemOnCell);
                        }

                        foreach (var element in cells)
                        {
                            elements.Add(element.gameObject);
                            foreach (var item in element.CellModel.TilesOnCell)
                            {
                                elements.Add(item.gameObject);
                            }
                        }

                        // Five indexes, the largest list in this method, shared with step 127.
                        var indexes = new List<int>() { 1, 2, 3, 4, 5 }; //image index

                        var tutorialData = new TutorialData
                        {
                            objects = elements.ToArray(),
                            Indexes = indexes,
                            Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 126)),
                            Step = 126,
                            Z = ApplicationContainer.Instance.GlobalConst.MATCHTHREE_TUTORIAL_OBJECT_Z
                        };
                        ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                    }
                }
                else if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 127))
                {
                    Debug.Log("show 127");
                    {
                        List<GameObject> elements = new List<GameObject>();
                        // The same seven-cell shape as step 126, moved up by one in the first
                        // index, except that (4, 5) comes before (4, 4). That swap changes the
                        // order of items in both elements and m_potentialMatches.
                        var cells = new List<MatchThreeCell>()
                        {
                            m_fieldCellsArray[3, 6],
                            m_fieldCellsArray[4, 5],
                            m_fieldCellsArray[4, 4],
                            m_fieldCellsArray[5, 4],
                            m_fieldCellsArray[5, 5],
                            m_fieldCellsArray[5, 6],
                            m_fieldCellsArray[4, 6]
                        };

                        if (m_potentialMatches == null)
                        {
                            m_potentialMatches = new();
                        }
                        else
                        {
                            m_potentialMatches.Clear();
                        }

                        // Seven items again fill m_potentialMatches. The cells and items here
                        // overlap those of step 126 only at (4, 4), (4, 5), (4, 6) and (3, 6).
                        foreach (var element in cells)
                        {
                            elements.Add(element.CellModel.ItemOnCell.gameObject);
                            m_potentialMatches.Add(element.CellModel.ItemOnCell);
                        }

                        foreach (var element in cells)
                        {
                            elements.Add(element.gameObject);
                            foreach (var item in element.CellModel.TilesOnCell)
                            {
                                elements.Add(item.gameObject);
                            }
                        }

                        var indexes = new List<int>() {1, 2, 3, 4, 5}; //image index

                        var tutorialData = new TutorialData
                        {
                            objects = elements.ToArray(),
                            Indexes = indexes,
                            Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 127)),
                            Step = 127,
                            Z = ApplicationContainer.Instance.GlobalConst.MATCHTHREE_TUTORIAL_OBJECT_Z
                        };
                        ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                    }
                }
            }
            else if(m_currentLevelModel.LevelNumber==54)
            {
                // Level 54 has two steps, 128 then 129, neither gated by isLevelStart.
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 128))
                {
                    Debug.Log("show 128");
                    {
                        List<GameObject> elements = new List<GameObject>();
                        // The six-cell shape of step 106 on level 9, moved down by one in the
                        // first index and up by four in the second. For example, (2,1)→(1,5) and
                        // (3,1)→(2,5), with (2, 5) listed last.
                        var cells = new List<MatchThreeCell>()
                        {
                            m_fieldCellsArray[1, 5],
                            m_fieldCellsArray[2, 4],
                            m_fieldCellsArray[2, 6],
                            m_fieldCellsArray[3, 5],
                            m_fieldCellsArray[4, 5],
                            m_fieldCellsArray[2, 5]
                        };

                        if (m_potentialMatches == null)
                        {
                            m_potentialMatches = new();
                        }
                        else
                        {
                            m_potentialMatches.Clear();
                        }

                        // Six items fill m_potentialMatches in cell order.
                        foreach (var element in cells)
                        {
                            elements.Add(element.CellModel.ItemOnCell.gameObject);
                            m_potentialMatches.Add(element.CellModel.ItemOnCell);
                        }

                        foreach (var element in cells)
                        {
                            elements.Add(element.gameObject);
                            foreach (var item in element.CellModel.TilesOnCell)
                            {
                                elements.Add(item.gameObject);
                            }
                        }

                        // Four indexes, matching step 106, which uses the same shape.
                        var indexes = new List<int>() { 1, 2, 3, 4 }; //image index

                        var tutorialData = new TutorialData
                        {
                            objects = elements.ToArray(),
                            Indexes = indexes,
                            Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 128)),
                            Step = 128,
                            Z = ApplicationContainer.Instance.GlobalConst.MATCHTHREE_TUTORIAL_OBJECT_Z
                        };

                        ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                    }
                }
                else if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 129))
                {
                    // Reached once step 128's key exists. Unlike steps 103 and 111, this
                    // single-cell step has no isLevelStart gate.
                    Debug.Log("show 129");
                    {
                        List<GameObject> elements = new List<GameObject>();
                        // One cell, (5, 5), which is not part of step 128's six.
                        var cells = new List<MatchThreeCell>()
                        {
                            m_fieldCellsArray[5, 5]
                        };

                        if (m_potentialMatches == null)
                        {
                            m_potentialMatches = new();
                        }
                        else
                        {
                            m_potentialMatches.Clear();
                        }

                        // Unlike steps 103 and 111, this single-cell step does add its item, so
                        // m_potentialMatches ends with exactly one entry.
                        foreach (var element in cells)
                        {
                            elements.Add(element.CellModel.ItemOnCell.gameObject);
                            m_potentialMatches.Add(element.CellModel.ItemOnCell);
                        }

                        foreach (var element in cells)
                        {
                            elements.Add(element.gameObject);
                            foreach (var item in element.CellModel.TilesOnCell)
                            {
                                elements.Add(item.gameObject);
                            }
                        }

                        // Indexes is a new empty list rather than null. With one tile on (5, 5),
                        // objects holds 3 entries: item, cell, tile.
                        var tutorialData = new TutorialData
                        {
                            objects = elements.ToArray(),
                            Indexes = new List<int>(),
                            Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 129)),
                            Step = 129,
                            Z = ApplicationContainer.Instance.GlobalConst.MATCHTHREE_TUTORIAL_OBJECT_Z
                        };

                        ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                    }
                }
            }
        }
    }
}
