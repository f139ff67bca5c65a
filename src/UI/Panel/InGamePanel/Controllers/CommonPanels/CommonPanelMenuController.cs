/*
 * Drives the shared top bar of the in-game panel: it keeps the crystal and energy counters in step
 * with the current profile, sends its buttons to the shop, menu and star-building windows, slides
 * the panel groups in and out, and plays reward effects that fly to the counters. Almost all work
 * arrives through EventHolder events, which Initialize subscribes and Dispose removes, so the two
 * lists must stay paired. Initialize fills AllPanelAnimations before subscribing, and the
 * instant-move handler depends on that list. Effects are DOTween sequences with fixed delays, and
 * energy display is handed to the shared EnergyUpdateCountHandler.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.DataBase.Models.Achievements.AchievementReward;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.EnergyCountHandler;
using Assets.Scripts.UI.Window.MainTasksWindow;
using Assets.Scripts.UI.Window.ShopWindow;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UI.Panel.InGamePanel.Models;
using UI.Panel.InGamePanel.Models.MapModels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Panel.InGamePanel.Controllers.CommonPanels
{
    public class CommonPanelMenuController : InGamePanelState
    {
        private CommonMenuViewModel m_commonViewModel;
        private MapViewModel m_mapViewModel;

        /// <summary>
        /// Taken from the application container in the constructor, so this is the container's
        /// instance rather than one owned by this controller. Exit disposes it, and
        /// UpdateEnergyCount re-initializes it with a fresh model before each update.
        /// </summary>
        private EnergyUpdateCountHandler m_energyUpdateHandler;

        /// <summary>
        /// Read from the global constants on every access rather than cached, so a change to the
        /// constant affects the next flight.
        /// </summary>
        private float m_crystalFlyAnimDuration => Singleton<ApplicationContainer>.Instance.GlobalConst.CRYSTAL_FLY_ANIMATION_DURATION;
        /// <summary>
        /// Read live on each access; OnStarsCounterClick uses it to ignore clicks while the
        /// tutorial runs.
        /// </summary>
        private bool m_isTutorialActive => Singleton<ApplicationContainer>.Instance.TutorialController.IsActive;


        public CommonPanelMenuController(CommonMenuViewModel commonMenuViewModel, MapViewModel mapViewModel)
        {
            m_commonViewModel = commonMenuViewModel;
            m_mapViewModel = mapViewModel;

            m_energyUpdateHandler = Singleton<ApplicationContainer>.Instance.EnergyUpdateCountHandler;
        }

        /// <summary>
        /// Order matters: InitializeTweens must fill AllPanelAnimations before InitializeEvents
        /// subscribes MovePanelInstantly. Otherwise an instant-move event raised early would loop
        /// over an empty or partial list and leave some panels where they were.
        /// </summary>
        public override void Initialize()
        {
            InitializeTweens();
            InitializeEvents();
            InitializeButtons();
        }

        /// <summary>
        /// Leaving the state only disposes the energy handler. Event and button listeners stay
        /// attached until Dispose is called separately.
        /// </summary>
        public override void Exit()
        {
            base.Exit();

            m_energyUpdateHandler.Dispose();
        }

        /// <summary>
        /// Detaches everything that Initialize attached through InitializeEvents and
        /// InitializeButtons. The tween list filled by InitializeTweens is not cleared here.
        /// </summary>
        public override void Dispose()
        {
            DisposeEvents();
            DisposeButtons();
        }

        /// <summary>
        /// Every += below has a matching -= in DisposeEvents. A handler added here without its
        /// removal would keep this controller reachable from EventHolder and keep reacting after
        /// disposal.
        /// </summary>
        private void InitializeEvents()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSpawnFlyingCrystalEvent += ActivateFlyingCrystal;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChestRewardSpawnedEvent += ActivateChestRewardFX;

            // The panel-move event has two handlers: MovePanel plays the slide, and
            // UpdateEnergyValueAfterUIShowAnimation refreshes energy only when the panels are
            // being shown.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnIngamePanelElementsMoveEvent += MovePanel;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnIngamePanelElementsMoveEvent += UpdateEnergyValueAfterUIShowAnimation;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnInGamePanelElementsInstantMoveEvent += MovePanelInstantly;

            Singleton<ApplicationContainer>.Instance.EventHolder.OnEnergyValueChangedEvent += UpdateEnergyCount;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChangedEvent += UpdateCrystalCount;

            Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadingScreenFinishEvent += OnLoadingFinish;

            Singleton<ApplicationContainer>.Instance.EventHolder.OnPlayCrystalAddVFXEvent += PlayCrystalAddFXAnimation;

            Singleton<ApplicationContainer>.Instance.EventHolder.OnTriggerMapRewardVFXEvent += ActivateFlyingVFXOnMap;
        }

        private void DisposeEvents()
        {
            // If the container is already gone, for example during teardown, nothing is
            // unsubscribed and the method returns quietly.
            if (Singleton<ApplicationContainer>.Instance == null) return;

            Singleton<ApplicationContainer>.Instance.EventHolder.OnSpawnFlyingCrystalEvent -= ActivateFlyingCrystal;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChestRewardSpawnedEvent -= ActivateChestRewardFX;


            Singleton<ApplicationContainer>.Instance.EventHolder.OnIngamePanelElementsMoveEvent -= MovePanel;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnIngamePanelElementsMoveEvent -= UpdateEnergyValueAfterUIShowAnimation;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnInGamePanelElementsInstantMoveEvent -= MovePanelInstantly;

            Singleton<ApplicationContainer>.Instance.EventHolder.OnEnergyValueChangedEvent -= UpdateEnergyCount;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChangedEvent -= UpdateCrystalCount;

            Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadingScreenFinishEvent -= OnLoadingFinish;

            Singleton<ApplicationContainer>.Instance.EventHolder.OnPlayCrystalAddVFXEvent -= PlayCrystalAddFXAnimation;

            Singleton<ApplicationContainer>.Instance.EventHolder.OnTriggerMapRewardVFXEvent -= ActivateFlyingVFXOnMap;
        }

        /// <summary>
        /// The energy toggle button calls the handler's method directly, with no wrapper in this
        /// class. DisposeButtons removes it with the same handler method.
        /// </summary>
        private void InitializeButtons()
        {
            m_commonViewModel.BuyCrystalButton.onClick.AddListener(OnCrystalShopButtonClick);
            m_commonViewModel.BuyEnergyButton.onClick.AddListener(OnEnergyShopButtonClick);
            
            m_commonViewModel.ToggleEnergyViewButton.onClick.AddListener(m_energyUpdateHandler.ToggleEnergyView);
            m_commonViewModel.StarsCountButton.onClick.AddListener(OnStarsCounterClick);
            m_commonViewModel.ButtonMenu.onClick.AddListener(OnMenuButtonClick);
        }

        private void DisposeButtons()
        {
            m_commonViewModel.BuyCrystalButton.onClick.RemoveListener(OnCrystalShopButtonClick);
            m_commonViewModel.BuyEnergyButton.onClick.RemoveListener(OnEnergyShopButtonClick);

            m_commonViewModel.ToggleEnergyViewButton.onClick.RemoveListener(m_energyUpdateHandler.ToggleEnergyView);
            m_commonViewModel.StarsCountButton.onClick.RemoveListener(OnStarsCounterClick);
            m_commonViewModel.ButtonMenu.onClick.RemoveListener(OnMenuButtonClick);
        }

        /// <summary>
        /// Collects every DOTweenAnimation component on the five panel roots, whatever its id, into
        /// one list. AddRange appends, so the list keeps whatever it already held.
        /// </summary>
        private void InitializeTweens()
        {
            var gamePanelTweenList = m_commonViewModel.GamePanelTween.GetComponents<DOTweenAnimation>();
            var commonPanelTweenList = m_commonViewModel.CommonPanelTween.GetComponents<DOTweenAnimation>();
            var mapPanelTweenList = m_commonViewModel.MapPanelTween.GetComponents<DOTweenAnimation>();
            var starBuildingPanelTweenList = m_commonViewModel.StarBuildingPanelTween.GetComponents<DOTweenAnimation>();
            var puzzlePanelTweenList = m_commonViewModel.PuzzlePanelTween.GetComponents<DOTweenAnimation>();

            m_commonViewModel.AllPanelAnimations.AddRange(gamePanelTweenList);
            m_commonViewModel.AllPanelAnimations.AddRange(commonPanelTweenList);
            m_commonViewModel.AllPanelAnimations.AddRange(mapPanelTweenList);
            m_commonViewModel.AllPanelAnimations.AddRange(starBuildingPanelTweenList);
            m_commonViewModel.AllPanelAnimations.AddRange(puzzlePanelTweenList);
        }

        private void UpdateCrystalCount()
        {
            // The label shows the profile's stored crystal value directly, with no animation.
            // Count-up effects go through PlayCrystalAddAnimation instead.
            m_commonViewModel.CrystalCount.text = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount.ToString();
        }

        private void OnCrystalShopButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowShopWindow(ShopWindow.ShopWindowTab.CrystalTab);
        }

        private void OnEnergyShopButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowShopWindow(ShopWindow.ShopWindowTab.EnergyTab);
        }

        private void OnStarsCounterClick()
        {
            if(m_isTutorialActive) return;

            Singleton<ApplicationContainer>.Instance.EventHolder.ShowStarbuildingCoreLoopWindow();
            Singleton<ApplicationContainer>.Instance.EventHolder.ReloadMainTasksWindow();
        }

        /// <summary>
        /// Energy and achievements are refreshed only when the panel root is active in the
        /// hierarchy. A non-animated load snaps every collected tween to time 0 instead of sliding.
        /// </summary>
        private void OnLoadingFinish(bool isAnimated)
        {
            if (m_commonViewModel.InGamePanelRootTransform.gameObject.activeInHierarchy)
            {
                UpdateEnergyCount();
                Singleton<ApplicationContainer>.Instance.AchievementsManager.UpdateAchievements();
            }

            if (!isAnimated)
                MovePanelInstantly(0);
        }

        /// <summary>
        /// Hiding plays each group's "OFF" tweens forward, and showing plays the same tweens
        /// backwards, so one authored animation serves both directions. Inactive groups are
        /// skipped, and an inactive group keeps its tween position until a later call.
        /// </summary>
        private void MovePanel(bool isHide)
        {
            if (isHide)
            {
                if (m_commonViewModel.GamePanelTween.gameObject.activeSelf)
                    m_commonViewModel.GamePanelTween.DOPlayForwardAllById("OFF");

                if (m_commonViewModel.CommonPanelTween.gameObject.activeSelf)
                    m_commonViewModel.CommonPanelTween.DOPlayForwardAllById("OFF");

                if (m_commonViewModel.MapPanelTween.gameObject.activeSelf)
                    m_commonViewModel.MapPanelTween.DOPlayForwardAllById("OFF");

                if (m_commonViewModel.StarBuildingPanelTween.gameObject.activeSelf)
                    m_commonViewModel.StarBuildingPanelTween.DOPlayForwardAllById("OFF");

                if (m_commonViewModel.PuzzlePanelTween.gameObject.activeSelf)
                    m_commonViewModel.PuzzlePanelTween.DOPlayForwardAllById("OFF");
            }

            if (!isHide)
            {
                if (m_commonViewModel.GamePanelTween.gameObject.activeSelf)
                    m_commonViewModel.GamePanelTween.DOPlayBackwardsAllById("OFF");

                if (m_commonViewModel.CommonPanelTween.gameObject.activeSelf)
                    m_commonViewModel.CommonPanelTween.DOPlayBackwardsAllById("OFF");

                if (m_commonViewModel.MapPanelTween.gameObject.activeSelf)
                    m_commonViewModel.MapPanelTween.DOPlayBackwardsAllById("OFF");

                if (m_commonViewModel.StarBuildingPanelTween.gameObject.activeSelf)
                    m_commonViewModel.StarBuildingPanelTween.DOPlayBackwardsAllById("OFF");

                if (m_commonViewModel.PuzzlePanelTween.gameObject.activeSelf)
                    m_commonViewModel.PuzzlePanelTween.DOPlayBackwardsAllById("OFF");
            }
        }

        /// <summary>
        /// Goto takes a time in seconds and applies it to every collected tween, including ones
        /// whose id is not "OFF". MovePanelInstantly(0) puts all of them at their start values.
        /// </summary>
        private void MovePanelInstantly(int endValue)
        {
            foreach (var panelAnimation in m_commonViewModel.AllPanelAnimations)
            {
                panelAnimation.tween.Goto(endValue);
            }
        }

        /// <summary>
        /// Builds a new EnergyCounterModel from the view's progress bar, count label and infinity
        /// sign on every call. The handler is re-initialized with it before it updates, so the
        /// handler always draws into the current view objects.
        /// </summary>
        private void UpdateEnergyCount()
        {
            var energyCounterModel = new EnergyCounterModel(m_commonViewModel.EnergyProgressRect, m_commonViewModel.EnergyCount, m_commonViewModel.InfinityEnergySign);
            
            m_energyUpdateHandler.Initialize(energyCounterModel);
            m_energyUpdateHandler.UpdateEnergyCount();
        }

        /// <summary>
        /// Runs beside MovePanel on the same event. It skips the hide direction, so the energy
        /// value is refreshed only when the panels come back into view.
        /// </summary>
        private void UpdateEnergyValueAfterUIShowAnimation(bool isHide)
        {
            if (isHide) return;

            UpdateEnergyCount();
        }

        //Buttons
        private void OnMenuButtonClick()
        {
            // In the Game scene the button opens the level menu; in any other scene it opens
            // settings.
            if (Singleton<ApplicationContainer>.Instance.ApplicationController.CurrentScene == SceneLoaded.Game)
                Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelMenuButtonClick();
            else
                Singleton<ApplicationContainer>.Instance.EventHolder.OnSettingButtonClick();
        }

        //Flying crystal FX
        private void ActivateFlyingCrystal(Vector3 startPosition, int rewardCount)
        {
            // The crystal object is created at the origin under the panel root and then moved to
            // startPosition, so its flight starts from the caller's world position.
            var flyingCrystalObject = Singleton<ApplicationContainer>.Instance.EventHolder
                .OnCreateInGamePanelNewObject(m_commonViewModel.AnimatedCrystalPrefab, Vector3.zero,
                    Quaternion.identity, m_commonViewModel.InGamePanelRootTransform.gameObject.transform);

           var flyingCrystalFX = flyingCrystalObject.GetComponent<ParticleSystem>();

            flyingCrystalFX.transform.position = startPosition;
            flyingCrystalFX.Play();

            // The counter count-up starts at once, beside the flight, not after it. The label
            // finishes its 0.5 s roll while the crystal may still be in the air.
            PlayCrystalAddAnimation(rewardCount);

            var sequence = DOTween.Sequence();
            sequence.SetRecyclable(true);

            // Rotation and move run together: Append starts the sequence with a two-turn spin on
            // Z, and Join puts the move to the crystal counter in parallel for the same duration.
            sequence.Append(flyingCrystalFX.transform.DORotate(new Vector3(0, 0, 720), m_crystalFlyAnimDuration, RotateMode.FastBeyond360));

            sequence.Join(flyingCrystalFX.transform.DOMove(m_commonViewModel.CrystalCounterPosition.transform.position, m_crystalFlyAnimDuration));

            // When both tweens end, the particle system is stopped and its object is destroyed
            // through EventHolder, so each flying crystal is removed after one flight.
            sequence.AppendCallback(() =>
            {
                flyingCrystalFX.Stop();
                Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyObject(flyingCrystalFX.gameObject);
            });
        }

        /// <summary>
        /// Rolls the label from the stored count minus the added amount up to the stored count,
        /// which means the profile must already hold the new total. Example: stored 150, added 30
        /// gives 120 up to 150 over 0.5 s.
        /// </summary>
        private void PlayCrystalAddAnimation(int addedCrystalCount, Action onCompleteAction = null)
        {
            Tweener crystalCountTween = DOVirtual.Int(Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount - addedCrystalCount,
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount, 0.5f, 
                (value) =>
                {
                    m_commonViewModel.CrystalCount.text = value.ToString();

                });
            crystalCountTween.SetRecyclable(true);
            // SetUpdate(true) makes the tween ignore Time.timeScale, so the count-up still runs
            // while the game is paused.
            crystalCountTween.SetUpdate(true);
            // onCompleteAction fires only when the count-up finishes, 0.5 s after it starts, and
            // not when the call returns.
            crystalCountTween.OnComplete(() =>
            {
                onCompleteAction?.Invoke();
            });
        }

        //Chest popup fx
        private void ActivateChestRewardFX(List<AchievementRewardModel> reward, Action onFinish)
        {
            DelayFXSpawn(reward, onFinish);
        }

        /// <summary>
        /// Timeline: wait 0.4 s, then start the counter effects, then wait 1 s, then invoke
        /// onFinish and hide both glows, about 1.4 s in all. The rewards list is read only when the
        /// first callback runs.
        /// </summary>
        private void DelayFXSpawn(List<AchievementRewardModel> reward, Action onFinish)
        {
            var onFinishAction = onFinish;

            var sequence = DOTween.Sequence();
            sequence.SetRecyclable(true);

            sequence.AppendInterval(0.4f);
            
            sequence.AppendCallback(() =>
            {
                // Find returns only the first match, so if several crystal entries are present
                // only the first entry's RewardCount is animated. Either lookup returns null when
                // no entry matches.
                var crystalReward = reward.Find(it => it.AchievementRewardType == AchievementRewardType.Crystal);
                // Either a twelve-energy reward or an unlimited-energy reward counts as an energy
                // reward.
                var energyReward = reward.Find(it => it.AchievementRewardType == AchievementRewardType.Energy12 ||
                        it.AchievementRewardType == AchievementRewardType.UnlimitedEnergy);

                if (crystalReward != null)
                {
                    PlayCrystalAddAnimation(crystalReward.RewardCount);

                    m_commonViewModel.CrystalGlowEffect.SetActive(true);
                    m_commonViewModel.CrystalGlowParticleEffect.Play();
                }

                if (energyReward != null)
                {
                    // Energy is not animated here. Raising the energy event makes
                    // UpdateEnergyCount redraw from the handler's current value.
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnEnergyValueChanged();

                    m_commonViewModel.EnergyGlowEffect.SetActive(true);
                    m_commonViewModel.EnergyGlowParticleEffect.Play();
                }
            });

            sequence.AppendInterval(1f);
            
            // Both glow objects are switched off even if only one was switched on. Doing that on
            // an already inactive object has no further effect.
            sequence.AppendCallback(() =>
            {
                onFinishAction?.Invoke();

                m_commonViewModel.EnergyGlowEffect.SetActive(false);
                m_commonViewModel.CrystalGlowEffect.SetActive(false);
            });
        }

        /// <summary>
        /// Same delay pattern as DelayFXSpawn but for crystals only: 0.4 s wait, count-up and glow,
        /// then the glow object is hidden 1 s later. onCompleteAction is passed through to the
        /// count-up, so it fires about 0.9 s after this call.
        /// </summary>
        private void PlayCrystalAddFXAnimation(int crystalRewardedCount, Action onCompleteAction = null)
        {
            var sequence = DOTween.Sequence();

            sequence.SetRecyclable(true);

            sequence.AppendInterval(0.4f);

            sequence.AppendCallback(() =>
            {
                PlayCrystalAddAnimation(crystalRewardedCount, onCompleteAction);

                m_commonViewModel.CrystalGlowEffect.SetActive(true);
                m_commonViewModel.CrystalGlowParticleEffect.Play();
            });


            sequence.AppendInterval(1f);

            sequence.AppendCallback(() =>
            {
                m_commonViewModel.CrystalGlowEffect.SetActive(false);
            });
        }
        /// <summary>
        /// Raises both counter events, and this class handles them itself through
        /// UpdateCrystalCount and UpdateEnergyCount, so both labels are redrawn from stored values.
        /// </summary>
        private void UpdateCounters()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnEnergyValueChanged();
        }

        /// <summary>
        /// rewardCount is used only for crystals, and image only for boosters. An enum value not
        /// listed throws before the completion callback is scheduled.
        /// </summary>
        private void ActivateFlyingVFXOnMap(AnimatedMapRewardsFX rewardToAnimate, Vector3 globalStartPos, int rewardCount = 0, 
            Sprite image = null, Action onCompleteAction = null)
        {
            switch (rewardToAnimate)
            {
                case AnimatedMapRewardsFX.CrystalFX:
                    PlayCrystalRewardFly(globalStartPos, rewardCount);
                    break;
                
                case AnimatedMapRewardsFX.EnergyFX:
                    PlayEnergyRewardFly(globalStartPos);
                    break;
                
                case AnimatedMapRewardsFX.BoostersFX:
                    PlayBoosterRewardFly(globalStartPos, image);
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException(nameof(rewardToAnimate), rewardToAnimate, null);
            }

            // The callback runs on a fire-and-forget timer of RewardOnMapAnimationDuration, not on
            // sequence completion. For boosters it fires before the extra 0.25 s fade ends, and
            // for crystals before the 0.4 s delayed count-up.
            DelayCallbackTrigger(onCompleteAction).Forget();
        }

        /// <summary>
        /// Reuses the single CrystalFlyVFXObject, so a second crystal reward started mid-flight
        /// restarts the same object and doesn't spawn a new one. On completion the object is reset
        /// and hidden, and the count-up effect is played.
        /// </summary>
        private void PlayCrystalRewardFly(Vector3 globalStartPos, int rewardCount)
        {
            var endPosition = m_commonViewModel.CrystalCounterPosition.GetComponent<RectTransform>().position;
            var fxRect = m_commonViewModel.CrystalFlyVFXObject.GetComponent<RectTransform>();

            m_commonViewModel.CrystalFlyVFXObject.SetActive(true);
            // The start is written to anchoredPosition, while the end is read from the counter's
            // world position and passed to DOPath.
            fxRect.anchoredPosition = globalStartPos;

            var path = GenerateCrystalFlyPath(globalStartPos, endPosition);
            
            var sequence = DOTween.Sequence();
            sequence.SetAutoKill(true);
            sequence.SetEase(Ease.Linear);
            
            // CubicBezier with the three-point path gives one curve to the counter, with two
            // control points. Locking Z keeps the effect in the UI plane.
            sequence.Append(fxRect.DOPath(path, m_commonViewModel.RewardOnMapAnimationDuration, PathType.CubicBezier)
                .SetOptions(AxisConstraint.Z, AxisConstraint.None));
            
            sequence.Join(fxRect.DORotate(new Vector3(0, 0, 720), m_commonViewModel.RewardOnMapAnimationDuration, RotateMode.FastBeyond360));
             
            sequence.OnComplete(() =>
            {
                // The start position is restored before hiding, so the object is already in place
                // for its next activation.
                fxRect.anchoredPosition = globalStartPos;
                m_commonViewModel.CrystalFlyVFXObject.SetActive(false);
                PlayCrystalAddFXAnimation(rewardCount);
            });
        }

        /// <summary>
        /// Same flight as the crystal path, using the energy object and GenerateEnergyFlyPath.
        /// Completion only resets and hides the object; no counter effect is triggered here.
        /// </summary>
        private void PlayEnergyRewardFly(Vector3 globalStartPos)
        {
            var endPosition = m_commonViewModel.EnergyCounterPosition.GetComponent<RectTransform>().position;
            var fxRect = m_commonViewModel.EnergyFlyVFXObject.GetComponent<RectTransform>();

            m_commonViewModel.EnergyFlyVFXObject.SetActive(true);
            fxRect.anchoredPosition = globalStartPos;

            var path = GenerateEnergyFlyPath(globalStartPos, endPosition);

            var sequence = DOTween.Sequence();
            
            sequence.SetAutoKill(true);
            sequence.SetEase(Ease.Linear);
            
            sequence.Append(fxRect.DOPath(path, m_commonViewModel.RewardOnMapAnimationDuration, PathType.CubicBezier)
                .SetOptions(AxisConstraint.Z, AxisConstraint.None));
            
            sequence.Join(fxRect.DORotate(new Vector3(0, 0, 720), m_commonViewModel.RewardOnMapAnimationDuration, RotateMode.FastBeyond360));

            sequence.OnComplete(() =>
            {
                fxRect.anchoredPosition = globalStartPos;
                m_commonViewModel.EnergyFlyVFXObject.SetActive(false);
            });
        }

        /// <summary>
        /// Booster flight also swaps the sprite, shrinks the icon from 80x80 to 35x35 during the
        /// flight, then fades it out over 0.25 s.
        /// </summary>
        private void PlayBoosterRewardFly(Vector3 globalStartPos, Sprite image)
        {
            var endPosition = m_commonViewModel.BoosterPosition.transform.GetComponent<RectTransform>().position;    
            var fxRect = m_commonViewModel.BoosterFlyVFXObject.GetComponent<RectTransform>();
            var fxImage = m_commonViewModel.BoosterFlyVFXObject.GetComponent<Image>();

            fxImage.sprite = image;
            // Size and colour are reset on every start because the previous run ended at 35x35
            // with alpha 0. Without this, a second booster would fly in small and invisible.
            fxRect.sizeDelta = new Vector2(80, 80);
            fxImage.color = Color.white;

            m_commonViewModel.BoosterFlyVFXObject.SetActive(true);
            fxRect.anchoredPosition = globalStartPos;

            var path = GenerateBoosterFlyPath(globalStartPos, endPosition);

            var sequence = DOTween.Sequence();
            sequence.SetAutoKill(true);
            sequence.SetEase(Ease.Linear);

            sequence.Append(fxRect.DOPath(path, m_commonViewModel.RewardOnMapAnimationDuration, PathType.CubicBezier)
                .SetOptions(AxisConstraint.Z, AxisConstraint.None));
            
            sequence.Join(fxRect.DORotate(new Vector3(0, 0, 720), m_commonViewModel.RewardOnMapAnimationDuration, RotateMode.FastBeyond360));
            sequence.Join(fxRect.DOSizeDelta(new Vector2(35, 35), m_commonViewModel.RewardOnMapAnimationDuration));
            
            sequence.Append(fxImage.DOFade(0, 0.25f));

            sequence.OnComplete(() =>
            {
                fxRect.anchoredPosition = globalStartPos;
                m_commonViewModel.BoosterFlyVFXObject.SetActive(false);
            });
        }

        /// <summary>
        /// Uses UniTask.Delay for the wait, independent of any DOTween sequence, so killing a
        /// sequence does not cancel the callback.
        /// </summary>
        private async UniTask DelayCallbackTrigger(Action onDelayEnd)
        {
            await UniTask.Delay(TimeSpan.FromSeconds(m_commonViewModel.RewardOnMapAnimationDuration));

            onDelayEnd?.Invoke();
        }

        /// <summary>
        /// DOTween's CubicBezier path reads its points as waypoint, control 1, control 2, so index
        /// 0 is the end point and indices 1 and 2 bend the curve. Example: start (0,0), end (10,10)
        /// gives controls (3,3) and (7,7), each shifted by -1 on both axes to (2,2) and (6,6).
        /// </summary>
        private Vector3[] GenerateCrystalFlyPath(Vector3 startPosition, Vector3 endPosition)
        {
            var p1 = startPosition;
            p1.z = 0;

            var p3 = endPosition;
            p3.z = 0;
            
            var path = new Vector3[3];

            var p2 = Vector3.Lerp(p1, p3, 0.3f);
            var p4 = Vector3.Lerp(p1, p3, 0.7f);

            p2.x -= 1;
            p2.y -= 1;
            p2.z = 0;

            p4.x -= 1;
            p4.y -= 1;
            p4.z = 0;

            path.SetValue(p3, 0);
            path.SetValue(p2, 1);
            path.SetValue(p4, 2);

            return path;
        }

        /// <summary>
        /// Both control points get an absolute x of 1 and keep their lerped y. Example: start
        /// (0,0), end (10,10) gives controls (1,3) and (1,7), which pulls the curve toward x = 1
        /// whatever the start and end are.
        /// </summary>
        private Vector3[] GenerateEnergyFlyPath(Vector3 startPosition, Vector3 endPosition)
        {
            var p1 = startPosition;
            p1.z = 0;

            var p3 = endPosition;
            p3.z = 0;

            var path = new Vector3[3];

            var p2 = Vector3.Lerp(p1, p3, 0.3f);
            var p4 = Vector3.Lerp(p1, p3, 0.7f);

            p2.x = 1;
            p2.z = 0;

            p4.x = 1;
            p4.z = 0;

            path.SetValue(p3, 0);
            path.SetValue(p2, 1);
            path.SetValue(p4, 2);

            return path;
        }

        /// <summary>
        /// Mixes the two patterns: the first control gets an absolute x of 1, and the second is
        /// shifted by -1 on x. Example: start (0,0), end (10,10) gives controls (1,3) and (6,7).
        /// </summary>
        private Vector3[] GenerateBoosterFlyPath(Vector3 startPosition, Vector3 endPosition)
        {
            var p1 = startPosition;
            p1.z = 0;

            var p3 = endPosition;
            p3.z = 0;

            var path = new Vector3[3];

            var p2 = Vector3.Lerp(p1, p3, 0.3f);
            var p4 = Vector3.Lerp(p1, p3, 0.7f);

            p2.x = 1;
            p2.z = 0;

            p4.x -= 1;
            p4.z = 0;

            path.SetValue(p3, 0);
            path.SetValue(p2, 1);
            path.SetValue(p4, 2);

            return path;
        }
    }
}
