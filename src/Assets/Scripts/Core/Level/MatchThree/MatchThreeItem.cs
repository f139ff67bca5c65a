/*
 * Drives one match-three piece: clicks and mouse drags toggle its selected state, and every item
 * listens to a shared activation broadcast, so a selected piece swaps with an orthogonal neighbour
 * that is activated next. Initialize reads the current level and subscribes the event handlers,
 * and OnDestroy removes them. A swap turns off both colliders and animates the two pieces toward
 * each other's cells in a coroutine; SuperSwap then exchanges the cell links before the swap
 * collapse event fires. In erase mode, clicks go to bomb collapse or cell erase instead, and a
 * separate coroutine moves the piece to a local position with speed and halfway callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Core;
using DG.Tweening;
using MorfingSystem.Scripts;
using UnityEngine;

namespace Assets.Scripts.Core.Level.MatchThree
{
    public class MatchThreeItem : MatchThreeElement
    {
        [SerializeField] private MorphingRenderer m_morphingRenderer;
        private ItemHoldType m_chipHoldType = ItemHoldType.Item_Can_Move_Free;

        /// <summary>
        /// Set just before a swap, for bomb pieces only, from
        /// MatchThreeLineModel.CheckCellForClouds on the cell the bomb holds before the swap.
        /// </summary>
        private bool _stayOnCloud;

        /// <summary>
        /// Stays -1 until Initialize reads the level; OnClick and OnActiveItem compare it with
        /// fixed level numbers to choose which tutorial step key to record.
        /// </summary>
        private int m_currentLevel = -1;

        private bool _isBalloonMoveEnd = false;
        
        public ItemHoldType ItemHoldType
        {
            get => m_chipHoldType;
            set => m_chipHoldType = value;
        }

        public MorphingRenderer MorphingRenderer
        {
            get => m_morphingRenderer;
            set => m_morphingRenderer = value;
        }

        public bool StayOnCloud
        {
            get => _stayOnCloud;
            set => _stayOnCloud = value;
        }

        public bool IsBalloonMoveEnd
        {
            get => _isBalloonMoveEnd;
            set => _isBalloonMoveEnd = value;
        }
        
        /// <summary>
        /// Must run before the piece takes input: it sets m_currentLevel and subscribes the
        /// handlers, which are removed only in OnDestroy.
        /// </summary>
        public override void Initialize(Sprite sprite)
        {
            base.Initialize(sprite);
            m_currentLevel = Singleton<ApplicationContainer>.Instance.EventHolder.OnGetCurrentLevel();
            InitEvents();
        }

        private void InitEvents()
        {
            // Every initialized item subscribes, so each activation broadcast reaches all live
            // items and each one decides in OnActiveItem whether it is involved.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMatchThreeItemActiveEvent += OnActiveItem;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnStopFadeEvent += StopFade;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnStopScaleEvent += StopScale;
            // The destroy broadcast removes every subscribed item at once; unsubscribing then
            // happens through OnDestroy.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItemEvent += Destroy;
        }

        private void UnInitEvents()
        {
            // When the container is already gone, the method returns without touching the missing
            // instance.
            if (Singleton<ApplicationContainer>.Instance == null) return;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMatchThreeItemActiveEvent -= OnActiveItem;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnStopFadeEvent -= StopFade;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnStopScaleEvent -= StopScale;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItemEvent -= Destroy;
        }

        /// <summary>
        /// Potential-match checking stops first, even when the click is then ignored because the
        /// cell is of M3_Cell type, is a factory cell, or an erase is pending. In erase mode, bombs
        /// collapse at once, rainbow and anchor pieces stay as they are, and other pieces erase
        /// their cell only if its type is Cell_Full or Cell_Emty. Outside erase mode, a click
        /// toggles selection: the first click enlarges the piece and broadcasts its cell, and the
        /// second shrinks it and then either sets off a bomb through OnSwapCollapse or restarts the
        /// potential-match check.
        /// </summary>
        public override void OnClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnStopCheckForPotentialMatches();
            if (CurrentCell.CurrentMatchThreeType == MatchThreeElementType.M3_Cell ||
                CurrentCell.CellModel.CellType == TypeOfCell.Cell_Factory || ErasePending)
                return;
            
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("m3/klik_po_fishke");
         
            if (IsReadyForErase)
            {
                if (m_currentLevel == 10)
                {
                    // The tutorial key is TUTORIAL_STEP_NUMBER with the step number appended; once
                    // written, the step closes and controls return only on the first erase on this
                    // level.
                    if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(
                        Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 118.ToString()))
                    {
                        Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(
                            Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 118.ToString(),
                            1);
                        Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();
                        Singleton<ApplicationContainer>.Instance.EventHolder.OnToggleMatchControls(true);
                    }
                }

                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("m3/use_hint");
                Singleton<ApplicationContainer>.Instance.EventHolder.OnEraseDeactivate();
                switch (CurrentMatchThreeType)
                {
                    case MatchThreeElementType.M3_Bomb_1:
                    case MatchThreeElementType.M3_Bomb_2:
                    case MatchThreeElementType.M3_Bomb_3:
                    case MatchThreeElementType.M3_Bomb_4:
                        Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMoveStart(true);
                        // A bomb hit in erase mode collapses on its own cell with no partner cell.
                        Singleton<ApplicationContainer>.Instance.EventHolder.OnBombCollaps(CurrentCell, null);
                        break;
                    case MatchThreeElementType.M3_Rainbow:
                    case MatchThreeElementType.M3_Anchor:
                        break;
                    default:
                        if (CurrentCell.CellModel.CellType == TypeOfCell.Cell_Full ||
                            CurrentCell.CellModel.CellType == TypeOfCell.Cell_Emty)
                        {
                            // Called with the same arguments OnMouseExit uses to clear the
                            // highlight, before the cell is erased.
                            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowHammerHighLight(Vector3.zero,
                                true);
                            Singleton<ApplicationContainer>.Instance.EventHolder.OnEraseCell(CurrentCell);
                        }

                        break;
                }
            } //IsReadyForErase
            else
            {
                if(!IsActive)
                {
                    IsActive = true;
                    // ReScaleItem turns 0.7 into 0.85, so the selected piece is drawn larger.
                    ReScaleItem(gameObject);
                
                    // Broadcast to all items; the already selected neighbour of this cell performs
                    // the swap in its own OnActiveItem.
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnMatchThreeItemActive(CurrentCell);
                }
                else
                {
                    IsActive = false;
                    ResetScaleForItem(gameObject);
                    switch (CurrentMatchThreeType)
                    {
                        case MatchThreeElementType.M3_Bomb_1:
                        case MatchThreeElementType.M3_Bomb_2:
                        case MatchThreeElementType.M3_Bomb_3:
                        case MatchThreeElementType.M3_Bomb_4:
                            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMoveStart(true);
                            // A bomb clicked twice collapses in place: the swap collapse gets only
                            // its own cell and a null partner.
                            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwapCollapse(CurrentCell,null,true,false);
                            break;
                        default:
                            Singleton<ApplicationContainer>.Instance.EventHolder.OnStartCheckForPotentialMatches();
                            break;
                    }
                }
            }
        }
        
        public override void OnMouseDown()
        {
            base.OnMouseDown();
        }

        public override void OnMouseUp()
        {
            base.OnMouseUp();
        }

        /// <summary>
        /// In erase mode the hammer highlight moves to this cell, 8 units further toward negative
        /// z, except over factory cells. While IsMouseDown is set, entering the piece broadcasts
        /// its cell as a click would, so OnActiveItem can swap it with a selected neighbour.
        /// </summary>
        public void OnMouseEnter()
        {
            if (IsReadyForErase)
            {
                if (CurrentCell.CellModel.CellType != TypeOfCell.Cell_Factory)
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnShowHammerHighLight(
                        CurrentCell.transform.localPosition + new Vector3(0, 0, -8), false);
                }
            }

            if (IsMouseDown)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnMatchThreeItemActive(CurrentCell);
            }
        }

        public void OnMouseExit()
        {
            if (IsReadyForErase)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowHammerHighLight(Vector3.zero, true);
            }
        }

        /// <summary>
        /// Runs on every subscribed item for each broadcast: the piece on the activated cell is A
        /// and this listener is B. If A sits on a Cell_Emty cell and is active, the first listener
        /// to run clears A's selection and returns, and later listeners see A inactive and go on. A
        /// listener that is not an orthogonal neighbour drops its selection. An active neighbour
        /// swaps with A unless A is on a factory cell.
        /// </summary>
        private void OnActiveItem(MatchThreeCell item)
        {
            var AObject = item.CellModel.ItemOnCell;
            var BObject = this;

            if (AObject.CurrentCell.CellModel.CellType == TypeOfCell.Cell_Emty)
            {
                if (AObject.IsActive)
                {
                    AObject.IsActive = false;
                    return;
                }
            }

            if (AObject != BObject)
            {
                // Pieces that are not orthogonal neighbours are not swapped, whatever their hold
                // type. Only the active one is returned to normal scale.
                if (!AreVerticalOrHorizontalNeighbors(item, BObject.CurrentCell))
                {
                    if (IsActive)
                    {
                        ResetScaleForItem(gameObject);
                    }

                    IsActive = false;
                    return;
                }

                // Only a listener that was already selected performs the swap; a piece on a
                // factory cell is not swapped here.
                if (IsActive && AObject.CurrentCell.CellModel.CellType != TypeOfCell.Cell_Factory)
                {
                    AObject.IsActive = false;
                    BObject.IsActive = false;

                    // Each tutorial level closes at most one step per swap: the first key of its
                    // set that is not yet recorded, in the order checked.
                    if (m_currentLevel == 4)
                    {
                        if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(
                            Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER +
                            101.ToString()))
                        {
                            CloseTutorialStep(101);
                        }
                        else if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(
                            Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER +
                            102.ToString()))
                        {
                            CloseTutorialStep(102);
                        }
                    }
                    else if (m_currentLevel == 9)
                    {
                        if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(
                            Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER +
                            106.ToString()))
                        {
                            CloseTutorialStep(106);
                        }
                        else if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(
                            Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER +
                            107.ToString()))
                        {
                            CloseTutorialStep(107);
                        }
                    }
                    else if (m_currentLevel == 14)
                    {
                        if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(
                            Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER +
                            108.ToString()))
                        {
                            CloseTutorialStep(108);
                        }
                    }
                    else if (m_currentLevel == 19)
                    {
                        if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(
                            Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER +
                            110.ToString()))
                        {
                            CloseTutorialStep(110);
                        }
                    }
                    else if (m_currentLevel == 24)
                    {
                        if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(
                            Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER +
                            120.ToString()))
                        {
                            CloseTutorialStep(120);
                        }
                    }
                    else if (m_currentLevel == 29)
                    {
                        if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(
                            Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER +
                            113.ToString()))
                        {
                            CloseTutorialStep(113);
                        }
                    }
                    else if (m_currentLevel == 34)
                    {
                        if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(
                            Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER +
                            116.ToString()))
                        {
                            CloseTutorialStep(116);
                        }
                    }
                    else if (m_currentLevel == 49)
                    {
                        if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(
                            Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER +
                            126.ToString()))
                        {
                            CloseTutorialStep(126);
                        }
                        else if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(
                            Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER +
                            127.ToString()))
                        {
                            CloseTutorialStep(127);
                        }
                    }
                    else if (m_currentLevel == 54)
                    {
                        if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(
                            Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER +
                            128.ToString()))
                        {
                            CloseTutorialStep(128);
                        }
                        else if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(
                            Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER +
                            129.ToString()))
                        {
                            CloseTutorialStep(129);
                        }
                    }

                    // Colliders go off before the animation, so the two pieces take no clicks
                    // while they move.
                    AObject.SetCollider(false);
                    BObject.SetCollider(false);

                    AObject.CurrentCell.IsSwap = true;
                    BObject.CurrentCell.IsSwap = true;

                    if (AObject != null)
                    {
                        // The enum names M3_Bomb_1 to M3_Bomb_4 contain Bomb; the cloud check uses
                        // the cell the bomb holds before the swap.
                        if (AObject.CurrentMatchThreeType.ToString().Contains("Bomb"))
                        {
                            AObject.StayOnCloud = MatchThreeLineModel.CheckCellForClouds(AObject.CurrentCell,null);
                        }
                    }

                    if (BObject != null)
                    {
                        if (BObject.CurrentMatchThreeType.ToString().Contains("Bomb"))
                        {
                            BObject.StayOnCloud = MatchThreeLineModel.CheckCellForClouds(BObject.CurrentCell,null);
                        }
                    }

                    // Speed 5 with the default force 1 moves each piece 5 units per second toward
                    // the other's cell. The callback relinks the cells first, so OnSwapCollapse
                    // receives B's new cell (which was A's) and then A's new cell.
                    SwapMove(AObject, BObject,
                        () =>
                        {
                            SuperSwap(AObject, BObject);
                            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwapCollapse(BObject.CurrentCell,
                                AObject.CurrentCell, true,false);
                            ResetScaleForItem(AObject.gameObject);
                            ResetScaleForItem(BObject.gameObject);
                        }, 5f);
                }
            }
        }

        /// <summary>
        /// Records the step key as done, broadcasts the collider change with false, closes the
        /// tutorial step, turns match controls back on and restarts the potential-match check.
        /// </summary>
        private void CloseTutorialStep(int stepNumber)
        {
            Debug.Log("stepNumber= " + stepNumber);
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(
                Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + stepNumber.ToString(), 1);

            Singleton<ApplicationContainer>.Instance.EventHolder.OnMatchThreeItemsActivityChangeColiders(false);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnToggleMatchControls(true);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnStartCheckForPotentialMatches();
        }
        
        /// <summary>
        /// Needs a shared row or column and a gap of at most one: (2,3) and (2,4) pass, (2,3) and
        /// (3,4) fail the first test, (2,3) and (2,5) fail the distance test. The same cell also
        /// returns true, which OnActiveItem rules out by comparing the pieces first.
        /// </summary>
        private bool AreVerticalOrHorizontalNeighbors(MatchThreeCell a, MatchThreeCell b)
        {
            if (a.Column == b.Column || a.Row == b.Row)
            {
                if (Mathf.Abs(a.Column - b.Column) <= 1)
                {
                    if (Mathf.Abs(a.Row - b.Row) <= 1)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads every value from both cells before writing any, because A's new cell is B's old
        /// one and an early write would lose B's data. Bomb, rainbow, balloon and cell type follow
        /// each piece into its new cell, and ItemOnCell is set last on both cells.
        /// </summary>
        public void SuperSwap(MatchThreeItem AObject, MatchThreeItem BObject)
        {
            MatchThreeCell ACell = AObject.CurrentCell;
            TypeOfCell AType = AObject.CurrentCell.CellModel.CellType;

            TypeOfCell BType = BObject.CurrentCell.CellModel.CellType;
            GameObject ABomb = AObject.CurrentCell.CellModel.BombOnCell;
            GameObject BBomb = BObject.CurrentCell.CellModel.BombOnCell;
            GameObject ARainbow = AObject.CurrentCell.CellModel.RainbowOnCell;
            GameObject BRainbow = BObject.CurrentCell.CellModel.RainbowOnCell;
            GameObject ABalloon = AObject.CurrentCell.CellModel.BalloonOnCell;
            GameObject BBalloon = BObject.CurrentCell.CellModel.BalloonOnCell;

            AObject.CurrentCell = BObject.CurrentCell;
            AObject.CurrentCell.CellModel.BombOnCell = ABomb;
            AObject.CurrentCell.CellModel.RainbowOnCell = ARainbow;
            AObject.CurrentCell.CellModel.CellType = AType;
            AObject.CurrentCell.CellModel.BalloonOnCell = ABalloon;

            BObject.CurrentCell = ACell;
            BObject.CurrentCell.CellModel.BombOnCell = BBomb;
            BObject.CurrentCell.CellModel.RainbowOnCell = BRainbow;
            BObject.CurrentCell.CellModel.CellType = BType;
            BObject.CurrentCell.CellModel.BalloonOnCell = BBalloon;

            AObject.CurrentCell.CellModel.ItemOnCell = AObject;
            BObject.CurrentCell.CellModel.ItemOnCell = BObject;

        }

        private void ReScaleItem(GameObject go)
        {
            // Matches only the value ResetScaleForItem writes; any other scale, 0.85 included,
            // goes back to 0.7, so repeated calls toggle between the two.
            if (go.transform.localScale.x == .7f)
            {
                go.transform.localScale = new Vector3(.85f, .85f, 1f);
            }
            else
            {
                ResetScaleForItem(go);
            }
        }

        private void ResetScaleForItem(GameObject go)
        {
            go.transform.localScale = new Vector3(.7f, .7f, 1f);
        }
        
        /// <summary>
        /// SwapMove, UndoSwapMove and DiagonalSwapMove all start the same Move coroutine on this
        /// item, so destroying this item stops the animation and onFinish never runs.
        /// </summary>
        public void SwapMove(MatchThreeItem A_object, MatchThreeItem B_object, global::System.Action onFinish = null,
            float moveSped = 2f, float force = 1.0f)
        {
            StartCoroutine(Move(A_object, B_object, onFinish, moveSped, force));
        }

        public void UndoSwapMove(MatchThreeItem A_object, MatchThreeItem B_object, global::System.Action onFinish = null,
            float moveSped = 2f, float force = 1.0f)
        {
            StartCoroutine(Move(A_object, B_object, onFinish, moveSped, force));
        }

        /// <summary>
        /// Targets are fixed at the start: each cell's world position moved 3 units toward negative
        /// z. Speed is multiplied by force each frame, so force 1 keeps it constant. MoveTowards
        /// lands exactly on the target once it is within one step, so the equality test ends the
        /// loop, and onFinish runs once, in that same frame.
        /// </summary>
        IEnumerator Move(MatchThreeItem A_item, MatchThreeItem B_item, global::System.Action onFinish, float moveSped,
            float force)
        {
            bool move = true;

            Vector3 A_start_pos = A_item.CurrentCell.transform.position + new Vector3(0, 0, -3);
            Vector3 B_start_pos = B_item.CurrentCell.transform.position + new Vector3(0, 0, -3);

            while (move)
            {
                moveSped *= force;
                A_item.transform.position = Vector3.MoveTowards(A_item.transform.position, B_start_pos,
                    Time.deltaTime * moveSped);
                B_item.transform.position = Vector3.MoveTowards(B_item.transform.position, A_start_pos,
                    Time.deltaTime * moveSped);

                if (A_item.transform.position == B_start_pos && B_item.transform.position == A_start_pos)
                {
                    move = false;

                    if (onFinish != null)
                        onFinish.Invoke();
                }

                yield return null;
            }
        }

        public void DiagonalSwapMove(MatchThreeItem A_object, MatchThreeItem B_object, global::System.Action onFinish = null,
            float moveSped = 2f, float force = 1.0f)
        {
            StartCoroutine(Move(A_object, B_object, onFinish, moveSped, force));
        }

        private void OnDestroy()
        {
            UnInitEvents();
        }

        /// <summary>
        /// Handler for the destroy-item broadcast; Unity then calls OnDestroy, which unsubscribes.
        /// </summary>
        private void Destroy()
        {
            DestroyObject(gameObject);
        }

        /// <summary>
        /// Does nothing if the sprite renderer or the collider is missing. Once all goals are
        /// complete, the collider is forced off whatever state was asked for.
        /// </summary>
        public void SetCollider(bool state)
        {
            if (SpriteRenderer != null && Collider != null)
            {
                Collider.enabled = state;
                if (MatchThreeLineModel.IsAllGoalsComplete)
                {
                    Collider.enabled = false;
                }
            }
        }

        /// <summary>
        /// Stopping the coroutine here means onFinish is never called for that move.
        /// </summary>
        public virtual void StopMoveToMatchThree()
        {
            if (m_moveMatchTreeLocal != null)
            {
                StopCoroutine(m_moveMatchTreeLocal);
                m_moveMatchTreeLocal = null;
            }
        }

        /// <summary>
        /// Only the latest coroutine handle is kept, so StopMoveToMatchThree can stop only the most
        /// recent move.
        /// </summary>
        public virtual void MoveToMatchThreeLocal(Vector3 endPos, global::System.Action onGetHalf = null,
            global::System.Action<float> onFinish = null, float moveSpeed = 2f, float force = 1.0f)
        {
            m_moveMatchTreeLocal =
                StartCoroutine(MoveMatchThreeLocal(endPos, onGetHalf, onFinish, moveSpeed, force));
        }

        /// <summary>
        /// Speed grows by force only while it is below 10, so 8 with force 1.5 becomes 12 after one
        /// frame and then stays there. onGetHalf fires once, when the piece is 0.5 local units from
        /// its start whatever the path length, and not at all on a shorter move. onFinish receives
        /// the final speed.
        /// </summary>
        IEnumerator MoveMatchThreeLocal(Vector3 endPos, global::System.Action onGetHalf, global::System.Action<float> onFinish,
            float moveSpeed, float force)
        {
            bool move = true;
            bool haveHalfDist = false;
            var startPos = transform.localPosition;
            while (move)
            {
                if (moveSpeed < 10f)
                {
                    moveSpeed *= force;
                }

                transform.localPosition =
                    Vector3.MoveTowards(transform.localPosition, endPos, Time.deltaTime * moveSpeed);

                if (!haveHalfDist && Vector3.Distance(transform.localPosition, startPos) >= .5f)
                {
                    haveHalfDist = true;

                    if (onGetHalf != null)
                        onGetHalf.Invoke();
                }

                if (transform.localPosition == endPos)
                    move = false;

                yield return null;
            }

            // The loop ends only at endPos, so this holds whenever the coroutine runs to
            // completion.
            if (transform.localPosition == endPos)
            {
                move = false;
                if (onFinish != null)
                    onFinish.Invoke(moveSpeed);
            }
        }
    }
}
