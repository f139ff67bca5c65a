/*
 * Drives one mystery balloon popup. It sets the balloon and question sprites from the shared
 * runtime data, builds a random path between the view's four corner anchors, and loops the balloon
 * along it with a DOTween path tween. SetModel must be called before Initialize, which reads the
 * view model and runtime data. The ad button pauses the tween and waits for the royal element's
 * click before re-enabling itself.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Data;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Handler.Implementation;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.UI.Popup.RuntimeData;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.UI.Popup.View;
using Assets.Scripts.UI.Window;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.UI.Popup.Mediator
{
    public sealed class MysteryBalloonPopupMediator : IMysteryBalloonPopupMediator
    {
        private readonly MysteryBalloonHandler m_mysteryBalloonHandler;
        private readonly IMysteryBalloonPopupRuntimeData m_runtimeData;
        private readonly IRoyalClubController m_royalClubController;
        private readonly GlobalConst m_globalConst;

        private IMysteryBalloonPopupViewModel m_viewModel;
        private MotivationADSHolder m_motivationAdsHolder;
        private Tween m_balloonTween;

        private bool m_isRewardConfirmed;
        /// <summary>
        /// Holds two points per move plus two closing points. It is rebuilt on each Initialize and
        /// cleared by CloseWindow.
        /// </summary>
        private List<Vector3> m_randomWayPositions;

        public event Action OnCloseAction;

        public MysteryBalloonPopupMediator(MysteryBalloonHandler mysteryBalloonHandler,
            IMysteryBalloonPopupRuntimeData runtimeData,
            IRoyalClubController royalClubController,
            GlobalConst globalConst)
        {
            m_royalClubController = royalClubController;
            m_globalConst = globalConst;
            m_mysteryBalloonHandler = mysteryBalloonHandler;
            m_runtimeData = runtimeData;
        }
        
        public void SetModel(IViewModel viewModel)
        {
            // The cast with as yields null for any other view model type, and Initialize then
            // fails on first access.
            m_viewModel = viewModel as IMysteryBalloonPopupViewModel;
            m_motivationAdsHolder = Singleton<ApplicationContainer>.Instance.MotivationADSHolder;
            m_isRewardConfirmed = false;
        }

        /// <summary>
        /// The royal element is constructed before it is initialized. Way points must exist before
        /// StartAnimation, because AnimateOnPath turns them into the tween path.
        /// </summary>
        public void Initialize()
        {
            m_viewModel.AnimatedRoyalElement.Construct();

            bool isRoyalClubPurchased = m_royalClubController.IsOfferPurchasedOrSubscribedOrHasCrowns();
            m_viewModel.AnimatedRoyalElement.Initialize(m_globalConst.ROYAL_CLUB_INFINITE_COUNT_VALUE);
            
            SetUpImage(isRoyalClubPurchased);
            GenerateWayPoints();
            StartAnimation();
        }

        public void CloseWindow()
        {
            m_randomWayPositions.Clear();
        }
        
        public void OnAdButtonClick()
        {
            // m_balloonTween is null until Initialize has run, hence the null-conditional call.
            m_balloonTween?.Pause();
            TriggerAdAsync().Forget();
        }
        
        private async UniTask TriggerAdAsync()
        {
            // The button stays disabled while the click animation runs, so repeated taps cannot
            // start overlapping awaits.
            m_viewModel.AdButton.interactable = false;
            await m_viewModel.AnimatedRoyalElement.OnButtonClicked();
            m_viewModel.AdButton.interactable = true;
            
            ApplyAdStart();
        }
        
        private void ApplyAdStart()
        {
            switch (m_mysteryBalloonHandler.CurrentActiveBaloon)
            {
                case MysteryBalloonType.None:
                    break;
                case MysteryBalloonType.StarBuildingBalloon:
                    break;
                case MysteryBalloonType.PuzzleBalloon:
                    break;
                    
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
        
        public void PauseBalloon() =>
            m_balloonTween.Pause();

        public void ResumeBalloon() =>
            m_balloonTween.Play();

        private void OnRewardConfirmed()
        {
            m_isRewardConfirmed = true;
        }

        private void OnAdStarted()
        {
            m_viewModel.ObjectToMove.gameObject.SetActive(false);
        }

        private void OnAdClosed()
        {
            m_mysteryBalloonHandler.TriggerBalloonRecharge();
            if (m_isRewardConfirmed)
            {
                m_mysteryBalloonHandler.TriggerBalloonReward();
            }

            OnCloseAction?.Invoke();
        }

        /// <summary>
        /// Royal club members get the small question image and non-members the regular one. Exactly
        /// one of the two is active, and both use the payload's question sprite.
        /// </summary>
        private void SetUpImage(bool isRoyalClubPurchased)
        {
            m_viewModel.BalloonImage.sprite = m_runtimeData.BalloonSpritePayload.MainImage;
            if (isRoyalClubPurchased)
            {
                m_viewModel.SmallQuestionImage.gameObject.SetActive(true);
                m_viewModel.RegularQuestionImage.gameObject.SetActive(false);
                m_viewModel.SmallQuestionImage.sprite = m_runtimeData.BalloonSpritePayload.QuestionImage;
            }
            else
            {
                m_viewModel.RegularQuestionImage.gameObject.SetActive(true);
                m_viewModel.SmallQuestionImage.gameObject.SetActive(false);
                m_viewModel.RegularQuestionImage.sprite = m_runtimeData.BalloonSpritePayload.QuestionImage;
            }
        }
        
        private void GenerateWayPoints()
        {
            GenerateRandomPositionsAlongBoundaryEdges();
        }

        private void StartAnimation()
        {
            SpawnBalloonAtRandomPos();
            AnimateOnPath();
        }

        private void SpawnBalloonAtRandomPos()
        {
            // Takes the first spawn entry whose type equals the runtime data's NextSpawnPosition.
            // The list is expected to hold a matching entry.
            MysteryBalloonSpawnData spawnData = m_viewModel.RandomSpawnPositions.Find(it => it.SpawnType == m_runtimeData.NextSpawnPosition);
            RectTransform spawnPosition = spawnData.SpawnPosition;
            
            m_viewModel.ObjectToMove.position = spawnPosition.position;
        }

        /// <summary>
        /// Each move picks a start edge from 0 to 3 (the integer Random.Range excludes its maximum)
        /// and an offset from 1 to 3. The end edge therefore always differs from the start. For
        /// example, edge 3 with offset 2 ends on edge (3 + 2) % 4 = 1.
        /// </summary>
        private void GenerateRandomPositionsAlongBoundaryEdges()
        {
            m_randomWayPositions = new List<Vector3>();

            for (int i = 0; i < m_viewModel.NumberOfMoves; i++)
            {
                MysteryBalloonEdge edge = (MysteryBalloonEdge)UnityEngine.Random.Range(0, 4);
                Vector3 randomPosition = GetRandomPositionOnEdge(edge);
            
                int randomEdgeIntervalForEndPoint = UnityEngine.Random.Range(1, 4);
                MysteryBalloonEdge edgeRandomEnd = (MysteryBalloonEdge)((((int)edge) + randomEdgeIntervalForEndPoint) % 4);
            
                Vector3 randomPosition2 = GetRandomPositionOnEdge(edgeRandomEnd);
            
                m_randomWayPositions.Add(randomPosition);
                m_randomWayPositions.Add(randomPosition2);
            }
            
            // Repeats the final point, then ends at the top-right anchor. With NumberOfMoves 10
            // the path has 20 + 2 = 22 points. Count - 1 is -1 when NumberOfMoves is 0, so at
            // least one move is required.
            m_randomWayPositions.Add(m_randomWayPositions[m_randomWayPositions.Count - 1]);
            m_randomWayPositions.Add(m_viewModel.TopRight.position);
        }
        
        /// <summary>
        /// Random.value lies in 0 to 1, so each result is a uniformly placed point on the segment
        /// between two corner anchors, in world space. Any value outside the four edges falls back
        /// to the origin.
        /// </summary>
        private Vector3 GetRandomPositionOnEdge(MysteryBalloonEdge mysteryBalloonEdge)
        {
            switch (mysteryBalloonEdge)
            {
                case MysteryBalloonEdge.Bottom:
                    return Vector3.Lerp(m_viewModel.BottomLeft.position, m_viewModel.BottomRight.position, UnityEngine.Random.value);
                case MysteryBalloonEdge.Top:
                    return Vector3.Lerp(m_viewModel.TopLeft.position, m_viewModel.TopRight.position, UnityEngine.Random.value);
                case MysteryBalloonEdge.Left:
                    return Vector3.Lerp(m_viewModel.BottomLeft.position, m_viewModel.TopLeft.position, UnityEngine.Random.value);
                case MysteryBalloonEdge.Right:
                    return Vector3.Lerp(m_viewModel.BottomRight.position, m_viewModel.TopRight.position, UnityEngine.Random.value);
                default:
                    return Vector3.zero;
            }
        }
        
        private void AnimateOnPath()
        {
            // The duration scales with the number of moves. For example, speed 3 with 10 moves
            // gives one 30 s pass.
            float movementTime = m_runtimeData.BalloonSpeed * m_viewModel.NumberOfMoves;
            // CatmullRom curves smoothly through every point. With infinite Yoyo loops the balloon
            // runs the path forward and back and the tween never completes, so SetAutoKill does
            // not remove it while it loops.
            m_balloonTween = m_viewModel.ObjectToMove.transform.DOPath(m_randomWayPositions.ToArray(), movementTime, PathType.CatmullRom, PathMode.Sidescroller2D)
                .SetEase(Ease.Linear)
                .SetLoops(-1, LoopType.Yoyo)
                .SetAutoKill()
                .SetUpdate(UpdateType.Normal);
            
            m_balloonTween.Play();
        }
    }
}
