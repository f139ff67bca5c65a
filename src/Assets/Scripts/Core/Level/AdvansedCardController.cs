/*
 * Keeps an ordered set of card stacks, each placed at a serialized anchor, and animates cards
 * moving between them. Stacks are addressed by the order in which InitializeStack created them,
 * and that same index picks the anchor for both the stack model and the move animations. Most
 * Shift methods change the stack lists at once and then start coroutines that only move
 * transforms, so counts and tops show the move before it is seen. ShiftTopIndex instead inserts
 * the card only when its animation ends. RecalculatePositions snaps every card in a stack to its
 * rest position and facing, overriding any per-card facing set earlier.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.Core.Level
{
    class AdvansedCardController : MonoBehaviour, ICardController
    {
        /// <summary>
        /// Anchor i gives the rest position of the i-th created stack, so this list needs at least
        /// as many entries as there are InitializeStack calls.
        /// </summary>
        [SerializeField] private List<Transform> m_stackAnchores;
        /// <summary>
        /// The top of each stack is the first node of its list; the PopTop and PushTop calls work
        /// on that end, and the bottom calls work on the other.
        /// </summary>
        private List<CardStack> m_stacks = new List<CardStack>();
        Transform ICardController.transform => transform;
        public void InitializeStack(List<Card> cardsList, bool cardsFaceUp = true, bool stackClosed = false)
        {
            // The new stack's index equals the count before adding, e.g. the third call gets index
            // 2 and uses anchor 2.
            int index = m_stacks.Count;
            m_stacks.Add(new CardStack(
                cardsList,
                cardsFaceUp,
                m_stackAnchores[index].transform.localPosition,
                ApplicationContainer.Instance.GlobalConst.STACK_SHIFT));

            m_stacks[index].RecalculatePositions();
            // This runs after the recalculation, so only the top card stays face down; the next
            // RecalculatePositions on this stack resets it to the stack's facing.
            if (stackClosed)
                m_stacks[index].Top.transform.forward = ApplicationContainer.Instance.GlobalConst.FACE_DOWN;
        }

        public void AddCardsTop(List<Card> cardsList, int index, bool cardsFaceUp)
        {
            // Each card is pushed onto the top in list order, so the last card in cardsList ends
            // up as the new top.
            foreach (Card card in cardsList)
            {
                if (cardsFaceUp)
                    card.transform.forward = ApplicationContainer.Instance.GlobalConst.FACE_UP;

                m_stacks[index].PushTop(card);
            }
            // Recalculation applies the stack's FaceUp flag to every card, so on a face-down stack
            // the face-up set above lasts only until this line.
            m_stacks[index].RecalculatePositions();
        }

        public void AddCardsBottom(List<Card> cardsList, int index, bool cardsFaceUp)
        {
            // Appending in order makes the last card in cardsList the new bottom.
            foreach (Card card in cardsList)
            {
                if (cardsFaceUp)
                    card.transform.forward = ApplicationContainer.Instance.GlobalConst.FACE_UP;

                m_stacks[index].PushBottom(card);
            }
            m_stacks[index].RecalculatePositions();
        }

        public void AddCardsRandom(List<Card> cardsList, int index = 0, bool cardsFaceUp = true)
        {
            int randomIndex = 0;
            foreach (Card card in cardsList)
            {
                // Integer Random.Range excludes its upper bound, so with 10 cards the index falls
                // between 2 and 8; Count is read again for each card, so the range widens as cards
                // go in.
                randomIndex = UnityEngine.Random.Range(2, m_stacks[index].Count - 1);
                if (cardsFaceUp)
                    card.transform.forward = ApplicationContainer.Instance.GlobalConst.FACE_UP;

                m_stacks[index].PushAtIndex(card, randomIndex);
            }
            m_stacks[index].RecalculatePositions();
        }
        public void SetCardIndex(Card item, int indexStack, int indexPosition, bool cardsFaceUp)
        {
            if (cardsFaceUp)
                item.transform.forward = ApplicationContainer.Instance.GlobalConst.FACE_UP;

            m_stacks[indexStack].SetItemIndex(item, indexPosition);
            m_stacks[indexStack].RecalculatePositions();
        }
        public void DestroyStack(int index)
        {
            m_stacks[index].Destroy();
            m_stacks.RemoveAt(index);

        }
        public void DestroyAllStacks()
        {
            // Stopping coroutines first keeps running flip and move animations from touching the
            // cards destroyed below.
            StopAllCoroutines();

            foreach (CardStack stack in m_stacks)
                stack.Destroy();

            m_stacks.Clear();
        }
        public void ShiftTopTop(int sourseStack, int destinationStack, Action onFinish = null)
        {
            // The card leaves the source and joins the destination top right away, before any
            // animation starts.
            Card item = m_stacks[sourseStack].PopTop();
            m_stacks[destinationStack].PushTop(item);

            // Uses the destination count after the push, so this equals the rest position
            // RecalculatePositions gives a top card (anchor plus Count shift steps).
            Vector3 endPosition = m_stackAnchores[destinationStack].localPosition + ApplicationContainer.Instance.GlobalConst.STACK_SHIFT * m_stacks[destinationStack].Count * ApplicationContainer.Instance.GlobalConst.CARD_THICKNESS;
            Vector3 middlePosition = endPosition + new Vector3(0f, 0f, -1f);

            // Takes the lower of the card's current z and the target z; both curve control points
            // are offset from it by -4 and -8 z, so the path dips below both ends in z.
            float z = Mathf.Min(item.transform.localPosition.z, endPosition.z);
            // The card flips only when its facing differs from the destination stack's.
            if (item.IsFaceUp != m_stacks[destinationStack].FaceUp)
                StartCoroutine(FlipCard(item.transform, m_stacks[destinationStack].FaceUp, ApplicationContainer.Instance.GlobalConst.CARD_FLIP_DURATION, null));
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusBezierMove(item.transform,
                item.transform.localPosition,
                new Vector3(m_stackAnchores[sourseStack].localPosition.x, -1f, z - 4f),
                new Vector3(m_stackAnchores[destinationStack].localPosition.x, -1f, z - 8f),
                middlePosition,
                ApplicationContainer.Instance.GlobalConst.CARD_SHIFT_DURATION,
                () => { onFinish?.Invoke(); } ));
        }
        public void ShiftTopBottom(int sourseStack, int destinationStack, Action onFinish = null, int side = -1)
        {
            Card item = m_stacks[sourseStack].PopTop();
            m_stacks[destinationStack].PushBottom(item);

            // side shifts the landing point 6.5 units along x, and the default of -1 uses the
            // negative-x side; Count / 2 is integer division, so 7 cards give a 3-step offset.
            Vector3 endPosition = m_stackAnchores[destinationStack].localPosition + new Vector3(6.5f * side, 0f, 0f) + ApplicationContainer.Instance.GlobalConst.STACK_SHIFT * (m_stacks[destinationStack].Count / 2) * ApplicationContainer.Instance.GlobalConst.CARD_THICKNESS;
            // When a card moves from a stack's top to its own bottom, both this flip and the later
            // recalculation are skipped.
            if (sourseStack != destinationStack)
                StartCoroutine(FlipCard(item.transform, m_stacks[destinationStack].FaceUp, ApplicationContainer.Instance.GlobalConst.CARD_FLIP_DURATION, null));

            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusBezierMove(item.transform, item.transform.localPosition,
                m_stackAnchores[sourseStack].localPosition + new Vector3(0f, -2f, -22f),
                m_stackAnchores[destinationStack].localPosition + new Vector3(6.5f * side, -2f, -22f),
                endPosition,
                ApplicationContainer.Instance.GlobalConst.CARD_SHIFT_DURATION,
                () => {
                    // After the curve, the card slides from wherever the curve left it to the bare
                    // anchor position.
                    StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMove(item.transform, item.transform.localPosition,
                        m_stackAnchores[destinationStack].localPosition,
                        ApplicationContainer.Instance.GlobalConst.CARD_SHIFT_DURATION, null));
                    // onFinish fires as soon as the second slide starts, not when it ends.
                    onFinish?.Invoke();
                    if(sourseStack != destinationStack)
                        m_stacks[destinationStack].RecalculatePositions();
                }));
        }
        public void ShiftTopIndex(int sourseStack, int destinationStack, int index, Action onMiddle = null, Action onFinish = null)
        {
            // The card is only removed here; it belongs to no stack until the final callback
            // inserts it, so GetCount and GetCardList leave it out in the meantime.
            Card item = m_stacks[sourseStack].PopTop();         

            Vector3 middlePosition = m_stackAnchores[destinationStack].localPosition + new Vector3(-6.5f, 0f, 0f) + ApplicationContainer.Instance.GlobalConst.STACK_SHIFT * (m_stacks[destinationStack].Count / 2) * ApplicationContainer.Instance.GlobalConst.CARD_THICKNESS;
            if (sourseStack != destinationStack)
                StartCoroutine(FlipCard(item.transform, m_stacks[destinationStack].FaceUp, ApplicationContainer.Instance.GlobalConst.CARD_FLIP_DURATION, null));

            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusBezierMove(item.transform, item.transform.localPosition,
                m_stackAnchores[sourseStack].localPosition + new Vector3(0f, -2f, -22f),
                m_stackAnchores[destinationStack].localPosition + new Vector3(-6.5f, -2f, -22f),
                middlePosition,
                ApplicationContainer.Instance.GlobalConst.CARD_SHIFT_DURATION,
                () => {
                    StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMove(item.transform, middlePosition,
                        m_stackAnchores[destinationStack].localPosition,
                        ApplicationContainer.Instance.GlobalConst.CARD_SHIFT_DURATION, 
                        () => 
                        {
                            // Insertion happens only after both the curve and the slide have
                            // finished.
                            m_stacks[destinationStack].PushAtIndex(item, index);
                            m_stacks[destinationStack].RecalculatePositions();
                            onFinish?.Invoke(); 
                        }));

                    // onMiddle runs when the curve ends, while the second slide is still playing,
                    // so it always comes before onFinish.
                    onMiddle?.Invoke();
                }));
        }
        public void ShiftBottomBottom(int sourseStack, int destinationStack, Action onFinish = null, int side = -1)
        {
            // The bottom card moves to the destination bottom, and the model changes before the
            // slide starts.
            Card item = m_stacks[sourseStack].PopBottom();
            m_stacks[destinationStack].PushBottom(item);

            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMove(item.transform, item.transform.localPosition,
                m_stackAnchores[destinationStack].localPosition,
                ApplicationContainer.Instance.GlobalConst.CARD_SHIFT_DURATION, onFinish));
            m_stacks[destinationStack].RecalculatePositions();
        }
        public void FlipCard(int stack, Action onFinish = null)
        {
            // Turns the top card to match the stack's current FaceUp flag, so a SetStackFaceUp
            // call made beforehand decides the direction.
            StartCoroutine(FlipCard(m_stacks[stack].Top.transform, m_stacks[stack].FaceUp, ApplicationContainer.Instance.GlobalConst.CARD_FLIP_DURATION, onFinish));
        }
        public void DropTop(int sourseStack)
        {
            // The card leaves the stack at once, drops to 5 units below the anchor in y, and its
            // GameObject is destroyed when the move ends.
            Card item = m_stacks[sourseStack].PopTop();

            Vector3 endPosition = m_stackAnchores[sourseStack].localPosition + new Vector3(0f, -5f, 0f);
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMove(item.transform, item.transform.localPosition,
                endPosition,
                ApplicationContainer.Instance.GlobalConst.CARD_SHIFT_DURATION, () => { Destroy(item.gameObject); }));
        }
        public void SetStackFaceUp(int index, bool value)
        {
            m_stacks[index].FaceUp = value;
        }
        public void RecalculateStackPosition(int index)
        {
            m_stacks[index].RecalculatePositions();
        }
        public Card GetTop(int stackIndex)
        {
            return m_stacks[stackIndex].Top;
        }
        public Card GetBottom(int stackIndex)
        {
            return m_stacks[stackIndex].Bottom;
        }
        public int GetCount(int stackIndex)
        {
            return m_stacks[stackIndex].Count;
        }
        public Card PopTop(int stackIndex)
        {
            return m_stacks[stackIndex].PopTop();
        }
        public List<Card> GetCardList(int stackIndex)
        {
            return m_stacks[stackIndex].ToList();
        }
        /// <summary>
        /// Shows a flip by squashing the card's x scale toward zero, swapping its forward at the
        /// midpoint, and then running the rest of the duration; the final step forces the scale
        /// back to one.
        /// </summary>
        private IEnumerator FlipCard(Transform objTransform, bool faceUp, float duration, Action onFinish)
        {
            Debug.Log("Flip");

            float movingTime = 0f;
            Vector3 scaleNormal = Vector3.one;
            Vector3 scaleMiddle = new Vector3(0f, 1f, 1f);

            Vector3 newForward;
            if (faceUp)
                newForward = ApplicationContainer.Instance.GlobalConst.FACE_UP;
            else
                newForward = ApplicationContainer.Instance.GlobalConst.FACE_DOWN;

            // In the first half, the scale eases from full width toward zero width over duration /
            // 2.
            while (movingTime <= duration / 2)
            {
                movingTime += Time.deltaTime;
                objTransform.localScale = Vector3.Lerp(scaleNormal, scaleMiddle, ApplicationContainer.Instance.Utility.TransformAnimation.Sinus(movingTime, duration / 2));
                yield return null;
            }

            // The swap happens at the midpoint, when the card is flattest, so the face change is
            // hidden.
            objTransform.forward = newForward;

            // movingTime carries over from the first loop, so this loop covers only the remaining
            // half.
            while (movingTime <= duration)
            {
                movingTime += Time.deltaTime;
                objTransform.localScale = Vector3.Lerp(scaleNormal, scaleMiddle, ApplicationContainer.Instance.Utility.TransformAnimation.Sinus(movingTime, duration / 2));
                yield return null;
            }
            // Resets the scale exactly, wherever the last lerp left it.
            objTransform.localScale = scaleNormal;
            onFinish?.Invoke();
        }
        /// <summary>
        /// Models one stack as cards in a doubly linked list, with the first node on top, plus the
        /// fixed rest position and per-card offset used to lay the cards out.
        /// </summary>
        private class CardStack
        {
            private Assets.Scripts.System.Tools.DoublyLinkedList<Card> m_cardsList;
            private bool m_cardsFaceUp;
            private bool m_stackClosed;
            private Vector3 m_stackPosition;
            private Vector3 m_stackShift;

            /// <summary>
            /// These are used only by RecalculatePositions to set card facing.
            /// </summary>
            private readonly Vector3 FACE_UP = Vector3.forward;
            private readonly Vector3 FACE_DOWN = Vector3.back;

            public Card Top => m_cardsList.First;
            public Card Bottom => m_cardsList.Last;

            public int Count => m_cardsList.Count;
            public bool FaceUp { get => m_cardsFaceUp; set => m_cardsFaceUp = value; }
            public bool StackClosed => m_stackClosed;
            /// <summary>
            /// Cards are appended in list order, so cardsList[0] becomes Top.
            /// </summary>
            public CardStack(List<Card> cardsList, bool cardsFaceUp, Vector3 stackPosition, Vector3 stackShift)
            {
                m_cardsFaceUp = cardsFaceUp;
                m_stackPosition = stackPosition;
                m_stackShift = stackShift;

                m_cardsList = new Assets.Scripts.System.Tools.DoublyLinkedList<Card>();
                foreach (Card card in cardsList)
                    m_cardsList.AddLast(card);
            }
            public void PushTop(Card item)
            {
                m_cardsList.AddFirst(item);

            }
            public void PushBottom(Card item)
            {
                m_cardsList.AddLast(item);
            }
            public void PushAtIndex(Card item, int index)
            {
                m_cardsList.Insert(item, index);
            }
            public void SetItemIndex(Card item, int index)
            {
                m_cardsList.SetIndex(item, index);
            }
            /// <summary>
            /// PopTop and PopBottom return the removed card so callers can animate it after the
            /// model has changed.
            /// </summary>
            public Card PopTop()
            {
                Card card = m_cardsList.First;
                m_cardsList.Remove(card);
                return card;
            }
            public Card PopBottom()
            {
                Card card = m_cardsList.Last;
                m_cardsList.Remove(card);
                return card;
            }
            public List<Card> ToList()
            {
                return m_cardsList.ToList();
            }
            /// <summary>
            /// Destroys the card GameObjects from bottom to top, working on a copy of the list.
            /// </summary>
            public void Destroy()
            {
                List<Card> cards = m_cardsList.ToList();

                for (int i = cards.Count - 1; i >= 0; i--)
                {
                    UnityEngine.Object.Destroy(cards[i].gameObject);
                    cards.Remove(cards[i]);
                }
            }
            /// <summary>
            /// Lays out every card by its place in the list and applies the stack's FaceUp flag to
            /// all of them.
            /// </summary>
            public void RecalculatePositions()
            {
                int index = 0;
                foreach (var card in m_cardsList)
                {
                    if (m_cardsFaceUp)
                        card.transform.forward = FACE_UP;
                    else
                        card.transform.forward = FACE_DOWN;

                    // The offset shrinks from top to bottom: with 3 cards the top gets 3 steps,
                    // the next gets 2 and the bottom gets 1, each step being m_stackShift times
                    // the card thickness.
                    card.transform.localPosition = m_stackPosition + m_stackShift * (m_cardsList.Count - index) * ApplicationContainer.Instance.GlobalConst.CARD_THICKNESS;
                    index++;
                }
            }
        }
    }
}
