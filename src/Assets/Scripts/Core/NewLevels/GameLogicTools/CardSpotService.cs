using System;
using System.Collections.Generic;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    /// <summary>
    /// Runs the turns of a card-spot level. The last card of LevelCards is the top of the deck and
    /// the up card lies face up on the spot; the player looks for the item the two share. After a
    /// match the deck's top card moves onto the spot and becomes the up card. The skip button
    /// throws a decoy top card away, and moves a real one onto the spot without a match.
    /// </summary>
    public class CardSpotService : IDisposable
    {
        public class FactoryCardSpotService : PlaceholderFactory<CardSpotService>
        {
        }

        private readonly float m_moveDuration = Singleton<ApplicationContainer>.Instance.GlobalConst.CARD_FLIP_DURATION;
        private readonly Vector3 m_arcHeight = new Vector3(0, 2f, 0);

        private LevelDataModel m_levelDataModel;
        private CardSpotServiceModel m_cardSpotServiceModel;
        private CardSpotAnimationModel m_cardSpotAnimationModel;
        private CardStackDataModel m_cardStackDataModel;

        /// <summary>
        /// Match and ScipCard are held for one tick before they are handled, so the services that
        /// tick after this one still see them.
        /// </summary>
        private bool m_isStateSeen;

        public CardSpotService(LevelDataModel levelDataModel, CardSpotServiceModel cardSpotServiceModel,
            CardSpotAnimationModel cardSpotAnimationModel, CardStackDataModel cardStackDataModel)
        {
            m_levelDataModel = levelDataModel;
            m_cardSpotServiceModel = cardSpotServiceModel;
            m_cardSpotAnimationModel = cardSpotAnimationModel;
            m_cardStackDataModel = cardStackDataModel;

            m_cardSpotServiceModel.SetUpCurd(null);
            m_cardSpotServiceModel.IsFreez = false;
            m_cardSpotServiceModel.IsBotMatch = false;
            m_cardSpotServiceModel.CurrentState = CardSpotServiceModel.State.Start;

            Singleton<ApplicationContainer>.Instance.EventHolder.OnSkipCardButtonClickEvent += OnSkipCardButtonClick;
        }

        public void Tick()
        {
            if (m_levelDataModel.IsPause)
            {
                return;
            }

            switch (m_cardSpotServiceModel.CurrentState)
            {
                case CardSpotServiceModel.State.Start:
                    StartLevel();
                    break;
                case CardSpotServiceModel.State.Wait:
                    if (IsAnimationComplete())
                    {
                        SetFree();
                    }
                    break;
                case CardSpotServiceModel.State.Match:
                case CardSpotServiceModel.State.ScipCard:
                    if (!m_isStateSeen)
                    {
                        m_isStateSeen = true;
                        return;
                    }

                    m_isStateSeen = false;
                    if (m_cardSpotServiceModel.CurrentState == CardSpotServiceModel.State.Match)
                    {
                        NextTurn();
                    }
                    else
                    {
                        SkipTopCard();
                    }
                    break;
            }
        }

        private void StartLevel()
        {
            // The bot layout keeps its four cards where the builder put them.
            if (m_levelDataModel.IsBot || m_levelDataModel.LevelCards.Count == 0)
            {
                SetFree();
                return;
            }

            ShuffleFakeCards();
            MoveTopCardToSpot();
        }

        /// <summary>
        /// The builder puts the decoys after the real cards; they are mixed into the deck below the
        /// last real card, which becomes the first up card, so the chain of shared items holds.
        /// </summary>
        private void ShuffleFakeCards()
        {
            List<Card> cards = m_levelDataModel.LevelCards;
            List<Card> fakeCards = cards.FindAll(it => it.IsFake);
            cards.RemoveAll(it => it.IsFake);

            foreach (Card fakeCard in fakeCards)
            {
                cards.Insert(Random.Range(0, Mathf.Max(cards.Count, 1)), fakeCard);
            }

            // Cards lie in list order, each later one nearer the camera, as the builder laid them.
            Vector3 deckPosition = m_cardStackDataModel.GetAnchor(EnumCardStack.Player, false);
            for (int i = 0; i < cards.Count; i++)
            {
                cards[i].SetPos(new Vector3(deckPosition.x, deckPosition.y, -0.2f - i * 0.5f));
            }
        }

        private void NextTurn()
        {
            Card oldUpCard = m_cardSpotServiceModel.UpCard;
            if (oldUpCard != null)
            {
                oldUpCard.gameObject.SetActive(false);
            }

            if (m_levelDataModel.LevelCards.Count == 0)
            {
                m_cardSpotServiceModel.SetUpCurd(null);
                m_cardSpotServiceModel.CurrentState = CardSpotServiceModel.State.NOP;
                return;
            }

            MoveTopCardToSpot();
        }

        private void SkipTopCard()
        {
            if (m_levelDataModel.IsBot || m_levelDataModel.LevelCards.Count == 0)
            {
                SetFree();
                return;
            }

            Card topCard = m_levelDataModel.LevelCards[m_levelDataModel.LevelCards.Count - 1];
            if (topCard.IsFake)
            {
                m_levelDataModel.LevelCards.Remove(topCard);
                topCard.gameObject.SetActive(false);
                SetFree();
                return;
            }

            NextTurn();
        }

        /// <summary>
        /// Takes the deck's top card out of LevelCards, makes it the up card and starts its move
        /// onto the spot and its flip face up.
        /// </summary>
        private void MoveTopCardToSpot()
        {
            Card card = m_levelDataModel.LevelCards[m_levelDataModel.LevelCards.Count - 1];
            m_levelDataModel.LevelCards.Remove(card);
            m_cardSpotServiceModel.SetUpCurd(card);

            Vector3 start = card.transform.localPosition;
            Vector3 spot = m_cardStackDataModel.GetAnchor(EnumCardStack.Neutral, false);
            Vector3 end = new Vector3(spot.x, spot.y, start.z);

            m_cardSpotAnimationModel.Card = card;
            m_cardSpotAnimationModel.MoveSettingData = new CardSpotAnimationModel.MoveSetting(start,
                start + m_arcHeight, end + m_arcHeight, end, m_moveDuration);
            m_cardSpotAnimationModel.MoveSettingData.State = CardSpotAnimationModel.State.Animated;
            m_cardSpotAnimationModel.FlipSettingData =
                new CardSpotAnimationModel.FlipSetting(Singleton<ApplicationContainer>.Instance.GlobalConst.FACE_UP);
            m_cardSpotAnimationModel.FlipSettingData.State = CardSpotAnimationModel.State.Animated;

            m_cardSpotServiceModel.CurrentState = CardSpotServiceModel.State.Wait;
        }

        private bool IsAnimationComplete()
        {
            return (m_cardSpotAnimationModel.MoveSettingData == null ||
                    m_cardSpotAnimationModel.MoveSettingData.State == CardSpotAnimationModel.State.Complite) &&
                   (m_cardSpotAnimationModel.FlipSettingData == null ||
                    m_cardSpotAnimationModel.FlipSettingData.State == CardSpotAnimationModel.State.Complite);
        }

        private void SetFree()
        {
            m_cardSpotServiceModel.IsFreez = false;
            m_cardSpotServiceModel.CurrentState = CardSpotServiceModel.State.Free;
        }

        private void OnSkipCardButtonClick()
        {
            if (m_levelDataModel.IsPause || m_cardSpotServiceModel.CurrentState != CardSpotServiceModel.State.Free)
            {
                return;
            }

            m_cardSpotServiceModel.CurrentState = CardSpotServiceModel.State.ScipCard;
        }

        public void Dispose()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSkipCardButtonClickEvent -= OnSkipCardButtonClick;
            m_cardSpotAnimationModel.Card = null;
            m_cardSpotServiceModel.CurrentState = CardSpotServiceModel.State.NOP;
        }
    }
}
