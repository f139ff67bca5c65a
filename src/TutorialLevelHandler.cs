/*
 * Runs the tutorials inside a level in three phases. PrepareLevelForTutorial picks the items a
 * tutorial will use, moves them to fixed tutorial spots and stores them in a shared pair list.
 * TriggerTutorialStart then sends Start/NextStep events for the tutorials that apply. During play,
 * TutorialClickStep and TutorialMatchStep advance or complete the active tutorial. Most tutorials
 * count as done once an integer GameState flag is non-zero; a missing flag reads as 0.
 * SwitchTutorialObjects and ShowHintHelp react to event-holder callbacks, and the highlighting
 * reads the pair list, so preparation must run before the start and step handlers.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Tools.CoroutineHandler;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using UnityEngine;
using Zenject;
using Assets.Scripts.System.Tools;
using Assets.Scripts.Core.NewLevels.GameLogicTools;

/// <summary>
/// Zenject calls Initialize after construction and Dispose on teardown; these subscribe and
/// unsubscribe the two event-holder handlers.
/// </summary>
public class TutorialLevelHandler : IInitializable, System.IDisposable {
  /// <summary>
  /// Local z given to highlighted items by SetPairFrontPos and SetFakeDepthPosition.
  /// SetPairDepthPos sets z to 0 instead, so tutorial items move between these two depths while
  /// their x and y stay at StartPos.
  /// </summary>
  private float m_highlightZPosition = -200f;
  private LevelDataModel m_levelDataModel;
  private TutorialController m_tutorialController;
  private GlobalConst m_globalConstants;
  /// <summary>
  /// Items the current tutorial highlights. The Set*Pair methods assign a new list rather than
  /// clearing this one, so the last assignment wins. What each index means depends on the tutorial;
  /// the line-hint list holds eight items and highlights indexes 0/2, 1/3 and 4/6.
  /// </summary>
  private List<LevelItem> m_tutorialPairs = new List<LevelItem>();
  /// <summary>
  /// Filled by InitializeFakePositions on each enabled PrepareLevelForTutorial and read by index,
  /// so index 0 is the spot for the first item moved.
  /// </summary>
  private List<Vector2> m_tutorialPositions = new List<Vector2>();
  private LevelBoostService m_levelBoostService;
  private BotDataModel m_botDataModel;
  private CoroutineRunner m_coroutineRunner;

  /// <summary>
  /// The tutorial controller comes from the application singleton; the other dependencies are
  /// injected.
  /// </summary>
  public TutorialLevelHandler(GlobalConst globalConst, LevelDataModel levelDataModel, LevelBoostService levelBoostService, CoroutineRunner coroutineRunner, BotDataModel botDataModel) {
    m_tutorialController = Singleton<ApplicationContainer>.Instance.TutorialController;
    m_globalConstants = globalConst;
    m_levelDataModel = levelDataModel;
    m_levelBoostService = levelBoostService;
    m_coroutineRunner = coroutineRunner;
    m_botDataModel = botDataModel;
  } 

  /// <summary>
  /// Guard used by every step handler, so clicks and matches do nothing when no tutorial runs.
  /// </summary>
  public bool IsTutorActive { get { return m_tutorialController.IsActive; } }

  /// <summary>
  /// Returns the live list, not a copy, so callers see later reassignments only if they read the
  /// property again.
  /// </summary>
  public List<LevelItem> TutorialPairs { get { return m_tutorialPairs; } }

  /// <summary>
  /// Read from the controller on every access, so code that sends an event and then checks this
  /// value sees whatever the controller holds at that moment.
  /// </summary>
  private string m_currentTutorialName { get { return m_tutorialController.CurrentTutorialName;} }

  /// <summary>
  /// Also read live; TutorialClickStep compares it before and after sending NextStep.
  /// </summary>
  private int m_currentStepIndex { get { return m_tutorialController.CurrentTutorialStepIndex;} }

  /// <summary>
  /// Both handlers stay subscribed until Dispose, so they fire for any tutorial name;
  /// SwitchTutorialObjects filters by name itself.
  /// </summary>
  public void Initialize() {
    Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchObjectsForTutorialEvent += SwitchTutorialObjects;
    Singleton<ApplicationContainer>.Instance.EventHolder.OnFinishedTutorialEvent += ShowHintHelp;
  }

  /// <summary>
  /// Unsubscribing is skipped when the singleton no longer exists, which avoids dereferencing a
  /// missing instance at teardown.
  /// </summary>
  public void Dispose() {
    if(Singleton<ApplicationContainer>.Instance != null) {
      Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchObjectsForTutorialEvent -= SwitchTutorialObjects;
      Singleton<ApplicationContainer>.Instance.EventHolder.OnFinishedTutorialEvent -= ShowHintHelp;
    }
  }

  /// <summary>
  /// Three independent if-chains run in turn (first level or heap, then the feature tutorials, then
  /// association, card-spot or associative series). One branch from each chain can apply, and a
  /// later branch that sets pairs replaces the list set by an earlier one.
  /// </summary>
  public void PrepareLevelForTutorial() {
    // When tutorials are disabled, nothing is moved and the pair list keeps its previous contents,
    // which is empty on a fresh handler.
    if (!Singleton<ApplicationContainer>.Instance.IsTutorialEnabled) return;
    // Must come before any branch below, because SetPairsTutorPos, SetAssociativeSeriesPair and
    // SetTrainPair index into these positions.
    InitializeFakePositions();

    // The first-level tutorial is chosen by the controller's current name, not by a GameState
    // flag.
    if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_FIRSTLEVEL) {
      // Pairs are found by the ID of the last level item before any item is moved. Moving items
      // does not change IDs, so the order of these two calls does not affect which items are
      // picked.
      SetLastIndexPairs();
      // Moves the last four level items onto the first four tutorial positions.
      SetPairsTutorPos(4);
    } else if (m_levelDataModel.IsHeap
        && !m_levelDataModel.IsDouble
        && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_HEAP, 0) == 0) {
      // The single-heap tutorial only picks its pair; items stay where the level placed them, and
      // TriggerTutorialStart and the click steps later change only their depth.
      SetLastIndexPairs();
    }

    if(m_levelDataModel.IsHeap && m_levelDataModel.IsDouble && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_DOUBLEHEAP, 0) == 0){
      // The double-heap tutorial is checked first in the second chain, so a double-heap level
      // still in tutorial skips every feature tutorial below it.
      SetLastIndexPairs();
    } else if (m_levelDataModel.LevelNumber == m_globalConstants.TUTOR_CBOOST_LEVEL[ConsumableLevelBoostType.LineHint] 
        && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_LINEHINT, 0) == 0) {
      // The line-hint tutorial needs at least eight level items: the repositioning touches the
      // last seven, and SetLineHintPairs collects the last eight.
      SetPairsLineHintTutorPos();
      SetLineHintPairs();
    } else if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_TRIPPLEWILD) {
      // The triple-wild tutorial moves the last two items first and then picks every item sharing
      // the last item's ID as pairs.
      SetPairsTutorPos(2);
      SetLastIndexPairs();
    } else if (m_levelDataModel.LevelNumber >= 19
               && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_DYNAMITE, 0) == 0
               && GetTutorialBomb().Count > 0) {
      // GetTutorialBomb is called more than once, and each call rescans LevelItems. Only the first bomb is
      // moved.
      if (GetTutorialBomb().Count > 0) GetTutorialBomb()[0].SetTutorialPosition(Vector2.zero);
    } else if (m_levelDataModel.Leavs.Count > 0
               && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_LEAVES, 0) == 0) {
      // Leaves are a separate list from LevelItems. The first leaf is placed with SetPosition at
      // the origin, not at a tutorial position.
      m_levelDataModel.Leavs[0].SetPosition(Vector3.zero);
    } else if (m_levelDataModel.IsColor
               && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_COLOR, 0) == 0) {
      // Same pattern as triple wild: the last two items move to positions 0 and 1, then the pairs
      // are selected by the last item's ID.
      SetPairsTutorPos(2);
      SetLastIndexPairs();
    } else if (m_levelDataModel.IsStaying
               && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_STAYING, 0) == 0) {
      // Staying levels prepare pairs the same way; the draggable fake item is looked up separately
      // when the staying steps need it.
      SetPairsTutorPos(2);
      SetLastIndexPairs();
    } else if (m_levelDataModel.IsTransform
               && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_TRANSFORMATION_LEVEL, 0) == 0) {
      // Transformation levels also highlight the last item's ID group, at indexes 0 and 1.
      SetPairsTutorPos(2);
      SetLastIndexPairs();
    }

    if (m_levelDataModel.IsAssociation
        && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_ASSOCIATION, 0) == 0) {
      // The last two items are moved, but the pairs come from the first association objective, so
      // the highlighted items need not be the ones moved.
      SetPairsTutorPos(2);
      // The association pair replaces any pair list set by the second chain.
      SetAssociationPair();
    } else if (m_levelDataModel.IsCardspot 
               && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_CARDSPOT, 0) == 0) {
      // Uses the last two cards of the level, so at least two cards are needed. The matching items
      // end up at slot 1 of the first card and slot 4 of the second.
      SetCardSpotPairAtCard(m_levelDataModel.LevelCards[m_levelDataModel.LevelCards.Count - 2],
        m_levelDataModel.LevelCards[m_levelDataModel.LevelCards.Count - 1]);
    } else if (m_levelDataModel.IsAssociativeSerie
               && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_ASSOCIATIVE_SERIAS, 0) == 0) {
      // The associative series sets its own pairs and moves all of them except the last.
      SetAssociativeSeriesPair();
    }
  }

  /// <summary>
  /// Has the same three-part structure as PrepareLevelForTutorial and reads the pair list it built,
  /// so it must run after preparation. The bot check stands on its own, so a bot level can start
  /// the bot tutorial alongside one from each chain below.
  /// </summary>
  public void TriggerTutorialStart() {
    if (!Singleton<ApplicationContainer>.Instance.IsTutorialEnabled) {
      return;
    }

    if (m_levelDataModel.IsBot
        && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_LEVELBOT, 0) == 0) {
      // The bot tutorial only gets Start here. Its pointer is shown when SwitchTutorialObjects
      // receives step 0 for it.
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConstants.TUTORIAL_KEY_LEVELBOT);
    }

    if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_FIRSTLEVEL) {
      // Only NextStep is sent, because the controller already reports this tutorial as current.
      // The key is read from the singleton's GlobalConst rather than the injected one.
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_FIRSTLEVEL);
    } else if (m_levelDataModel.LevelNumber == m_globalConstants.TUTOR_CBOOST_LEVEL[ConsumableLevelBoostType.FreezeTime] 
        && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_TIMEFREEZE, 0) == 0) {
      // Start is sent before NextStep, so the step advance goes to the tutorial that was just
      // started. Time freeze has no preparation branch, so no items are moved for it.
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, 
          m_globalConstants.TUTORIAL_KEY_TIMEFREEZE);
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, 
          m_globalConstants.TUTORIAL_KEY_TIMEFREEZE);
    } else if (m_levelDataModel.IsHeap && !m_levelDataModel.IsDouble 
        && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_HEAP, 0) == 0) {
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConstants.TUTORIAL_KEY_HEAP);
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConstants.TUTORIAL_KEY_HEAP);
      // Depends on the pair list from SetLastIndexPairs in preparation, and assumes at least two
      // items share the last item's ID.
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                           m_tutorialPairs[1].gameObject });
    }

    if (m_levelDataModel.IsHeap && m_levelDataModel.IsDouble 
        && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_DOUBLEHEAP, 0) == 0) {
      // Double heap checks the same flag as in preparation, so its pair list is already in place
      // here.
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConstants.TUTORIAL_KEY_DOUBLEHEAP);
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConstants.TUTORIAL_KEY_DOUBLEHEAP);
      // The start step highlights only the second pair item; TutorialClickStep later highlights
      // the first.
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[1].gameObject });
    } else if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_MAXCOMBO) {
      // Max combo, add time and magnet are recognised by the controller's current name and only
      // advanced here, never started.
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConstants.TUTORIAL_KEY_MAXCOMBO);
    } else if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_ADDTIME) {
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConstants.TUTORIAL_KEY_ADDTIME);
    } else if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_MAGNET) {
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConstants.TUTORIAL_KEY_MAGNET);
    } else if (m_levelDataModel.LevelNumber == m_globalConstants.TUTOR_CBOOST_LEVEL[ConsumableLevelBoostType.LineHint] 
        && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_LINEHINT, 0) == 0) {
      // Start then NextStep, as for time freeze. The items were already placed by
      // SetPairsLineHintTutorPos.
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConstants.TUTORIAL_KEY_LINEHINT);
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConstants.TUTORIAL_KEY_LINEHINT);
    } else if (m_levelDataModel.LevelNumber >= 19
           && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_DYNAMITE, 0) == 0
           && GetTutorialBomb().Count > 0) {
      // Highlight and arrow are both placed on the first bomb in LevelItems order, the one
      // preparation moved to tutorial position zero.
      if (GetTutorialBomb().Count > 0) {
        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConstants.TUTORIAL_KEY_DYNAMITE);
        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConstants.TUTORIAL_KEY_DYNAMITE);
        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { GetTutorialBomb()[0].gameObject });
        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>() { GetTutorialBomb()[0].gameObject }, true);
      }
    } else if (m_levelDataModel.Leavs.Count > 0 
        && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_LEAVES, 0) == 0) {
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConstants.TUTORIAL_KEY_LEAVES);
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConstants.TUTORIAL_KEY_LEAVES);
      // Highlights the same first leaf that preparation moved to the origin.
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() {m_levelDataModel.Leavs[0].gameObject});
    } else if (m_levelDataModel.IsColor 
        && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_COLOR, 0) == 0) {
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConstants.TUTORIAL_KEY_COLOR);
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConstants.TUTORIAL_KEY_COLOR);
    } else if (m_levelDataModel.IsStaying 
        && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_STAYING, 0) == 0) {
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConstants.TUTORIAL_KEY_STAYING);
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConstants.TUTORIAL_KEY_STAYING);
    } else if (m_levelDataModel.IsTransform 
        && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_TRANSFORMATION_LEVEL, 0) == 0) {
      // Only Start is sent. The highlights for this tutorial come later, from
      // SwitchTutorialObjects at steps 0 and 1.
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, 
        m_globalConstants.TUTORIAL_KEY_TRANSFORMATION_LEVEL);
    }

    if (m_levelDataModel.IsAssociation 
        && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_ASSOCIATION, 0) == 0) {
      // Association, card spot, fake card spot, associative series and train form a separate
      // chain, so one of them can start next to a tutorial from the chain above.
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, 
        m_globalConstants.TUTORIAL_KEY_ASSOCIATION);
    } else if (m_levelDataModel.IsCardspot 
               && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_CARDSPOT, 0) == 0) {
      // The plain card-spot tutorial has priority. Example: IsCardspot is true, FakeCards is 3,
      // the card-spot flag is 1 and the fake flag is 0, so the fake-card tutorial starts instead.
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, 
        m_globalConstants.TUTORIAL_KEY_CARDSPOT);
    } else if (m_levelDataModel.IsCardspot && m_levelDataModel.FakeCards > 0
               && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_CARDSPOT_FAKE, 0) == 0) {
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, 
        m_globalConstants.TUTORIAL_KEY_CARDSPOT_FAKE);
    } else if (m_levelDataModel.IsAssociativeSerie
               && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_ASSOCIATIVE_SERIAS, 0) == 0) {
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, 
        m_globalConstants.TUTORIAL_KEY_ASSOCIATIVE_SERIAS);
      // The associative series also opens its own view right after Start.
      Singleton<ApplicationContainer>.Instance.EventHolder.OnActivateAssociativeSeriesTutorialView();
    } else if (m_levelDataModel.IsTrain
               && Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConstants.TUTORIAL_KEY_TRAIN, 0) == 0) {
      // The highlights for the train tutorial use items supplied through SetTrainPair, not items
      // picked in preparation.
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, 
        m_globalConstants.TUTORIAL_KEY_TRAIN);
    }
  }

  /// <summary>
  /// Called on a click. The first-level and line-hint checks are separate ifs that run before the
  /// chain. Branches of the chain mix tutorial-name checks with level-flag checks, so on a leaves
  /// level any active tutorial that matches none of the earlier names completes the leaves
  /// tutorial.
  /// </summary>
  public void TutorialClickStep() {
    if (!IsTutorActive) return;

    if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_FIRSTLEVEL) {
      // Brings every pair item to the highlight depth.
      SetPairFrontPos();
    }

    if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_LINEHINT) {
      // For the line hint, only the pair for the current step comes forward; see SetPairFrontPos.
      SetPairFrontPos();
    }

    if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_HEAP) {
      // At steps 1 and 2 the pair goes back to depth and the tutorial advances. The index is then
      // read again, so the inner block runs only when the controller now reports step 2.
      if (m_currentStepIndex == 1 || m_currentStepIndex == 2) {
        SetPairDepthPos();
        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConstants.TUTORIAL_KEY_HEAP);
        if (m_currentStepIndex == 2) {
          SetPairDepthPos();
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[1].gameObject });
        }
      }
      // Runs for every heap step, so after this branch the pair always sits at the highlight
      // depth.
      SetPairFrontPos();
    } else if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_DOUBLEHEAP) {
      // Double heap handles steps 0 through 2 the same way as the single heap.
      if (m_currentStepIndex < 3) {
        SetPairDepthPos();
        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConstants.TUTORIAL_KEY_DOUBLEHEAP);
        if (m_currentStepIndex == 2) {
          SetPairDepthPos();
          // Highlights the first pair item here, while the start step highlighted the second.
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[0].gameObject });
        }
      }

      SetPairFrontPos();
    } else if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_DYNAMITE) {
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConstants.TUTORIAL_KEY_DYNAMITE);
    } else if (m_tutorialController.CurrentTutorialName == m_globalConstants.TUTORIAL_KEY_TRIPPLEWILD){
      // Any click while the triple-wild tutorial is current completes it.
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, m_globalConstants.TUTORIAL_KEY_TRIPPLEWILD);
    } else if (m_levelDataModel.Leavs.Count > 0) {
      // Completes the leaves tutorial by key even if it is not the current name; this branch is
      // reached only when no earlier name matched.
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, m_globalConstants.TUTORIAL_KEY_LEAVES);
    } else if (m_levelDataModel.IsStaying) {
      // Staying completes on a click at step 2 and then lifts the draggable fake item. A level
      // item with IsDrugeble set must exist, since SetFakeDepthPosition dereferences it.
      if (m_currentStepIndex == 2) {
        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, m_globalConstants.TUTORIAL_KEY_STAYING);
        SetFakeDepthPosition();
      }
    } else if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_CARDSPOT) {
      // A non-empty list is assumed to hold two items, which SetCardSpotPairAtCard always stores.
      if (m_tutorialPairs.Count > 0) {
        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() {
          m_tutorialPairs[0].gameObject,
          m_tutorialPairs[1].gameObject
        });

        SetPairFrontPos();
      }
    } else if (m_levelDataModel.IsAssociation) {
      if (m_currentStepIndex == 1) {
        // Association and train advance only on a click at step 1; later steps are driven by
        // matches.
        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConstants.TUTORIAL_KEY_ASSOCIATION);
      }
    } else if (m_levelDataModel.IsTrain) {
      if (m_currentStepIndex == 1) {
        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConstants.TUTORIAL_KEY_TRAIN);
      }
    } else if (m_levelDataModel.IsTransform) {
      // Transformation levels bring their pair forward on every click.
      SetPairFrontPos();
    }
  }

  /// <summary>
  /// Advances the fake-card card-spot tutorial whenever any tutorial is active, whichever tutorial
  /// is current.
  /// </summary>
  public void NextCardSpotTutorialStep(Card firstCard, Card secondCard) {
    if (IsTutorActive) {
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, 
        Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_CARDSPOT_FAKE);
    }
  }

  public void NextStep() {
    // Sends NextStep for whatever tutorial is current, so the caller decides when the step ends.
    if (IsTutorActive)
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_currentTutorialName);
  }

  public void NextStepAfterAnim() {
    // Does the same as NextStep and is meant for callers that wait for an animation to finish
    // first.
    if (IsTutorActive) {
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_currentTutorialName);
    }
  }

  /// <summary>
  /// Called on a match. Most tutorials complete here, while the first level, line hint, staying,
  /// card spot and associative series only advance at certain steps.
  /// </summary>
  public void TutorialMatchStep() {
    if (!IsTutorActive) return;

    if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_FIRSTLEVEL) {
      // The first-level tutorial advances on a match at step 3 and completes on one at step 5;
      // matches at other steps are ignored.
      if (m_currentStepIndex == 3) {
        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, 
          m_globalConstants.TUTORIAL_KEY_FIRSTLEVEL);
      }
      if (m_currentStepIndex == 5) {
        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, 
          m_globalConstants.TUTORIAL_KEY_FIRSTLEVEL);
      }
    } else if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_HEAP) {
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, 
        m_globalConstants.TUTORIAL_KEY_HEAP);
    }else if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_DOUBLEHEAP) {
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete,
          m_globalConstants.TUTORIAL_KEY_DOUBLEHEAP);
    } else if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_LINEHINT) {
      // The line hint needs a match for each of its three highlighted pairs. Matches at steps 2
      // and 3 advance, and one at step 4 completes.
      if (m_currentStepIndex == 4) {
        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, 
          m_globalConstants.TUTORIAL_KEY_LINEHINT);
      } else {
        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, 
          m_globalConstants.TUTORIAL_KEY_LINEHINT);
      }
    } else if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_COLOR) {
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, 
        m_globalConstants.TUTORIAL_KEY_COLOR);
    } else if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_STAYING) {
      // Advances the staying tutorial, then highlights the draggable fake item and moves it to x =
      // y = 0 while keeping its current z.
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, m_globalConstants.TUTORIAL_KEY_STAYING);
	    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>(){GetFakePairObject().gameObject});
      var targetPosition = GetFakePairObject().transform.localPosition;
      // GetFakePairObject scans LevelItems again on each call and returns the first IsDrugeble
      // item, so all three calls here find the same item.
      GetFakePairObject().SetPosition(new Vector3(0, 0, targetPosition.z));
    } else if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_CARDSPOT) {
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, 
        m_globalConstants.TUTORIAL_KEY_CARDSPOT);
      // After the first card-spot match, the pair items drop back from the highlight depth to
      // their spawn z.
      SetCardspotSpawnPos();
    } else if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_CARDSPOT_FAKE) {
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, m_globalConstants.TUTORIAL_KEY_CARDSPOT_FAKE);
    } else if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_TRANSFORMATION_LEVEL) {
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, 
        m_globalConstants.TUTORIAL_KEY_TRANSFORMATION_LEVEL);
    } else if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_ASSOCIATION) {
      Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, 
          m_globalConstants.TUTORIAL_KEY_ASSOCIATION);
      // Completing the association tutorial also forces a hint boost; ShowHintHelp skips
      // association levels.
      m_levelBoostService.ForceHintBoost();
    } else if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_ASSOCIATIVE_SERIAS) {
            Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, 
                m_globalConstants.TUTORIAL_KEY_ASSOCIATIVE_SERIAS);
    } else if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_TRAIN) {
            Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, 
                m_globalConstants.TUTORIAL_KEY_TRAIN);
    }
  }

  /// <summary>
  /// Handler for step-switch events: name is the tutorial key, index is the step and isActive tells
  /// whether the step is turning on. Only activation is handled. Each branch highlights, and
  /// usually adds arrows to, the items for one tutorial step. Most branches check that the pair
  /// list is non-empty but then use indexes up to 1, 3 or 6, so the list must have the length the
  /// matching preparation gives it.
  /// </summary>
  private void SwitchTutorialObjects(string name, int index, bool isActive) {
    if(name == m_globalConstants.TUTORIAL_KEY_FIRSTLEVEL){
      if(isActive){
        if(index == 3){
          // At step 3 of the first level, the pair picked in preparation gets both a highlight and
          // an arrow.
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[1].gameObject });
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[1].gameObject }, true );
        }

        if(index == 5){
          // Step 5 uses the boost service's current hint objects instead of the pair list, so at
          // least two hint objects must exist when this step fires.
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_levelBoostService.CurrentHintObjects[0].gameObject,
                                                                                                             m_levelBoostService.CurrentHintObjects[1].gameObject });
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>() { m_levelBoostService.CurrentHintObjects[0].gameObject,
                                                                                                             m_levelBoostService.CurrentHintObjects[1].gameObject }, true );
        }
      }
    } else if (name == m_globalConstants.TUTORIAL_KEY_HEAP) {
      if (isActive) {
        if (index == 3 && m_tutorialPairs.Count > 0) {
          // At step 3 the heap pair goes back to depth 0 before it is highlighted.
          SetPairDepthPos();
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[1].gameObject });
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[1].gameObject }, true );
        }
      }
    } else if  (name == m_globalConstants.TUTORIAL_KEY_DOUBLEHEAP) {
      if (isActive) {
        if (index == 3 && m_tutorialPairs.Count > 0) {
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[1].gameObject });
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[1].gameObject }, true );
        }
      }
    } else if (name == m_globalConstants.TUTORIAL_KEY_LINEHINT) {
      if (isActive) {
        if (index == 2 && m_tutorialPairs.Count > 0) {
          // Same index mapping as SetPairFrontPos. With 20 level items, pairs 0 and 2 are items 19
          // and 17, placed at (-2, 1) and (2, 0) by SetPairsLineHintTutorPos.
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[2].gameObject });
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[2].gameObject }, true );
        } else if (index == 3 && m_tutorialPairs.Count > 0) {
          // Pairs 1 and 3 are items 18 and 16 in that example, at (-3, 0) and (3, 1).
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[1].gameObject,
                                                                                                             m_tutorialPairs[3].gameObject });
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>() { m_tutorialPairs[1].gameObject,
                                                                                                             m_tutorialPairs[3].gameObject }, true );
        } else if (index == 4 && m_tutorialPairs.Count > 0) {
          // Pairs 4 and 6 are items 15 and 13, at (-2, 2) and (2, 1); pair 5 is never highlighted.
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[4].gameObject,
                                                                                                             m_tutorialPairs[6].gameObject });
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>() { m_tutorialPairs[4].gameObject,
                                                                                                             m_tutorialPairs[6].gameObject }, true);
        }
      }
    } else if (name == m_globalConstants.TUTORIAL_KEY_TRIPPLEWILD) {
      if (isActive) {
        if (index == 4 && m_tutorialPairs.Count > 0) {
          // Triple wild highlights only the first item of its ID group, at step 4.
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[0].gameObject });
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>() { m_tutorialPairs[0].gameObject }, true );
        }
      }
    } else if (name == m_globalConstants.TUTORIAL_KEY_COLOR) {
      if (isActive) {
        if (index == 1 && m_tutorialPairs.Count > 0) {
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[1].gameObject });
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[1].gameObject }, true );
        }
      }
    } else if (name == m_globalConstants.TUTORIAL_KEY_STAYING) {
      if (isActive) {
        if (index == 1 && m_tutorialPairs.Count > 0) {
          // At step 1 of the staying tutorial the pair is highlighted. At step 2 the draggable
          // fake item is highlighted, after a null check.
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[1].gameObject });
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[1].gameObject }, true );
        } else if (index == 2 && GetFakePairObject() != null){
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { GetFakePairObject().gameObject });
        }
      }
    } else if (name == m_globalConstants.TUTORIAL_KEY_CARDSPOT) {
      if (isActive) {
        if (index == 1 && m_tutorialPairs.Count > 0) {
          // Step 1 of the card spot highlights the two items that SetCardSpotPairAtCard placed at
          // slot 1 and slot 4.
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[1].gameObject });
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[1].gameObject }, true );
        }
      }
    }

    // A second chain starts here, so a name that matched the chain above is checked again against
    // these keys. The fake-card key is read from the singleton's GlobalConst.
    if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_CARDSPOT_FAKE) {
      if (isActive) {
        if (index == 2 && m_tutorialPairs.Count > 0) {
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[1].gameObject });
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                                          m_tutorialPairs[1].gameObject }, true);
        }
      }
    } else if (name == m_globalConstants.TUTORIAL_KEY_TRANSFORMATION_LEVEL) {
      if (isActive) {
        // Step 0 of the transformation tutorial highlights without an arrow; step 1 adds arrows to
        // the same two items.
        if (index == 0 && m_tutorialPairs.Count > 0) {
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[1].gameObject });
        } else if (index == 1 && m_tutorialPairs.Count > 0) {
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                               m_tutorialPairs[1].gameObject });
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                                       m_tutorialPairs[1].gameObject }, true );
        }
      }
    } else if (name == m_globalConstants.TUTORIAL_KEY_ASSOCIATION) {
      if (isActive) {
        if (index == 1 && m_tutorialPairs.Count > 0) {
          // The association steps point at one item each: pair 0 at step 1 and pair 1 at step 2.
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[0].gameObject});
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>() { m_tutorialPairs[0].gameObject}, true
            );
        } else if (index == 2 && m_tutorialPairs.Count > 0) {
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() {m_tutorialPairs[1].gameObject });
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>() { m_tutorialPairs[1].gameObject }, true
            );
        }
      }
    } else if (name == m_globalConstants.TUTORIAL_KEY_ASSOCIATIVE_SERIAS) {
      if (isActive) {
        if (index == 0) {
          // Step 0 passes an empty list, so no object is highlighted while the associative-series
          // view is shown.
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>());
        } else if (index == 1 && m_tutorialPairs.Count > 0) {
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[1].gameObject });
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>() { m_tutorialPairs[0].gameObject,
                                                                                                             m_tutorialPairs[1].gameObject }, true );
        }
      }
    } else if (name == m_globalConstants.TUTORIAL_KEY_TRAIN) {
      if (isActive) {
        if (index == 1) {
          // The train branch does not check the pair list, so SetTrainPair must have stored at
          // least two items before step 1 fires.
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject> { m_tutorialPairs[0].gameObject });
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject> { m_tutorialPairs[0].gameObject }, true
            );
        } else if (index == 2) {
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(new List<GameObject> { m_tutorialPairs[1].gameObject });
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject> { m_tutorialPairs[1].gameObject }, true
            );
        }
      }
    } else if (name == m_globalConstants.TUTORIAL_KEY_LEVELBOT) {
      if (isActive) {
        if (index == 0) {
          // The bot pointer is activated and moved to its tutorial order before the arrow points
          // at it; step 1 switches it back to its regular order.
          SwitchBotPointer(true);
          Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsByArrow(new List<GameObject>() {m_botDataModel.CurrentBotPointer.gameObject},
            true);
        } else if (index == 1) {
          SwitchBotPointer(false);
        }
      }
    }
  }

  /// <summary>
  /// Shows or hides the current bot pointer and sets its draw order to match, tutorial order while
  /// shown and regular order while hidden.
  /// </summary>
  private void SwitchBotPointer(bool isActive) {
    m_botDataModel.CurrentBotPointer.gameObject.SetActive(isActive);
    if (isActive) {
      m_botDataModel.CurrentBotPointer.SetPointerTutorialOrder();
    } else {
      m_botDataModel.CurrentBotPointer.SetPointerRegularOrder();
    }
  }

  /// <summary>
  /// Handler for the tutorial-finished event. It forces a hint boost the first time a level type,
  /// and a leaves or staying variant of it, is entered. Two first-entry keys are checked
  /// separately, so one call can force the boost twice. First-level and association tutorials
  /// return early.
  /// </summary>
  public void ShowHintHelp() {
    if(m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_FIRSTLEVEL) {
      return;
    }

    if(m_levelDataModel.IsAssociation) {
      return;
    }

    string leaves = string.Empty;
    string stay = string.Empty;
    string transform = string.Empty;

    // The key suffix defaults to TypeLevel. The flags below override it in the order listed, and
    // the first true one wins.
    string saveName = m_levelDataModel.TypeLevel;

    if(m_levelDataModel.IsSiluets) {
      saveName = "siluet";
    } else if(m_levelDataModel.IsWord) {
      saveName = "word";
    } else if(m_levelDataModel.IsBw) {
      saveName = "blackWhite";
    } else if(m_levelDataModel.IsMoving) {
      saveName = "moving";
    } else if(m_levelDataModel.IsColor) {
      saveName = "color";
    } else if(m_levelDataModel.IsMemories) {
      saveName = "memories";
    }

    // Example: on a colour level the key is FIRST_LEVEL_ENTER + "color". Once that key exists,
    // this boost is never forced again for colour levels.
    if(!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_LEVEL_ENTER + saveName)) {
      if(saveName == "memories") {
        // Memories levels wait for a delay taken from the constants before boosting; every other
        // type boosts at once.
        m_coroutineRunner.StartCoroutine(DelayForceHintBoost(m_globalConstants.MEMORIES_DELAY_BEFORE_FORCED_BOOST));
      } else {
        m_levelBoostService.ForceHintBoost();
      }

      // The flag is written right away, even while the delayed boost is still pending, so a second
      // event before the delay ends does not schedule another one.
      Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_LEVEL_ENTER + saveName, 1);
    }

    if(m_levelDataModel.Leavs.Count > 0) {
      leaves = "leavs";
    }

    if(m_levelDataModel.IsStaying) {
      // Assigned after the leaves check, so a staying level that also has leaves uses "staying".
      leaves = "staying";
    }

    // The second key uses the raw TypeLevel plus the leaves or staying suffix. Leaves and staying
    // variants of a type therefore each get one forced boost of their own, separate from the first
    // key above.
    if(!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_LEVEL_ENTER + m_levelDataModel.TypeLevel + leaves + stay + transform)) {
      Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_LEVEL_ENTER + m_levelDataModel.TypeLevel + leaves + stay + transform, 1);
      m_levelBoostService.ForceHintBoost();
    }
  }

  /// <summary>
  /// Six fixed tutorial spots. Index i is the spot for the i-th item a method moves, so at most six
  /// items can be placed.
  /// </summary>
  private void InitializeFakePositions(){
    m_tutorialPositions.Clear();
    m_tutorialPositions.Add(new Vector2(-2, 1));
    m_tutorialPositions.Add(new Vector2(2, 0));
    m_tutorialPositions.Add(new Vector2(-3, 0));
    m_tutorialPositions.Add(new Vector2(3, 1));
    m_tutorialPositions.Add(new Vector2(-2, 2));
    m_tutorialPositions.Add(new Vector2(2, 1));
  }

  /// <summary>
  /// Moves the last itemsCount items, from the end backwards, onto positions 0 through
  /// itemsCount-1. Example: with 10 items and itemsCount 4, items 9, 8, 7 and 6 go to (-2, 1), (2,
  /// 0), (-3, 0) and (3, 1). itemsCount must not exceed six or the item count.
  /// </summary>
  private void SetPairsTutorPos(int itemsCount) {
    int index = m_levelDataModel.LevelItems.Count - 1;
    for (int i = 0; i < itemsCount; i++) {
      m_levelDataModel.LevelItems[index - i].SetTutorialPosition(m_tutorialPositions[i]);
    }
  }

  /// <summary>
  /// Places the six line-hint items so that each highlighted pair is split across the board. With
  /// 20 items, item 19 goes to (-2, 1), item 17 to (2, 0), item 18 to (-3, 0), item 16 to (3, 1),
  /// item 15 to (-2, 2) and item 13 to (2, 1). Item 14 is not moved.
  /// </summary>
  private void SetPairsLineHintTutorPos(){
    int index = m_levelDataModel.LevelItems.Count - 1;
    m_levelDataModel.LevelItems[index].SetTutorialPosition(m_tutorialPositions[0]);
    m_levelDataModel.LevelItems[index - 2].SetTutorialPosition(m_tutorialPositions[1]);
    m_levelDataModel.LevelItems[index - 1].SetTutorialPosition(m_tutorialPositions[2]);
    m_levelDataModel.LevelItems[index - 3].SetTutorialPosition(m_tutorialPositions[3]);
    m_levelDataModel.LevelItems[index - 4].SetTutorialPosition(m_tutorialPositions[4]);
    m_levelDataModel.LevelItems[index - 6].SetTutorialPosition(m_tutorialPositions[5]);
  }

  private void SetCardSpotPairAtCardIndex(Card firstCard, Card secondCard) {
    LevelItem firstItem = null;
    LevelItem secondItem = null;
    for (int i = 0; i < firstCard.Items.Count; i++) {
      var cardItem = secondCard.Items.Find((it) => it.ID == firstCard.Items[i].ID);
      if (cardItem != null) {
        firstItem = firstCard.Items[i];
        secondItem = cardItem;
        break;
      }
    }

    if (firstItem != firstCard.Items[1]) {
      var pos = firstItem.transform.localPosition;
      firstItem.SetPosition(firstCard.Items[1].transform.localPosition);
      firstCard.Items[1].SetPosition(pos);
    }

    if (secondItem != secondCard.Items[4]) {
      var pos = secondItem.transform.localPosition;
      secondItem.SetPosition(secondCard.Items[4].transform.localPosition);
      secondCard.Items[4].SetPosition(pos);
    }
    
    m_tutorialPairs = new List<LevelItem>() { firstItem, secondItem };
  }
    
  /// <summary>
  /// Takes the first item of firstCard, in list order, whose ID also appears on secondCard, and
  /// swaps positions so the match sits where Items[1] of the first card and Items[4] of the second
  /// card were. The cards must share an ID, the first card needs two items and the second needs
  /// five. The Items lists keep their order; only positions change.
  /// </summary>
  public void SetCardSpotPairAtCard(Card firstCard, Card secondCard) {
    LevelItem firstItem = null;
    LevelItem secondItem = null;
    for (int i = 0; i < firstCard.Items.Count; i++) {
      var cardItem = secondCard.Items.Find((it) => it.ID == firstCard.Items[i].ID);
      if (cardItem != null) {
        firstItem = firstCard.Items[i];
        secondItem = cardItem;
        break;
      }
    }

    // If the match is already at slot 1, nothing moves; otherwise the two items trade local
    // positions.
    if (firstItem != firstCard.Items[1]) {
      var pos = firstItem.transform.localPosition;
      firstItem.SetPosition(firstCard.Items[1].transform.localPosition);
      firstCard.Items[1].SetPosition(pos);
    }

    if (secondItem != secondCard.Items[4]) {
      var pos = secondItem.transform.localPosition;
      secondItem.SetPosition(secondCard.Items[4].transform.localPosition);
      secondCard.Items[4].SetPosition(pos);
    }
    
    // Stores exactly two items, first card then second card, which the card-spot steps rely on.
    m_tutorialPairs = new List<LevelItem>() { firstItem, secondItem };
  }
    
  /// <summary>
  /// Collects the last eight level items in reverse order. With 20 items, the loop takes indexes 19
  /// down to 12 and stops once i reaches 11, which is Count - 9.
  /// </summary>
  private void SetLineHintPairs(){
    m_tutorialPairs = new List<LevelItem>();
    for (int i = m_levelDataModel.LevelItems.Count - 1; i > m_levelDataModel.LevelItems.Count - 9; i--) {
      m_tutorialPairs.Add(m_levelDataModel.LevelItems[i]);
    }
  }

  /// <summary>
  /// Sets each pair item back to StartPos in x and y with z 0. It writes the transform directly
  /// rather than calling SetPosition.
  /// </summary>
  private void SetPairDepthPos() {
    foreach (LevelItem it in m_tutorialPairs) {
      it.transform.localPosition = new Vector3(it.StartPos.x, it.StartPos.y, 0);
    }
  }

  /// <summary>
  /// An empty or missing list is ignored. For the line hint, only the pair for steps 2 to 4 comes
  /// forward; every other tutorial brings all pair items to the highlight z.
  /// </summary>
  private void SetPairFrontPos() {
    if (m_tutorialPairs == null || m_tutorialPairs.Count == 0) return;

    if (m_currentTutorialName == m_globalConstants.TUTORIAL_KEY_LINEHINT) {
      if (m_currentStepIndex == 2) {
        m_tutorialPairs[0].transform.localPosition = new Vector3(m_tutorialPairs[0].StartPos.x, m_tutorialPairs[0].StartPos.y, m_highlightZPosition);
        m_tutorialPairs[2].transform.localPosition = new Vector3(m_tutorialPairs[2].StartPos.x, m_tutorialPairs[2].StartPos.y, m_highlightZPosition);
      } else if (m_currentStepIndex == 3) {
        m_tutorialPairs[1].transform.localPosition = new Vector3(m_tutorialPairs[1].StartPos.x, m_tutorialPairs[1].StartPos.y, m_highlightZPosition);
        m_tutorialPairs[3].transform.localPosition = new Vector3(m_tutorialPairs[3].StartPos.x, m_tutorialPairs[3].StartPos.y, m_highlightZPosition);
      } else if (m_currentStepIndex == 4) {
        m_tutorialPairs[4].transform.localPosition = new Vector3(m_tutorialPairs[4].StartPos.x, m_tutorialPairs[4].StartPos.y, m_highlightZPosition);
        m_tutorialPairs[6].transform.localPosition = new Vector3(m_tutorialPairs[6].StartPos.x, m_tutorialPairs[6].StartPos.y, m_highlightZPosition);
      }
    } else {
      foreach (LevelItem it in m_tutorialPairs) {
        it.transform.localPosition = new Vector3(it.StartPos.x, it.StartPos.y, m_highlightZPosition);
      }
    }
  }

  /// <summary>
  /// Keeps StartPos for x and y, and puts z back to the depth the item had when it spawned.
  /// </summary>
  private void SetCardspotSpawnPos() {
    if (m_tutorialPairs == null || m_tutorialPairs.Count == 0) return;
    
    foreach (LevelItem it in m_tutorialPairs) {
      it.transform.localPosition = new Vector3(it.StartPos.x, it.StartPos.y, it.InitialSpawnPos.z);
    }
  }

  /// <summary>
  /// Matches the exact type only, so items of a subclass of LevelItemBombs are not counted as
  /// bombs.
  /// </summary>
  private List<LevelItem> GetTutorialBomb(){
    return m_levelDataModel.LevelItems.FindAll(it => it.GetType() == typeof(LevelItemBombs));
  }

  /// <summary>
  /// Returns every level item with the same ID as the last one, in LevelItems order and including
  /// the last item itself. Example: if the last item is at index 11 with ID 7 and index 3 also has
  /// ID 7, the pairs are [item 3, item 11]. LevelItems must not be empty.
  /// </summary>
  private void SetLastIndexPairs() {
    m_tutorialPairs = new List<LevelItem>();
    var pairID = m_levelDataModel.LevelItems[m_levelDataModel.LevelItems.Count - 1].ID;
    m_tutorialPairs = m_levelDataModel.LevelItems.FindAll(x => x.ID == pairID);
  }

  private void SetAssociationPair(){
    // The sprite of the first association objective is fetched through the event holder.
    var objectiveSprite = Singleton<ApplicationContainer>.Instance.EventHolder.OnGetFirstAssociationObjective();
    m_tutorialPairs = new List<LevelItem>();
    // Reverse lookup in the association texture map: the first entry in enumeration order whose
    // sprite equals the objective gives the pair ID.
    var pairID = m_levelDataModel.TexturesForAssociation.FirstOrDefault(x => x.Value == objectiveSprite).Key;
    m_tutorialPairs = m_levelDataModel.LevelItems.FindAll(x => x.ID == pairID);
  }

  /// <summary>
  /// Picks every item in the last item's group that has IsTrue set, and moves all of them except
  /// the last one found onto tutorial positions. Example: three matches put the first two at (-2,
  /// 1) and (2, 0).
  /// </summary>
  private void SetAssociativeSeriesPair() {
    m_tutorialPairs = new List<LevelItem>();
    var tempItem = m_levelDataModel.LevelItems[m_levelDataModel.LevelItems.Count - 1];
    m_tutorialPairs = m_levelDataModel.LevelItems.FindAll(it => it.Group == tempItem.Group && it.IsTrue);
    for (int i = 0; i < m_tutorialPairs.Count - 1; i++) {
      m_tutorialPairs[i].SetTutorialPosition(m_tutorialPositions[i]);
    }
  }

  /// <summary>
  /// Keeps the caller's list itself rather than a copy. It needs at least two items, and the
  /// positions must already be filled by an enabled PrepareLevelForTutorial, because item 1 moves
  /// to position 0.
  /// </summary>
  public void SetTrainPair(List<LevelItem> items) {
    m_tutorialPairs = items;
    m_tutorialPairs[1].SetTutorialPosition(m_tutorialPositions[0]);
  }

  /// <summary>
  /// Returns the first draggable item in LevelItems order, or null if there is none.
  /// </summary>
  private LevelItem GetFakePairObject() {
    return m_levelDataModel.LevelItems.Find(x => x.IsDrugeble == true);
  }

  /// <summary>
  /// Lifts the draggable fake item to the highlight z and leaves its x and y unchanged.
  /// </summary>
  private void SetFakeDepthPosition(){
    GetFakePairObject().transform.localPosition = new UnityEngine.Vector3(GetFakePairObject().transform.localPosition.x, GetFakePairObject().transform.localPosition.y, m_highlightZPosition);
  }

  private void SetTutorObjectFrontPosition(LevelItem item) {
    item.transform.localPosition = new UnityEngine.Vector3(GetFakePairObject().transform.localPosition.x, GetFakePairObject().transform.localPosition.y, m_highlightZPosition);
  }

  /// <summary>
  /// Runs on the coroutine runner and yields the WaitForSeconds from the constants, so Unity
  /// resumes it after that delay and then forces the hint boost.
  /// </summary>
  private IEnumerator DelayForceHintBoost(WaitForSeconds delayTime)
  {
    yield return delayTime;
    m_levelBoostService.ForceHintBoost();
  }
}
