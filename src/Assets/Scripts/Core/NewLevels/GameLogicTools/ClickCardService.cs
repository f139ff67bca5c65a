/*
 * Decides whether a clicked memory card may join the shared selection in ActiveCardDataModel and
 * adds it there. The selection holds at most two cards, and CheckMatchItemService resolves it each
 * tick.
 */
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.Models;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
       {
            public class ClickCardService 
            {
                private readonly ActiveCardDataModel m_activeCardDataModel;
                private readonly LevelDataModel m_levelDataModel;
                
                /// <summary>
                /// A plain flag with no side effects. Nothing in this class reads it.
                /// </summary>
                private bool m_isInputEnabled = true;

                public bool IsInputEnabled
                {
                    get => m_isInputEnabled;
                    set => m_isInputEnabled = value;
                }

                public ClickCardService(ActiveCardDataModel activeCardDataModel, LevelDataModel levelDataModel)
                {
                    m_activeCardDataModel = activeCardDataModel;
                    m_levelDataModel = levelDataModel;
                }

                /// <summary>
                /// Order of checks: a turned or moving card is refused, then a full turn or full
                /// selection, then an empty selection is accepted at once. A card already selected
                /// is refused last.
                /// </summary>
                public bool CanAddToActive(MemoriesCard levelCard)
                {
                    if (levelCard.IsTurned || levelCard.IsMove)
                    {
                        return false;
                    }
                    
                    // TurnedCards is reset to 0 only when a match is made. This blocks further
                    // picks once two cards are turned.
                    if (m_activeCardDataModel.TurnedCards >= 2)
                    {
                        return false;
                    }
                    
                    if (m_activeCardDataModel.ActiveCards.Count >= 2)
                    {
                        return false;
                    }

                    if (m_activeCardDataModel.ActiveCards.Count == 0)
                    {
                        return true;
                    }
                    
                    if (m_activeCardDataModel.ActiveCards.Contains(levelCard))
                    {
                        return false;
                    }

                    return true;
                }

                /// <summary>
                /// Adds the card without any checks and always returns true, so the limits above
                /// hold only if CanAddToActive is consulted first.
                /// </summary>
                public bool AddCardToActive(MemoriesCard levelCard)
                {
                    m_activeCardDataModel.ActiveCards.Add(levelCard);

                    return true;
                }
            }
        }
