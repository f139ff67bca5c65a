/*
 * Lays out and animates the card piles of a card level in one of two modes, chosen by whether
 * Initialize gets a bot deck. In the single mode one deck moves from a left pile to a right pile.
 * In the bot mode the player and bot decks sit left and right and play onto a central card. Events
 * from the shared event holder drive skips, magic effects and blocking, and ShowMagic flies an
 * effect to a UI target before it calls ShiftCard. Coroutines set m_isMoving and m_isMagicFlying
 * so these actions don't overlap, and LevelComplete reports the result when a deck's last card
 * moves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Core.Level
{
    /// <summary>
    /// Piles are indexed from the bottom: the last list element is the top card, so a
    /// remaining-card count minus one is the index of the next card in order.
    /// </summary>
    public class CardsController : MonoBehaviour
    {
        #region variables

        [SerializeField]
        private float m_cardShiftBaseY;

        [SerializeField]
        private float m_shiftSpeed = 8f;

        [SerializeField]
        private float m_cardShiftBaseX = 4.3f;

        [SerializeField]
        private float m_cardScaleBase = 0.85f;
        
        [SerializeField]
        private float m_cardShiftBotBaseX = 5.9f;

        [SerializeField]
        private float m_cardShiftBotBaseY = -0.5f;

        [SerializeField]
        private float m_cardScaleBotBase = 0.8f;

        [SerializeField]
        private Transform m_cardBack;
        [SerializeField]
        private Transform m_cardBackStatic;

        [SerializeField]
        private GameObject m_magicAnimationPrefab;

        [SerializeField]
        private float m_magicAnimationFlySpeed = 10f;

        private List<Card> m_cardsList;
        private List<Card> m_cardsListBot;
        private Card m_centralCard;

        /// <summary>
        /// Cards still on the left pile; index m_remainCards - 1 is the next card in order, the
        /// only one ShiftCard accepts in the single mode.
        /// </summary>
        private int m_remainCards = -1;
        /// <summary>
        /// Index of the card raised to z = -2 above the left pile. It starts at the top index so
        /// that the first MoveUpRandomCard call takes its first-pick branch.
        /// </summary>
        private int m_currentCard = -1;
        /// <summary>
        /// Percent chance that a raise picks a card out of order. A roll of Random.Range(0, 100),
        /// which gives 0 to 99, at or above this value picks the true card, so 30 gives the true
        /// card 70% of the time.
        /// </summary>
        private int m_falseCard = -1;

        private int m_remainCardsBot = -1;
        private int m_currentCardBot = -1;

        private bool m_isMoving = false;
        private bool m_isMagicFlying = false;
        /// <summary>
        /// Both auto-hint flags come from one Initialize argument. The false flag makes the first
        /// raise a false card. The true flag then forces the next raises to the card at Count - 2
        /// until SkipCardMove clears it and shows the hint.
        /// </summary>
        private bool m_hasAutohintForFalseCard = false;
        private bool m_hasAutohintForTrueCard = false;

        /// <summary>
        /// True when the raised card is not the next card in order.
        /// </summary>
        private bool m_isFalseCard = false;
        public bool IsFalseCard
        {
            get => m_isFalseCard;
        }

        private bool m_hasBot = false;

        private float m_cardShiftX;
        private float m_cardShiftY;
        private float m_cardScale;

        private Vector3 m_matchCounterPosition = Vector3.zero;

        private Vector3 m_playerPortraitPosition = Vector3.zero;
        private Vector3 m_botPortraitPosition = Vector3.zero;

        private GameObject m_magicAnimation;
        #endregion
        
        /// <summary>
        /// Stops running coroutines and removes a leftover magic effect first, so no old animation
        /// moves the new cards. Z values order the stack: -1 for the body of a pile, -2 for the
        /// next card, -3 for the top.
        /// </summary>
        public void Initialize(List<Card> cardsList, int falseCard, bool hasAutohintForFalseCard, List<Card> cardsListBot = null, Card centralCard = null)
        {
            InitEvents();
            
            StopAllCoroutines();
            DestroyMagicAnimation();
            m_cardBack.gameObject.SetActive(true);
            m_isMoving = false;
            m_isMagicFlying = false;

            m_cardsList = cardsList;
            m_remainCards = m_cardsList.Count;
            m_currentCard = m_cardsList.Count - 1;

            float ratio = (float)Screen.width / Screen.height;

            m_hasBot = cardsListBot != null;

            if (!m_hasBot) // card layout without bot
            {
                m_falseCard = falseCard;
                m_hasAutohintForFalseCard = hasAutohintForFalseCard;
                m_hasAutohintForTrueCard = hasAutohintForFalseCard;

                m_cardShiftY = m_cardShiftBaseY;
                // A narrower screen pulls the pile in and shrinks the cards linearly. With the
                // default fields a 4:3 screen (ratio 1.333, shortfall 0.167) gives a shift of 4.3
                // - 0.42 = 3.88 and a scale of 0.85 - 0.07 = 0.78.
                if (ratio < 1.5f)
                {
                    m_cardShiftX = m_cardShiftBaseX - (1.5f - ratio) * 2.5f;
                    m_cardScale = m_cardScaleBase - (1.5f - ratio) * 0.4f;
                }
                else
                {
                    m_cardShiftX = m_cardShiftBaseX;
                    m_cardScale = m_cardScaleBase;
                }

                // Every card but the top one forms the left pile at z = -1.
                for (int i = 0; i < m_cardsList.Count - 1; i++)
                {
                    m_cardsList[i].transform.localPosition = new Vector3(-m_cardShiftX, m_cardShiftY, -1f);
                    m_cardsList[i].transform.localScale = m_cardScale * Vector3.one;
                }

                // m_currentCard still equals the top index here, so this first pick is rolled
                // against m_falseCard or forced by the auto-hint flags.
                MoveUpRandomCard();
                // The top card starts edge-on (zero x scale) behind a full-size card back at the
                // same spot, so ShiftFirstCard can turn it over.
                m_cardsList[m_cardsList.Count - 1].transform.localPosition = new Vector3(-m_cardShiftX, m_cardShiftY, -3f);
                m_cardsList[m_cardsList.Count - 1].transform.localScale = new Vector3(0f, 1f, 1f) * m_cardScale;

                m_cardBack.localPosition = new Vector3(-m_cardShiftX, m_cardShiftY, -3f);
                m_cardBack.localScale = m_cardScale * Vector3.one;

                m_matchCounterPosition = Singleton<ApplicationContainer>.Instance.UIController.MatchCounterPosition;

            }
            else // card layout with bot
            {
                m_cardShiftY = m_cardShiftBotBaseY;

                m_cardsListBot = cardsListBot;
                m_centralCard = centralCard;

                m_remainCardsBot = m_cardsListBot.Count;
                m_currentCardBot = m_cardsListBot.Count - 1;

                // The bot layout uses a wider threshold and steeper slopes. At ratio 1.333 the
                // defaults give a shift of 5.9 - 0.267 * 4 = 4.83 and a scale of 0.8 - 0.267 *
                // 0.43 = 0.69.
                if (ratio < 1.6f)
                {
                    m_cardShiftX = m_cardShiftBotBaseX - (1.6f - ratio) * 4f;
                    m_cardScale = m_cardScaleBotBase - (1.6f - ratio) * 0.43f;
                }
                else
                {
                    m_cardShiftX = m_cardShiftBotBaseX;
                    m_cardScale = m_cardScaleBotBase;
                }

                // Player pile on the left and bot pile mirrored on the right. The top two cards of
                // each pile take z = -3 and -2.
                for (int i = 0; i < m_cardsList.Count; i++)
                {
                    m_cardsList[i].transform.localPosition = new Vector3(-m_cardShiftX, m_cardShiftY, -1f);
                    m_cardsList[i].transform.localScale = m_cardScale * Vector3.one;
                }
                m_cardsList[m_cardsList.Count - 2].transform.localPosition = new Vector3(-m_cardShiftX, m_cardShiftY, -2f);
                m_cardsList[m_cardsList.Count - 1].transform.localPosition = new Vector3(-m_cardShiftX, m_cardShiftY, -3f);

                for (int i = 0; i < m_cardsListBot.Count; i++)
                {
                    m_cardsListBot[i].transform.localPosition = new Vector3(m_cardShiftX, m_cardShiftY, -1f);
                    m_cardsListBot[i].transform.localScale = m_cardScale * Vector3.one;
                }
                m_cardsListBot[m_cardsListBot.Count - 2].transform.localPosition = new Vector3(m_cardShiftX, m_cardShiftY, -2f);
                m_cardsListBot[m_cardsListBot.Count - 1].transform.localPosition = new Vector3(m_cardShiftX, m_cardShiftY, -3f);

                // The central card starts edge-on under the card back, and every card stays
                // blocked until ShiftFirstCardBot turns it face up.
                m_centralCard.transform.localPosition = new Vector3(0f, m_cardShiftY, -3f);
                m_centralCard.transform.localScale = new Vector3(0f, 1f, 1f) * m_cardScale;
                BlockAllCards();

                m_cardBack.localPosition = new Vector3(0f, m_cardShiftY, -2f);
                m_cardBack.localScale = m_cardScale * Vector3.one;

                m_playerPortraitPosition = Singleton<ApplicationContainer>.Instance.UIController.PlayerPortraitPosition;
                m_botPortraitPosition = Singleton<ApplicationContainer>.Instance.UIController.BotPortraitPosition;
            }
        }

        /// <summary>
        /// Single-deck layout with m_falseCard set to 0. Every roll from 0 to 99 is at or above 0,
        /// so the raised card is always the true one, and no auto hint runs; the static back shows
        /// only for face-down decks.
        /// </summary>
        public void Initialize(List<Card> cardsList, bool cardsFaceUp = true)
        {
            Initialize(cardsList, 0, false, null, null);
            
            m_cardBackStatic.localScale = Vector3.one * m_cardScale;
            
            m_cardBackStatic.gameObject.SetActive(!cardsFaceUp);
        }

        private void InitEvents()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSkipCardButtonClickEvent += SkipCard;
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowMagicForCardEvent += ShowMagic;
            Singleton<ApplicationContainer>.Instance.EventHolder.BlockAllCardsEvent += BlockAllCards;
            
        }

        public void UnInitEvents()
        {
            // This also runs from OnDestroy, where the singleton may already be gone, and then
            // there is nothing to unsubscribe from.
            if (Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSkipCardButtonClickEvent -= SkipCard;
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowMagicForCardEvent -= ShowMagic;
            Singleton<ApplicationContainer>.Instance.EventHolder.BlockAllCardsEvent -= BlockAllCards;
        }

        /// <summary>
        /// Turns the top card over onto the right pile. The count drops at once while the animation
        /// runs, so index m_remainCards - 1 becomes the next card in order.
        /// </summary>
        public void ShiftFirstCard()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.SetHintActive(false);

            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/Cards Scroll");
            StartCoroutine(ShiftFirstCardMove());

            m_remainCards--;
        }

        public void ShiftFirstCardBot()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.SetHintActive(false);

            // Once the central card is face up, the top player card, the top bot card and the
            // central card are enabled, and the bot resumes.
            StartCoroutine(ShiftFirstCardMoveBot(1f, () =>
           {
                Singleton<ApplicationContainer>.Instance.EventHolder.SetHintActive(true);
                m_cardsList[m_cardsList.Count - 1].SetCardAvailableForPlayer(true);
                m_cardsListBot[m_cardsListBot.Count - 1].SetCardAvailableForBot(true);
                m_centralCard.SetCardAvailableForPlayer(true);
                m_centralCard.SetCardAvailableForBot(true);

                Singleton<ApplicationContainer>.Instance.EventHolder.OnBotResume();
                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowAutoHint();
            }));
        }

        /// <summary>
        /// Blocks player input on every active card of both piles and on the central card; the
        /// bot's availability is not changed here.
        /// </summary>
        private void BlockAllCards()
        {
            for (int i = 0; i < m_cardsList.Count; i++)
            {
                if(m_cardsList[i].gameObject.activeSelf)
                    m_cardsList[i].SetCardAvailableForPlayer(false);
            }
            for (int i = 0; i < m_cardsListBot.Count; i++)
            {
                if(m_cardsListBot[i].gameObject.activeSelf)
                    m_cardsListBot[i].SetCardAvailableForPlayer(false);
            }
            m_centralCard.SetCardAvailableForPlayer(false);
        }

        /// <summary>
        /// A counter target means the single mode, so on arrival ShiftCard gets hasBot =
        /// !isTargetCounter. Otherwise the effect flies to the player portrait or, failing that,
        /// the bot portrait.
        /// </summary>
        private void ShowMagic(Vector3 position, bool isTargetCounter, bool isTargetPlayerPortrait)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.SetHintActive(false);
            m_magicAnimation = Instantiate(m_magicAnimationPrefab, position, Quaternion.identity);
            m_magicAnimation.transform.position = new Vector3(m_magicAnimation.transform.position.x, m_magicAnimation.transform.position.y, 100f);

            Vector3 target = Vector3.zero;
            if (isTargetCounter)
            {
                target = m_matchCounterPosition;
            } else if (isTargetPlayerPortrait)
            {
                target = m_playerPortraitPosition;
            } else
            {
                target = m_botPortraitPosition;
            }

            StartCoroutine(MagicAnimationMove(m_magicAnimation, target, () =>
            {
                ShiftCard(!isTargetCounter, isTargetPlayerPortrait);
            }));
        }

        public void DestroyMagicAnimation()
        {
            if (m_magicAnimation != null)
            {
                Destroy(m_magicAnimation);
            }
        }

        /// <summary>
        /// In the single mode a shift needs nothing moving and the raised card to be the true one;
        /// otherwise the call only plays the sound. With a bot, the chosen side's top card moves to
        /// the centre at z = -4 without that check.
        /// </summary>
        public void ShiftCard(bool hasBot, bool isPlayerShift)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.SetHintActive(false);
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/Cards Scroll");

            if (!hasBot)
            {
                if (!m_isMoving && m_currentCard == m_remainCards - 1)
                {
                    // The last card goes through ShiftLastCardMove, which turns it face down and
                    // ends the level.
                    if (m_remainCards > 1)
                    {
                        StartCoroutine(ShiftCardMove(m_cardsList, m_currentCard, new Vector3(-m_cardShiftX, m_cardShiftY, -3f), new Vector3(m_cardShiftX, m_cardShiftY, -3f), 1f));
                    }
                    else
                    {
                        StartCoroutine(ShiftLastCardMove(m_cardsList, m_currentCard, new Vector3(-m_cardShiftX, m_cardShiftY, -3f), new Vector3(m_cardShiftX, m_cardShiftY, -3f), 1f));
                    }

                    // The count drops before the coroutine's end steps run, so those steps see the
                    // new count. After moving index 5 the count is 5, and index 4 is next.
                    m_remainCards--;
                    if (m_remainCards > 0)
                    {
                        MoveUpRandomCard();
                    }
                }

            }
            else
            {
                if (isPlayerShift)
                {
                    if (m_remainCards > 1)
                    {
                        StartCoroutine(ShiftCardMove(m_cardsList, m_remainCards - 1, new Vector3(-m_cardShiftX, m_cardShiftY, -4f), new Vector3(0f, m_cardShiftY, -4f), 1f, isPlayerShift));
                    }
                    else
                    {
                        StartCoroutine(ShiftLastCardMove(m_cardsList, m_remainCards - 1, new Vector3(-m_cardShiftX, m_cardShiftY, -4f), new Vector3(0f, m_cardShiftY, -4f), 1f, isPlayerShift));
                    }

                    m_remainCards--;
                }
                else
                {
                    if (m_remainCardsBot > 1)
                    {
                        StartCoroutine(ShiftCardMove(m_cardsListBot, m_remainCardsBot - 1, new Vector3(m_cardShiftX, m_cardShiftY, -4f), new Vector3(0f, m_cardShiftY, -4f), 1f, isPlayerShift));
                    }
                    else
                    {
                        StartCoroutine(ShiftLastCardMove(m_cardsListBot, m_remainCardsBot - 1, new Vector3(m_cardShiftX, m_cardShiftY, -4f), new Vector3(0f, m_cardShiftY, -4f), 1f, isPlayerShift));
                    }

                    m_remainCardsBot--;
                }
            }
        }

        /// <summary>
        /// Needs at least two cards left. The skipped card slides away at z = -3 while
        /// MoveUpRandomCard raises another card at once.
        /// </summary>
        private void SkipCard()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.SetHintActive(false);
            if (!m_isMoving && !m_isMagicFlying && m_remainCards > 1)
            {
                StartCoroutine(SkipCardMove(m_currentCard));
                MoveUpRandomCard();
            }
        }

        /// <summary>
        /// Same guard and steps as SkipCard, but called directly instead of through the skip-button
        /// event.
        /// </summary>
        public void DropCard()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.SetHintActive(false);
            if (!m_isMoving && !m_isMagicFlying && m_remainCards > 1)
            {
                StartCoroutine(SkipCardMove(m_currentCard));
                MoveUpRandomCard();
            }
        }

        /// <summary>
        /// Unity's integer Random.Range excludes its upper bound, so Random.Range(0, m_remainCards
        /// - 2) yields 0 to m_remainCards - 3.
        /// </summary>
        private void MoveUpRandomCard()
        {
            if (m_hasAutohintForFalseCard)
            {
                m_currentCard = Random.Range(0, m_remainCards - 2);
                m_isFalseCard = true;
                m_hasAutohintForFalseCard = false;
            }
            else if (m_hasAutohintForTrueCard)
            {
                // This branch wins every raise until SkipCardMove clears the flag.
                m_currentCard = m_cardsList.Count - 2;
                m_isFalseCard = false;
            }
            else if (m_currentCard == m_cardsList.Count - 1)
            {
                // First raise after Initialize. With 10 cards the true pick is index 8, and a
                // false pick comes from indexes 0 to 7.
                if (UnityEngine.Random.Range(0, 100) >= m_falseCard)
                {
                    m_currentCard = m_cardsList.Count - 2;
                    m_isFalseCard = false;
                }
                else
                {
                    m_currentCard = Random.Range(0, m_remainCards - 2);
                    m_isFalseCard = true;
                }
            }
            else if (m_currentCard == m_remainCards - 1)
            {
                // The true card was raised and then skipped, so a card below it is raised as a
                // false one.
                m_currentCard = Random.Range(0, m_remainCards - 1);
                m_isFalseCard = true;
            }
            else if (m_remainCards <= 2)
            {
                // With two or fewer cards left, the true card is raised.
                m_currentCard = m_remainCards - 1;
                m_isFalseCard = false;
            }
            else if (UnityEngine.Random.Range(0, 100) >= m_falseCard)
            {
                m_currentCard = m_remainCards - 1;
                m_isFalseCard = false;
            }
            else
            {
                // Redraws until the index differs from the card just raised. With three or more
                // cards left the range holds at least two indexes, so the loop ends.
                int val = 0;
                do
                {
                    val = Random.Range(0, m_remainCards - 1);
                } while (val == m_currentCard);
                m_currentCard = val;
                m_isFalseCard = true;
            }

            // Lifts the chosen card to z = -2 above the rest of the left pile.
            m_cardsList[m_currentCard].transform.localPosition = new Vector3(-m_cardShiftX, m_cardShiftY, -2f);
        }

        /// <summary>
        /// Unsubscribes first so no later event acts on the finished level. A player count of zero
        /// reports completion, and a bot count of zero reports a loss.
        /// </summary>
        private void LevelComplete()
        {
            UnInitEvents();

            if (m_remainCards == 0)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnCardLevelComplete();
            }
            if (m_remainCardsBot == 0)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnCardLevelLose();
            }
        }

        #region coroutines
        private IEnumerator MagicAnimationMove(GameObject magicAnimation, Vector3 magicTarget, Action onFinish)
        {
            m_isMagicFlying = true;
            // Vector3.MoveTowards returns the target exactly once it is within one step, so the
            // equality test ends the flight. The effect is destroyed before onFinish starts the
            // card shift.
            while (m_isMagicFlying)
            {
                magicAnimation.transform.position = Vector3.MoveTowards(magicAnimation.transform.position, magicTarget, Time.deltaTime * m_magicAnimationFlySpeed);
                if (magicAnimation.transform.position == magicTarget)
                {
                    m_isMagicFlying = false;
                    Destroy(magicAnimation);
                    onFinish?.Invoke();
                }

                yield return null;
            }
        }


        /// <summary>
        /// Width follows |sin(pi * x / (2 * shift))|, which is 1 at x = -shift, 0 at the centre and
        /// 1 at +shift. The back narrows over the left half and the card widens over the right
        /// half, which reads as a flip.
        /// </summary>
        private IEnumerator ShiftFirstCardMove()
        {
            m_isMoving = true;

            while (m_cardsList[m_cardsList.Count - 1].transform.localPosition.x < m_cardShiftX)
            {
                // Yields before each step; the snap after the loop corrects any overshoot past
                // +m_cardShiftX.
                yield return null;
                m_cardsList[m_cardsList.Count - 1].transform.localPosition += new Vector3(m_shiftSpeed * Time.deltaTime, 0f, 0f);
                m_cardBack.localPosition += new Vector3(m_shiftSpeed * Time.deltaTime, 0f, 0f);

                if (m_cardsList[m_cardsList.Count - 1].transform.localPosition.x > 0f)
                {
                    m_cardsList[m_cardsList.Count - 1].transform.localScale = new Vector3(Mathf.Abs(Mathf.Sin(Mathf.PI * m_cardBack.localPosition.x / (2f * m_cardShiftX))), 1f, 1f) * m_cardScale;
                }
                else
                {
                    m_cardBack.localScale = new Vector3(0f, 1f, 1f) * m_cardScale;
                }
                if (m_cardBack.localPosition.x < 0f)
                {
                    m_cardBack.localScale = new Vector3(Mathf.Abs(Mathf.Sin(Mathf.PI * m_cardBack.localPosition.x / (2f * m_cardShiftX))), 1f, 1f) * m_cardScale;
                }
                else
                {
                    m_cardBack.localScale = new Vector3(0f, 1f, 1f) * m_cardScale;
                }
            }

            m_cardsList[m_cardsList.Count - 1].transform.localPosition = new Vector3(m_cardShiftX, m_cardShiftY, -2f);
            m_cardsList[m_cardsList.Count - 1].transform.localScale = Vector3.one * m_cardScale;
            
            m_isMoving = false;
            m_cardBack.gameObject.SetActive(false);
            Singleton<ApplicationContainer>.Instance.EventHolder.SetHintActive(true);
        }

        /// <summary>
        /// Over the first half of shiftTime the back's width goes from full to zero along sin(pi *
        /// t / T). Over the second half the central card widens from zero to full.
        /// </summary>
        private IEnumerator ShiftFirstCardMoveBot(float shiftTime, Action onFinish)
        {
            m_isMoving = true;

            var startTime = Time.time;
            while (Time.time < startTime + shiftTime / 2f)
            {
                m_cardBack.transform.localScale = Vector3.Lerp(Vector3.one * m_cardScale, new Vector3(0f, 1f, 1f) * m_cardScale, Mathf.Sin(Mathf.PI * (Time.time - startTime) / shiftTime));
                
                yield return null;
            }

            m_cardBack.gameObject.SetActive(false);

            while (Time.time < startTime + shiftTime)
            {
                m_centralCard.transform.localScale = Vector3.Lerp(new Vector3(0f, 1f, 1f) * m_cardScale, Vector3.one * m_cardScale, Mathf.Sin(Mathf.PI * (Time.time - startTime - shiftTime / 2f) / shiftTime));
                
                yield return null;
            }

            m_centralCard.transform.localScale = Vector3.one * m_cardScale;

            m_isMoving = false;
            
            onFinish?.Invoke();
        }

        /// <summary>
        /// For the first half of shiftTime the card narrows while covering half the path. Then the
        /// card back, placed at the start, appears and widens while finishing the path on the same
        /// linear timer.
        /// </summary>
        private IEnumerator ShiftLastCardMove(List<Card> cardsList, int index, Vector3 startPosition, Vector3 endPosition, float shiftTime, bool isPlayerShift = true)
        {
            m_isMoving = true;

            var startTime = Time.time;

            m_cardBack.localPosition = startPosition;

            while (Time.time < startTime + shiftTime / 2f)
            {
                cardsList[index].transform.localScale = Vector3.Lerp(Vector3.one * m_cardScale, new Vector3(0f, 1f, 1f) * m_cardScale, Mathf.Sin(Mathf.PI * (Time.time - startTime) / shiftTime));
                cardsList[index].transform.localPosition = Vector3.Lerp(startPosition, endPosition, (Time.time - startTime) / shiftTime);
                
                yield return null;
            }

            cardsList[index].transform.localScale = new Vector3(0f, 1f, 1f) * m_cardScale;
            m_cardBack.gameObject.SetActive(true);

            while (Time.time < startTime + shiftTime)
            {
                m_cardBack.transform.localScale = Vector3.Lerp(new Vector3(0f, 1f, 1f) * m_cardScale, Vector3.one * m_cardScale, Mathf.Sin(Mathf.PI * (Time.time - startTime - shiftTime / 2f) / shiftTime));
                m_cardBack.transform.localPosition = Vector3.Lerp(startPosition, endPosition, (Time.time - startTime) / shiftTime);
                
                yield return null;
            }

            m_cardBack.localPosition = endPosition;
            m_cardBack.localScale = Vector3.one * m_cardScale;
            m_isMoving = false;

            Singleton<ApplicationContainer>.Instance.EventHolder.SetHintActive(true);
            
            LevelComplete();
        }

        /// <summary>
        /// Moves the card linearly, then settles it one unit behind the end z. In the single mode
        /// it lands at z = -2 and the previous right-pile card goes back to z = 0.
        /// </summary>
        private IEnumerator ShiftCardMove(List<Card> cardsList, int index, Vector3 startPosition, Vector3 endPosition, float shiftTime, bool isPlayerShift = true)
        {
            m_isMoving = true;

            var startTime = Time.time;
            while (Time.time < startTime + shiftTime)
            {
                cardsList[index].transform.localPosition = Vector3.Lerp(startPosition, endPosition, (Time.time - startTime) / shiftTime);
                
                yield return null;
            }

            m_isMoving = false;
            cardsList[index].transform.localPosition = endPosition + new Vector3(0f, 0f, 1f);
            
            if (!m_hasBot)
            {
                cardsList[index + 1].transform.localPosition = endPosition + new Vector3(0f, 0f, 3f);
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.SetHintActive(true);

            // bot start
            if (m_hasBot)
            {
                // The old central card drops behind and is disabled, and the moved card becomes
                // the central card for both sides. The source pile's next two cards take the -3
                // and -2 slots.
                m_centralCard.transform.localPosition = endPosition + new Vector3(0f, 0f, 3f);
                m_centralCard.SetCardAvailableForPlayer(false);
                m_centralCard.SetCardAvailableForBot(false);
                
                m_centralCard = cardsList[index];
                m_centralCard.SetCardAvailableForPlayer(true);
                m_centralCard.SetCardAvailableForBot(true);
                
                cardsList[index - 1].transform.localPosition = startPosition + new Vector3(0f, 0f, 1f);
                if (index > 1)
                {
                    cardsList[index - 2].transform.localPosition = startPosition + new Vector3(0f, 0f, 2f);
                }
                
                // Counts were already decremented in ShiftCard, so index - 1 and m_remainCards - 1
                // are the new tops. A bot shift also re-enables the player's top card.
                if (isPlayerShift)
                {
                    m_cardsList[index - 1].SetCardAvailableForPlayer(true);
                }
                else
                {
                    m_cardsListBot[index - 1].SetCardAvailableForBot(true);
                    m_cardsList[m_remainCards - 1].SetCardAvailableForPlayer(true);
                }
                
                Singleton<ApplicationContainer>.Instance.EventHolder.OnBotResume();
            }
        }

        /// <summary>
        /// Drops the card below the screen and brings it back into the pile at z = -1. m_isMoving
        /// blocks shifts and further skips until it returns.
        /// </summary>
        private IEnumerator SkipCardMove(int index)
        {
            m_isMoving = true;

            m_cardsList[index].transform.localPosition = new Vector3(-m_cardShiftX, m_cardShiftY, -3f);
            while (m_cardsList[index].transform.localPosition.y > -10f)
            {
                yield return null;
                m_cardsList[index].transform.localPosition += new Vector3(0f, -m_shiftSpeed * Time.deltaTime, 0f);
            }

            m_cardsList[index].transform.localPosition = new Vector3(-m_cardShiftX, -10f, -1f);
            while (m_cardsList[index].transform.localPosition.y < m_cardShiftY)
            {
                yield return null;
                m_cardsList[index].transform.localPosition += new Vector3(0f, m_shiftSpeed * Time.deltaTime, 0f);
            }

            m_cardsList[index].transform.localPosition = new Vector3(-m_cardShiftX, m_cardShiftY, -1f);
            m_isMoving = false;

            // With the auto hint pending, the first completed skip clears the forced true pick and
            // shows the hint.
            if (m_hasAutohintForTrueCard)
            {
                m_hasAutohintForTrueCard = false;

                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowAutoHint();
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.SetHintActive(true);
        }

        #endregion
        /// <summary>
        /// Removes the handlers so the event holder keeps no reference to a destroyed object.
        /// </summary>
        private void OnDestroy()
        {
            UnInitEvents();
        }
    }
}
