/*
 * Builds and runs a shop window with energy, crystal and boost tabs, driving a view model that
 * SetModel must supply before any other call. DisplayWindowContent activates the tab named in the
 * runtime data, tints the background from the first special event, refreshes the counters and
 * fills the tab. Each tab is filled by instantiating offer prefabs into vertical containers under
 * ElementsParent and recording them in m_instants and m_verts. UnloadTab destroys them and empties
 * both lists so the next build runs again. A staggered fade-in sets m_fadeinInProgress, which
 * blocks closing and tab switching until it ends, and particle flights animate the energy and
 * crystal counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.EnergyCountHandler;
using Assets.Scripts.UI.Window.FirstPurchaseOffer.Data;
using Assets.Scripts.UI.Window.ShopWindow.RuntimeData;
using Assets.Scripts.UI.Window.ShopWindow.ViewModel;
using static Assets.Scripts.UI.Window.ShopWindow.ShopWindow;
using Assets.Scripts.Core.SpecialEvent.Events;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
using Console = Assets.Scripts.System.Application.Console;

namespace Assets.Scripts.UI.Window.ShopWindow.Mediator
{
    public class ShopMediator : IShopMediator
    {
        /// <summary>
        /// Placeholder text that OnFirstPurchaseOfferTimerTick shows once one second or less
        /// remains.
        /// </summary>
        private const string END_TIME_TEXT = "--:--";

        /// <summary>
        /// Seconds the energy particle takes to travel its path; the tween uses SetUpdate(true), so
        /// it runs on unscaled time and keeps moving when Time.timeScale is 0.
        /// </summary>
        private const float ENERGY_PARTICLE_FLY_DURATION = 0.8f;

        private readonly EventHolder m_eventHolder;
        private readonly GlobalConst m_globalConst;
        /// <summary>
        /// Read only for the current profile's crystal count, both for the counter text and as the
        /// target of the crystal count-up.
        /// </summary>
        private readonly DataBaseHolder m_dataBaseHolder;
        /// <summary>
        /// Holds the tab to show (TabType), whether that tab opens at full size (OpenFullSize), and
        /// a one-shot action run when the window is closed.
        /// </summary>
        private readonly ShopRuntimeData m_runtimeData;

        /// <summary>
        /// Every shop element created by the current tab, in creation order; StartFadeInShopEffect
        /// animates them in this order and UnloadTab destroys them.
        /// </summary>
        private readonly List<IShopWindowElement> m_instants = new List<IShopWindowElement>();

        /// <summary>
        /// Containers created by the current tab; a non-empty list is the guard that makes the Init
        /// methods keep existing content instead of building a second copy.
        /// </summary>
        private readonly List<Transform> m_verts = new List<Transform>();

        /// <summary>
        /// Particles started by FlyingEnergy and FlyingCristals; entries may already be destroyed
        /// by their own tween's OnComplete, which is why the cleanup loop checks for null.
        /// </summary>
        private readonly List<ParticleSystem> m_animatedParticles = new List<ParticleSystem>();
        /// <summary>
        /// Bar width the energy animation scales by value divided by MaxEnergy.
        /// </summary>
        private readonly float m_currentEnergyBarWidth = 116.0f;

        /// <summary>
        /// Flight tweens only; DisableAnim kills these. The fade-in sequence and its per-element
        /// tweens are never added here.
        /// </summary>
        private readonly List<Tween> m_tweens = new List<Tween>();

        /// <summary>
        /// Assigned by SetModel with an as-cast, so a model that is not an IShopViewModel leaves
        /// this null and every later member access throws NullReferenceException.
        /// </summary>
        private IShopViewModel m_viewModel;

        private float m_scaleFactor;

        private HorizontalLayoutGroup m_hLayout;
        /// <summary>
        /// True from the start of StartFadeInShopEffect until its sequence's last callback; while
        /// set, close, tab clicks and the energy-changed notification after a purchase are skipped.
        /// </summary>
        private bool m_fadeinInProgress;

        /// <summary>
        /// Handle of the latest crystal count-up coroutine, kept so StopAndDestroyAllParticles can
        /// stop it; a second flight overwrites it, and only DisableAnim's StopAllCoroutines stops
        /// the earlier one.
        /// </summary>
        private Coroutine m_flyingCrystalRoutine;

        /// <summary>
        /// Only stores shared services; the view model arrives later through SetModel, so no method
        /// here may run before that call.
        /// </summary>
        public ShopMediator(EventHolder eventHolder, GlobalConst globalConst, DataBaseHolder dataBaseHolder,
            ShopRuntimeData runtimeData)
        {
            m_eventHolder = eventHolder;
            m_globalConst = globalConst;
            m_dataBaseHolder = dataBaseHolder;
            m_runtimeData = runtimeData;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IShopViewModel;
        }

        /// <summary>
        /// Called each time the window is shown for m_runtimeData.TabType. It selects the tab,
        /// picks the background, refreshes both counters and fills the tab. Filling does nothing
        /// while m_verts still holds content from a previous build.
        /// </summary>
        public void DisplayWindowContent()
        {
            // Diagnostic log only; the result does not affect what is shown.
            Console.LOG("Net Reachable = " + ApplicationContainer.Instance.ApplicationController.IsNetworkReachable());

            DeselectAllTabs();

            SelectTab(m_runtimeData.TabType);

            // Only the first entry of the current events list decides the background. Halloween
            // gets its sprite at white with alpha 150 of 255, New Year a tiled sprite with the
            // same tint, and any other event or no event gets no sprite and a black tint with
            // alpha 60.
            if (ApplicationContainer.Instance.SpecialEventsHolder.GetCurrentEventsList().Count > 0)
            {
                if (ApplicationContainer.Instance.SpecialEventsHolder.GetCurrentEventsList()[0].eventType ==
                    SpecialEventType.Halloween)
                {
                    m_viewModel.PanelBlock.sprite = m_viewModel.HalloweenBack;
                    m_viewModel.PanelBlock.color = new Color32(255, 255, 255, 150);
                }
                else if (ApplicationContainer.Instance.SpecialEventsHolder.GetCurrentEventsList()[0].eventType ==
                         SpecialEventType.NewYear)
                {
                    m_viewModel.PanelBlock.sprite = m_viewModel.NewYearTil;
                    m_viewModel.PanelBlock.type = Image.Type.Tiled;
                    // A multiplier of 2 changes how large each tile of the New Year sprite is
                    // drawn across the tiled panel.
                    m_viewModel.PanelBlock.pixelsPerUnitMultiplier = 2;
                    m_viewModel.PanelBlock.color = new Color32(255, 255, 255, 150);
                }
                else
                {
                    m_viewModel.PanelBlock.sprite = null;
                    m_viewModel.PanelBlock.color = new Color32(0, 0, 0, 60);
                }
            }
            else
            {
                m_viewModel.PanelBlock.sprite = null;
                m_viewModel.PanelBlock.color = new Color32(0, 0, 0, 60);
            }

            // Counters are refreshed before the tab is filled, so they show current values even
            // when the tab content is kept from an earlier build.
            UpdateCounters();

            // Only the three listed tabs build content. The energy tab has a single layout, so
            // OpenFullSize is passed only to the boost and crystal tabs.
            switch (m_runtimeData.TabType)
            {
                case ShopWindowTab.BoostTab:
                    InitBoostTab(m_runtimeData.OpenFullSize);
                    break;
                case ShopWindowTab.CrystalTab:
                    InitCrystalTab(m_runtimeData.OpenFullSize);
                    break;
                case ShopWindowTab.EnergyTab:
                    InitEnergyTab();
                    break;
            }
        }

        #region Shop general

        /// <summary>
        /// Particles are destroyed before the fade-in check, so a click during the fade-in removes
        /// flights but leaves the window open. Otherwise the window is closed and the one-shot
        /// close action runs once, then is cleared so it can't run a second time.
        /// </summary>
        public void OnCloseButtonClick()
        {
            StopAndDestroyAllParticles();

            if (m_fadeinInProgress)
            {
                return;
            }

            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);

            m_runtimeData.OnCloseWindowAction?.Invoke();
            m_runtimeData.OnCloseWindowAction = null;
        }

        /// <summary>
        /// Passed as the purchase callback to every paid offer element. It always closes the window
        /// if it still exists and runs the one-shot close action. It raises OnEnergyValueChanged
        /// only when no fade-in is running.
        /// </summary>
        public void OnOfferPurchasedAction()
        {
            StopAndDestroyAllParticles();

            // Unity's overloaded null check, so a window object that has already been destroyed
            // also skips the close.
            if (m_viewModel.ThisWindow != null)
            {
                m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);

                m_runtimeData.OnCloseWindowAction?.Invoke();
                m_runtimeData.OnCloseWindowAction = null;
            }

            if (m_fadeinInProgress)
            {
                return;
            }

            m_eventHolder.OnEnergyValueChanged();
        }

        /// <summary>
        /// Closes the window without invoking or clearing OnCloseWindowAction, unlike
        /// OnCloseButtonClick.
        /// </summary>
        public void OnWOFButtonClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }

        /// <summary>
        /// Animations stop first, so coroutines on the window and flight tweens can't touch
        /// elements that UnloadTab is about to destroy. After that the energy count handler is
        /// disposed.
        /// </summary>
        public void CloseWindow()
        {
            DisableAnim();
            UnloadTab();
            m_viewModel.EnergyUpdateCountHandler.Dispose();
        }

        /// <summary>
        /// Destroys every element and container of the current tab. Clearing both lists at the end
        /// resets the m_verts guard, so the next Init call builds fresh content.
        /// </summary>
        public void UnloadTab()
        {
            // Object.Destroy takes effect at the end of the frame, so destroying elements and then
            // their parent containers in the same frame removes each object once.
            for (var index = m_instants.Count - 1; index >= 0; index--)
            {
                Object.Destroy(m_instants[index].gameObject);
            }

            for (var index = m_verts.Count - 1; index >= 0; index--)
            {
                Object.Destroy(m_verts[index].gameObject);
            }

            // StopAllCoroutines inside DisableAnim also ends a running energy counter animation
            // before its onFinish, so OnEnergyValueChanged is not raised for it.
            DisableAnim();
            StopAndDestroyAllParticles();

            m_instants.Clear();
            m_verts.Clear();
        }

        #endregion

        #region Tabs 

        /// <summary>
        /// List.Find returns the first tab model with the matching type; if none matches, reading
        /// TabObject throws, so every ShopWindowTab used must have a model.
        /// </summary>
        private void SelectTab(ShopWindowTab newTab)
        {
            DeselectAllTabs();
            m_viewModel.ShopTabModels.Find(it => it.TabType == newTab).TabObject.SetActive(true);
        }

        /// <summary>
        /// Hides every tab object; SelectTab calls this first, so exactly the found tab stays
        /// active.
        /// </summary>
        private void DeselectAllTabs()
        {
            foreach (var tab in m_viewModel.ShopTabModels)
            {
                tab.TabObject.SetActive(false);
            }
        }

        #endregion

        /// <summary>
        /// Collapses ElementsParent's width to 0 while keeping its height. It then sets the pivot:
        /// left-top for full size or on iPad, middle for the compact layout elsewhere. The result
        /// is the same however often it runs, which matters because the fade-in calls it once per
        /// element.
        /// </summary>
        private void ReInitializeShopContent(bool isFullSize)
        {
            var scroll = m_viewModel.ElementsParent.sizeDelta;
            // The Vector3 converts implicitly back to the Vector2 sizeDelta, dropping z.
            scroll = new Vector3(0, scroll.y);
            m_viewModel.ElementsParent.sizeDelta = scroll;

            if (isFullSize)
            {
                m_viewModel.ElementsParent.SetLeftTopPivot();
            }
            else
            {
                if (ApplicationContainer.Instance.IsIpad)
                {
                    m_viewModel.ElementsParent.SetLeftTopPivot();
                }
                else
                {
                    m_viewModel.ElementsParent.SetMiddlePivot();
                }
            }
        }

        /// <summary>
        /// Reopens the shop through the event holder. The boost tab reopens as boost, and every
        /// other tab, energy included, reopens as crystal. The collapse button is shown only by the
        /// full-size crystal and boost layouts.
        /// </summary>
        public void OnCollapseTabButtonClick()
        {
            if (m_runtimeData.TabType == ShopWindowTab.BoostTab)
            {
                m_eventHolder.ShowShopWindow(ShopWindowTab.BoostTab);
            }
            else
            {
                m_eventHolder.ShowShopWindow(ShopWindowTab.CrystalTab);
            }
        }

        /// <summary>
        /// Public so purchase handling elsewhere can refresh both counters without rebuilding the
        /// tab.
        /// </summary>
        public void UpdateCounters()
        {
            UpdateCrystalCount();
            UpdateEnergyCount();
        }

        public void SwitchShopCloseButtonStatus(bool isInteractable)
        {
            m_viewModel.CloseButton.interactable = isInteractable;
        }

        /// <summary>
        /// Opens the single-ticket first purchase offer that matches the current tab; the energy
        /// tab has no matching offer and does nothing.
        /// </summary>
        public void OnFirstPurchaseButtonClick()
        {
            if (m_runtimeData.TabType == ShopWindowTab.BoostTab)
            {
                ApplicationContainer.Instance.EventHolder.ShowFirstPurchaseOfferWindow(
                    FirstPurchaseOfferShowType.SingleBoosterTicket);
            }
            else if (m_runtimeData.TabType == ShopWindowTab.CrystalTab)
            {
                ApplicationContainer.Instance.EventHolder.ShowFirstPurchaseOfferWindow(
                    FirstPurchaseOfferShowType.SingleCrystalTicket);
            }
        }

        #region Energy

        /// <summary>
        /// Ignored when the energy tab is already shown or the fade-in is running, so a rebuild
        /// can't start in the middle of an animation.
        /// </summary>
        public void OnEnergyTabClick()
        {
            if (m_runtimeData.TabType != ShopWindowTab.EnergyTab && !m_fadeinInProgress)
            {
                m_eventHolder.ShowShopWindow(ShopWindowTab.EnergyTab);
            }
        }

        /// <summary>
        /// Builds a new EnergyCounterModel from the view's bar, text and infinity sign, and
        /// re-initializes the handler with it on every call. It is also called when an energy
        /// flight lands.
        /// </summary>
        private void UpdateEnergyCount()
        {
            var model = new EnergyCounterModel(
                m_viewModel.EnergyFillRect,
                m_viewModel.EnergyCount,
                m_viewModel.InfinityEnergySign);

            m_viewModel.EnergyUpdateCountHandler.Initialize(model);
            m_viewModel.EnergyUpdateCountHandler.UpdateEnergyCount();
        }

        /// <summary>
        /// Hides the first purchase ribbon and timer (null type) before the guard, so they are
        /// hidden even when content is kept. The layout is four containers: the alchemist pack, the
        /// free energy offer, small packs 1 and 3, then small packs 2 and 4.
        /// </summary>
        private void InitEnergyTab()
        {
            SetupFirstPurchaseOffer(null);

            if (m_verts.Count > 0)
            {
                return;
            }

            // The energy tab has no full-size variant, so it always shows exit and never the
            // collapse button.
            m_viewModel.ButtonExit.gameObject.SetActive(true);
            m_viewModel.ButtonCollapsTab.gameObject.SetActive(false);

            var currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
            m_verts.Add(currentContainer);

            var exclusive = Object.Instantiate(m_viewModel.AlchemistPackPrefab, currentContainer);
            exclusive.Initialize(ShopWindowElementType.AlchemistPack, OnOfferPurchasedAction);
            m_instants.Add(exclusive);

            currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
            m_verts.Add(currentContainer);

            var freeAd = Object.Instantiate(m_viewModel.BigFreeEnergyPrefab, currentContainer);
            // The free energy element gets no purchase callback, so using it does not close the
            // window through OnOfferPurchasedAction.
            freeAd.Initialize(ShopWindowElementType.FreeEnergy, null);
            m_instants.Add(freeAd);

            currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
            m_verts.Add(currentContainer);

            var current = Object.Instantiate(m_viewModel.SmallEnergyOfferPrefab, currentContainer);
            current.Initialize(ShopWindowElementType.Small_EnergyPack_1, OnOfferPurchasedAction);
            m_instants.Add(current);

            current = Object.Instantiate(m_viewModel.SmallEnergyOfferPrefab, currentContainer);
            current.Initialize(ShopWindowElementType.Small_EnergyPack_3, OnOfferPurchasedAction);
            m_instants.Add(current);

            currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
            m_verts.Add(currentContainer);

            current = Object.Instantiate(m_viewModel.SmallEnergyOfferPrefab, currentContainer);
            current.Initialize(ShopWindowElementType.Small_EnergyPack_2, OnOfferPurchasedAction);
            m_instants.Add(current);

            current = Object.Instantiate(m_viewModel.SmallEnergyOfferPrefab, currentContainer);
            current.Initialize(ShopWindowElementType.Small_EnergyPack_4, OnOfferPurchasedAction);
            m_instants.Add(current);

            // Six elements here: callbacks fire every 0.0625 s, the last at 0.375 s, and input
            // unlocks at 0.375 + 0.5 = 0.875 s.
            StartFadeInShopEffect(false);
        }

        /// <summary>
        /// Runs a one-second counter animation as a coroutine on the window and raises
        /// OnEnergyValueChanged when it ends. DisableAnim's StopAllCoroutines cancels it, and then
        /// the event is not raised.
        /// </summary>
        public void PlayShopEnergyCounterAnimation(float startValue, float finishValue)
        {
            m_viewModel.ThisWindow.StartCoroutine(
                EnergyDecreaceAnimation(m_viewModel.EnergyFillRect, m_viewModel.EnergyFillImage, m_viewModel.EnergyCount,
                    startValue,
                    finishValue, 1f, m_eventHolder.OnEnergyValueChanged));
        }

        public Transform GetEnergyCounterTransform()
        {
            return m_viewModel.EnergyCount.transform;
        }

        /// <summary>
        /// Interpolates from startValue to finishValue with the Sinus ease, redrawing the bar,
        /// counter text and pulse each frame. When movingTime exceeds duration it calls onFinish.
        /// The last frame drawn has t of at most 1, so the text may stop just short of the rounded
        /// finishValue.
        /// </summary>
        private IEnumerator EnergyDecreaceAnimation(RectTransform imageRect, Image currentImage,
            TextMeshProUGUI counter, float startValue,
            float finishValue,
            float duration,
            Action onFinish)
        {
            float movingTime = 0;
            while (movingTime <= duration)
            {
                var t = movingTime / duration;
                var heightLerp = Mathf.Lerp(startValue, finishValue, Sinus(t));
                // Width is written only while the interpolated value is at most 1. For example, a
                // value of 0.5 with MaxEnergy 5 gives 116 * 0.5 / 5 = 11.6.
                if (heightLerp <= 1)
                {
                    imageRect.sizeDelta = new Vector2(
                        m_currentEnergyBarWidth * (heightLerp /
                                                   ApplicationContainer.Instance.EnergyController.MaxEnergy),
                        imageRect.sizeDelta.y);
                }

                // The value is rounded for display, e.g. 3.6 with MaxEnergy 5 shows "4/5".
                counter.text =
                    $"{Mathf.Round(heightLerp).ToString()}/{ApplicationContainer.Instance.EnergyController.MaxEnergy}";

                // The pulse in 0..1 grows the counter up to 1.3 times its size and dims all four
                // image color channels, alpha included, down to 0.8.
                var pulsation = SinusPulsation(t);
                counter.transform.localScale = Vector3.one + Vector3.one * 0.3f * pulsation;
                currentImage.color = Vector4.one - Vector4.one * 0.2f * pulsation;

                // Scaled Time.deltaTime, unlike the DOTween flights: with Time.timeScale at 0 this
                // animation stops advancing.
                movingTime += Time.deltaTime;
                yield return null;
            }

            onFinish?.Invoke();
        }

        /// <summary>
        /// Loads the particle prefab from the Resources path in GlobalConst and places it under the
        /// UI effects root. If the instance has no ParticleSystem, it returns without animating.
        /// </summary>
        public void FlyingEnergy(Vector3 startPosition)
        {
            Object.Instantiate(Resources.Load(m_globalConst.ENERGY_FLY_PARTICLE_PATH) as GameObject,
                    ApplicationContainer.Instance.UIController.Effects)
                .TryGetComponent<ParticleSystem>(
                    out var currentParticle);

            if (currentParticle == null)
            {
                return;
            }

            currentParticle.transform.position = startPosition;
            currentParticle.Play();

            m_animatedParticles.Add(currentParticle);

            // For a CubicBezier path DOTween takes the first point as the end waypoint and the
            // next two as control points. The particle therefore starts at startPosition and lands
            // on the energy counter.
            var path = new Vector3[]
            {
                m_viewModel.EnergyCount.transform.position,
                startPosition,
                Vector3.left
            };

            // When the flight ends the particle stops, the energy counter is rebuilt from the
            // handler, and the particle object is destroyed. Its list entry then reads as null
            // through Unity's overloaded comparison.
            var tween = currentParticle.transform.DOPath(
                    path, ENERGY_PARTICLE_FLY_DURATION,
                    PathType.CubicBezier, PathMode.Full3D, resolution: 10)
                .SetEase(Ease.Linear).SetUpdate(true)
                .SetRecyclable(true)
                .OnComplete(() =>
                {
                    currentParticle.Stop();
                    UpdateEnergyCount();
                    Object.Destroy(currentParticle.gameObject);
                });

            // Kept so DisableAnim can kill it; Kill(false) skips OnComplete, so a killed flight
            // neither refreshes the counter nor destroys its particle. StopAndDestroyAllParticles
            // removes the particle.
            m_tweens.Add(tween);
        }

        #endregion

        #region Crystals tab

        /// <summary>
        /// Switches to the crystal tab only from the boost or energy tab and only after the
        /// fade-in. Both branches make the same ShowShopWindow call with a no-op action.
        /// </summary>
        public void OnCrystalTabClick()
        {
            if (!m_fadeinInProgress)
            {
                if (m_runtimeData.TabType == ShopWindowTab.BoostTab)
                {
                    m_eventHolder.ShowShopWindow(ShopWindowTab.CrystalTab, false, () => { }, false);
                }
                else if (m_runtimeData.TabType == ShopWindowTab.EnergyTab)
                {
                    m_eventHolder.ShowShopWindow(ShopWindowTab.CrystalTab, false, () => { }, false);
                }
            }
        }

        /// <summary>
        /// The list is indexed only when it has an entry (IsAnyEventActive reads the build's flags, and
        /// the list stays empty while no event is on). Only the first event can switch the tab to the
        /// New Year layout.
        /// </summary>
        private void InitCrystalTab(bool fullsize)
        {
            // Content already built is kept, and the fade-in is not replayed.
            if (m_verts.Count > 0)
            {
                return;
            }

            if (ApplicationContainer.Instance.SpecialEventsHolder.IsAnyEventActive &&
                ApplicationContainer.Instance.SpecialEventsHolder.GetCurrentEventsList().Count > 0 &&
                ApplicationContainer.Instance.SpecialEventsHolder.GetCurrentEventsList()[0].eventType ==
                SpecialEventType.NewYear)
            {
                SetUpNewYearCrystalView(fullsize);
            }
            else
            {
                SetUpRegularCrystalView(fullsize);
            }
        }

        /// <summary>
        /// Full size has ten containers and 13 elements: the Santa pack, six big packs from
        /// Archmage down to Beginner, then small packs 1–6 in pairs. Compact has five containers
        /// and 7 elements and ends with a show-more element. This view never calls
        /// SetupFirstPurchaseOffer, so the ribbon and timer keep whatever state they had.
        /// </summary>
        private void SetUpNewYearCrystalView(bool fullsize)
        {
            if (fullsize)
            {
                m_viewModel.ButtonCollapsTab.gameObject.SetActive(true);
                m_viewModel.ButtonExit.gameObject.SetActive(false);

                Transform currentContainer = null;
                IShopWindowElement exclusive = null;

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(m_viewModel.NewYearOfferPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.SantaPack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(m_viewModel.BigCrystalExclusivePrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.ArchmagePack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(m_viewModel.BigCrystalExclusivePrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.MasterPack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(m_viewModel.BigCrystalExclusivePrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.ExpertPack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(m_viewModel.BigCrystalExclusivePrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.AdeptPack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(m_viewModel.BigCrystalExclusivePrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.ApprenticePack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(m_viewModel.BigCrystalExclusivePrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.BeginnerPack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(m_viewModel.SmallSrystalOfferPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_CrystalPack_1, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                exclusive = Object.Instantiate(m_viewModel.SmallSrystalOfferPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_CrystalPack_2, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(m_viewModel.SmallSrystalOfferPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_CrystalPack_3, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                exclusive = Object.Instantiate(m_viewModel.SmallSrystalOfferPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_CrystalPack_4, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(m_viewModel.SmallSrystalOfferPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_CrystalPack_5,
                    OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                exclusive = Object.Instantiate(m_viewModel.SmallSrystalOfferPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_CrystalPack_6,
                    OnOfferPurchasedAction);
                m_instants.Add(exclusive);
            }
            else
            {
                m_viewModel.ButtonCollapsTab.gameObject.SetActive(false);
                m_viewModel.ButtonExit.gameObject.SetActive(true);

                Transform currentContainer = null;
                IShopWindowElement exclusive = null;

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(m_viewModel.NewYearOfferPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.SantaPack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(m_viewModel.BigCrystalExclusivePrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.ArchmagePack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(m_viewModel.BigCrystalExclusivePrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.BeginnerPack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(m_viewModel.SmallSrystalOfferPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_CrystalPack_1, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                exclusive = Object.Instantiate(m_viewModel.SmallSrystalOfferPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_CrystalPack_2, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(m_viewModel.SmallSrystalOfferPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_CrystalPack_3, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                exclusive = Object.Instantiate(m_viewModel.SmallShowMorePrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_ExpandCrystalTab, null);
                m_instants.Add(exclusive);
            }

            // With 13 full-size elements the fade-in locks input for 13 * 0.0625 + 0.5 = 1.3125 s;
            // with 7 compact ones, for 0.9375 s.
            StartFadeInShopEffect(fullsize);
        }

        /// <summary>
        /// Refreshes the first purchase ribbon before the guard, so its state is current even when
        /// content is kept. Its result picks the X3 prefabs while the crystal offer is active and
        /// the regular prefabs otherwise. Full size: six big packs from Beginner up to Archmage,
        /// then small packs 1–6 in pairs, nine containers and 12 elements.
        /// </summary>
        private void SetUpRegularCrystalView(bool fullsize)
        {
            var showForwardCoupons = SetupFirstPurchaseOffer(FirstPurchaseOfferType.Crystals);

            if (m_verts.Count > 0)
            {
                return;
            }

            SmallCrystalShopWindowElement smallCrystalPrefab = null;
            BigCrystalExclusiveShopWindowElement bigCrystalPrefab = null;

            if (showForwardCoupons)
            {
                smallCrystalPrefab = m_viewModel.X3SmallSrystalOfferPrefab;
                bigCrystalPrefab = m_viewModel.X3BigCrystalExclusivePrefab;
            }
            else
            {
                smallCrystalPrefab = m_viewModel.SmallSrystalOfferPrefab;
                bigCrystalPrefab = m_viewModel.BigCrystalExclusivePrefab;
            }

            if (fullsize)
            {
                m_viewModel.ButtonCollapsTab.gameObject.SetActive(true);
                m_viewModel.ButtonExit.gameObject.SetActive(false);

                Transform currentContainer = null;
                IShopWindowElement exclusive = null;

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(bigCrystalPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.BeginnerPack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(bigCrystalPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.ApprenticePack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(bigCrystalPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.AdeptPack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(bigCrystalPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.ExpertPack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(bigCrystalPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.MasterPack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(bigCrystalPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.ArchmagePack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(smallCrystalPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_CrystalPack_1, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                exclusive = Object.Instantiate(smallCrystalPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_CrystalPack_2, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(smallCrystalPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_CrystalPack_3, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                exclusive = Object.Instantiate(smallCrystalPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_CrystalPack_4, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(smallCrystalPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_CrystalPack_5,
                    OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                exclusive = Object.Instantiate(smallCrystalPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_CrystalPack_6,
                    OnOfferPurchasedAction);
                m_instants.Add(exclusive);
            }
            else
            {
                // Compact layout: Beginner, Adept and Archmage, then small packs 1 and 2, then
                // small pack 3 with the show-more element, five containers and 7 elements.
                m_viewModel.ButtonCollapsTab.gameObject.SetActive(false);
                m_viewModel.ButtonExit.gameObject.SetActive(true);

                Transform currentContainer = null;
                IShopWindowElement exclusive = null;

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(bigCrystalPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.BeginnerPack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(bigCrystalPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.AdeptPack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(bigCrystalPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.ArchmagePack, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(smallCrystalPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_CrystalPack_1, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                exclusive = Object.Instantiate(smallCrystalPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_CrystalPack_2, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                exclusive = Object.Instantiate(smallCrystalPrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_CrystalPack_3, OnOfferPurchasedAction);
                m_instants.Add(exclusive);

                // The show-more element always uses the regular prefab and has no purchase
                // callback, whichever prefab set was chosen above.
                exclusive = Object.Instantiate(m_viewModel.SmallShowMorePrefab, currentContainer);
                exclusive.Initialize(ShopWindowElementType.Small_ExpandCrystalTab, null);
                m_instants.Add(exclusive);
            }

            StartFadeInShopEffect(fullsize);
        }

        /// <summary>
        /// Counter text comes straight from the current profile. FlyingCristals later parses this
        /// text back into a number, so it must stay plain digits.
        /// </summary>
        private void UpdateCrystalCount()
        {
            m_viewModel.CrystalCount.text = m_dataBaseHolder.Profiles.CurrentProfile.CristalCount.ToString();
        }

        /// <summary>
        /// The crystal particle starts at the crystal counter, under the window's own transform,
        /// and flies for one second on unscaled time toward endPosition. It travels the opposite
        /// way from FlyingEnergy.
        /// </summary>
        public void FlyingCristals(Vector3 endPosition)
        {
            var cristal = (GameObject) Resources.Load("Prefabs/FX/FlyingCrystalObject");
            var particle = Object.Instantiate(cristal, m_viewModel.ThisWindow.gameObject.transform)
                .GetComponent<ParticleSystem>();
            particle.transform.position = m_viewModel.CrystalCount.transform.position;
            particle.Play();

            m_animatedParticles.Add(particle);

            // Same three-point CubicBezier layout as FlyingEnergy: endPosition is the waypoint,
            // and the counter position and Vector3.left are the control points.
            var path = new Vector3[]
            {
                endPosition,
                particle.transform.position,
                Vector3.left
            };

            var tween = particle.transform.DOPath(path, 1, PathType.CubicBezier, PathMode.Full3D, resolution: 10)
                .SetEase(Ease.Linear).SetUpdate(true)
                .OnComplete(() =>
                {
                    particle.Stop();
                    // The count-up starts from whatever the counter shows and climbs to the
                    // profile's count. float.Parse throws if the text is not a number.
                    var scoreStart = float.Parse(m_viewModel.CrystalCount.text);
                    m_flyingCrystalRoutine = m_viewModel.ThisWindow.StartCoroutine(ScoreAnimation(
                        m_viewModel.CrystalCount, scoreStart,
                        m_dataBaseHolder.Profiles.CurrentProfile.CristalCount));
                    Object.Destroy(particle.gameObject);
                });

            m_tweens.Add(tween);
        }

        #endregion

        /// <summary>
        /// Reacts only to offers that are no longer active. If the crystal or boost offer has ended
        /// while its tab is shown, it calls ShowShopWindow again for that tab. Active offers and
        /// the energy tab are left untouched.
        /// </summary>
        public void UpdateShopElementsForFirstCoupons()
        {
            var isForwardCrystals =
                ApplicationContainer.Instance.FirstPurchaseOfferController.IsOfferActive(
                    FirstPurchaseOfferType.Crystals);
            var isForwardBoosters =
                ApplicationContainer.Instance.FirstPurchaseOfferController.IsOfferActive(
                    FirstPurchaseOfferType.Boosters);

            if (!isForwardCrystals && m_runtimeData.TabType == ShopWindowTab.CrystalTab)
            {
                m_eventHolder.ShowShopWindow(ShopWindowTab.CrystalTab, false, null, false);
            }

            if (!isForwardBoosters && m_runtimeData.TabType == ShopWindowTab.BoostTab)
            {
                m_eventHolder.ShowShopWindow(ShopWindowTab.BoostTab, false, null, false);
            }
        }

        #region Boosters

        /// <summary>
        /// Ignored when the boost tab is already shown or the fade-in is running.
        /// </summary>
        public void OnBoostTabClick()
        {
            if (m_runtimeData.TabType != ShopWindowTab.BoostTab && !m_fadeinInProgress)
            {
                m_eventHolder.ShowShopWindow(ShopWindowTab.BoostTab);
            }
        }

        /// <summary>
        /// Hides the first purchase ribbon (null type) before the guard. The bundle always comes
        /// first in its own container. The config experiment flag is read once per build and picks
        /// 3X sizes when on, 5X and 10X when off.
        /// </summary>
        private void InitBoostTab(bool fullsize)
        {
            SetupFirstPurchaseOffer(null);

            if (m_verts.Count > 0)
            {
                return;
            }

            var currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
            m_verts.Add(currentContainer);
            IShopWindowElement exclusive = Object.Instantiate(m_viewModel.BigBoostExclusivePrefab, currentContainer);
            exclusive.Initialize(ShopWindowElementType.BoostBundle, OnOfferPurchasedAction);
            m_instants.Add(exclusive);

            var config = ApplicationContainer.Instance.FeatureConfigManager.Config;
            bool isExperimentActive = config.IsBoosterSettingsExperimentActive;

            // Full size: seven containers, each holding two sizes of one boost, so the tab has 8
            // containers and 15 elements and a fade-in of 15 * 0.0625 + 0.5 = 1.4375 s.
            if (fullsize)
            {
                m_viewModel.ButtonCollapsTab.gameObject.SetActive(true);
                m_viewModel.ButtonExit.gameObject.SetActive(false);

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);

                if (isExperimentActive)
                {
                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_3X_Hint, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_Hint, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);
                }
                else
                {
                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_Hint, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_10X_Hint, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);
                }

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                
                if (isExperimentActive)
                {
                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_3X_TimeFreeze, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_TimeFreeze, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);
                }
                else
                {
                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_TimeFreeze, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_10X_TimeFreeze, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);
                }

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                
                if (isExperimentActive)
                {
                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_3X_LineHint, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_LineHint, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);
                }
                else
                {
                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_LineHint, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_10X_LineHint, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);
                }

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                
                if (isExperimentActive)
                {
                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_3X_DoubleScore, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_DoubleScore, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);
                }
                else
                {
                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_DoubleScore, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_10X_DoubleScore, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);
                }

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                
                if (isExperimentActive)
                {
                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_3X_AddTime, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_AddTime, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);
                }
                else
                {
                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_AddTime, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_10X_AddTime, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);
                }

                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);
                
                if (isExperimentActive)
                {
                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_3X_Magnet, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_Magnet, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);
                }
                else
                {
                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_Magnet, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_10X_Magnet, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);
                }


                currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                m_verts.Add(currentContainer);

                if (isExperimentActive)
                {
                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_3X_Wildcard, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_Wildcard, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);
                }
                else
                {
                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_Wildcard, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_10X_Wildcard, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);
                }
            }
            else
            {
                // Compact: one size per boost (3X with the experiment, else 5X), paired as
                // Hint/AddTime, TimeFreeze/Magnet, LineHint/Wildcard, then DoubleScore with the
                // show-more element. That gives 5 containers and 9 elements.
                m_viewModel.ButtonCollapsTab.gameObject.SetActive(false);
                m_viewModel.ButtonExit.gameObject.SetActive(true);

                if (isExperimentActive)
                {
                    currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                    m_verts.Add(currentContainer);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_3X_Hint, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_3X_AddTime, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                    m_verts.Add(currentContainer);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_3X_TimeFreeze, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_3X_Magnet, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                    m_verts.Add(currentContainer);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_3X_LineHint, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_3X_Wildcard, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                    m_verts.Add(currentContainer);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_3X_DoubleScore, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallShowMorePrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_ExpandBoostTab, null);
                    m_instants.Add(exclusive);
                }
                else
                {
                    currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                    m_verts.Add(currentContainer);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_Hint, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_AddTime, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                    m_verts.Add(currentContainer);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_TimeFreeze, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_Magnet, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                    m_verts.Add(currentContainer);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_LineHint, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_Wildcard, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    currentContainer = Object.Instantiate(m_viewModel.ShopVerticalLayout, m_viewModel.ElementsParent);
                    m_verts.Add(currentContainer);

                    exclusive = Object.Instantiate(m_viewModel.SmallBoostOfferPrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_5X_DoubleScore, OnOfferPurchasedAction);
                    m_instants.Add(exclusive);

                    exclusive = Object.Instantiate(m_viewModel.SmallShowMorePrefab, currentContainer);
                    exclusive.Initialize(ShopWindowElementType.Small_ExpandBoostTab, null);
                    m_instants.Add(exclusive);
                }
            }

            StartFadeInShopEffect(fullsize);
        }

        #endregion

        #region First purchase offer

        /// <summary>
        /// Shows the ribbon and timer plate only when a type is given and its offer is active, and
        /// returns that state. With null it always hides them and returns false. The ribbon text is
        /// "x" plus the offer's coefficient, e.g. 3 gives "x3". type.Value is read only when
        /// isOfferActive is true, which needs HasValue.
        /// </summary>
        private bool SetupFirstPurchaseOffer(FirstPurchaseOfferType? type)
        {
            bool isOfferActive = false;

            if (type.HasValue)
            {
                isOfferActive = ApplicationContainer.Instance.FirstPurchaseOfferController.IsOfferActive(type.Value);
            }

            m_viewModel.FirstPurchaseOfferRibbon.SetActive(isOfferActive);
            m_viewModel.FirstPurchaseOfferTimerPlate.SetActive(isOfferActive);

            if (isOfferActive)
            {
                m_viewModel.FirstPurchaseOfferRibbonText.text =
                    $"x{ApplicationContainer.Instance.FirstPurchaseOfferController.GetMultiplyCoefficient(type.Value)}";
            }

            return isOfferActive;
        }

        /// <summary>
        /// While more than one second remains, the whole seconds are formatted (90.7 s is passed as
        /// 90). At one second or less, including exactly 1.0, it shows the end placeholder and
        /// hides the ribbon and plate. The tab content is not rebuilt here.
        /// </summary>
        public void OnFirstPurchaseOfferTimerTick(TimeSpan span)
        {
            if (span.TotalSeconds > 1)
            {
                m_viewModel.FirstPurchaseOfferTimerText.text = Fmt.FmtInterval((int) span.TotalSeconds, false, true);
            }
            else
            {
                m_viewModel.FirstPurchaseOfferTimerText.text = END_TIME_TEXT;

                m_viewModel.FirstPurchaseOfferRibbon.SetActive(false);
                m_viewModel.FirstPurchaseOfferTimerPlate.SetActive(false);
            }
        }

        #endregion

        #region Effects

        /// <summary>
        /// StopAllCoroutines ends every coroutine on the window, including the energy animation and
        /// crystal count-ups. Flight tweens are killed without completing, so their OnComplete
        /// callbacks don't run. The fade-in sequence is not killed here, so its final callback can
        /// still clear m_fadeinInProgress.
        /// </summary>
        private void DisableAnim()
        {
            m_viewModel.ThisWindow.StopAllCoroutines();
            foreach (var tween in m_tweens)
            {
                tween.Kill(false);
            }

            m_tweens.Clear();
        }

        /// <summary>
        /// Each element is shrunk to half scale at once. After a further 0.0625 s, its callback
        /// sets alpha 0 and starts a 0.5 s fade to 1 with an elastic scale to 1. Until its turn, an
        /// element shows at half scale with its earlier alpha. Example: 7 elements fire at 0.0625
        /// to 0.4375 s and the flag clears at 0.9375 s. The sequence runs on unscaled time.
        /// </summary>
        private void StartFadeInShopEffect(bool isFullScreen)
        {
            m_fadeinInProgress = true;
            var sequence = DOTween.Sequence();
            sequence.SetRecyclable(true);
            sequence.SetUpdate(true);
            for (var infoLine = 0; infoLine < m_instants.Count; infoLine++)
            {
                ReInitializeShopContent(isFullScreen);
                m_instants[infoLine].gameObject.transform.localScale = Vector3.one * 0.5f;

                sequence.AppendInterval(0.0625f);
                // The loop variable is copied per iteration so each callback animates its own
                // element; the callbacks run later, when infoLine has reached m_instants.Count.
                var itemIndex = infoLine;
                sequence.AppendCallback(() =>
                {
                    m_instants[itemIndex].GetCanvasGroup().alpha = 0;

                    FadeCanvasGroup(m_instants[itemIndex].GetCanvasGroup(), 1f, 0.5f);
                    AnimateElementScale(m_instants[itemIndex].gameObject.transform, 1f, 0.5f);
                });
            }

            sequence.AppendInterval(0.5f);
            sequence.AppendCallback(() => { m_fadeinInProgress = false; });
        }

        /// <summary>
        /// Unscaled and recyclable; the returned tween is not stored, so DisableAnim does not kill
        /// it.
        /// </summary>
        private Tween FadeCanvasGroup(CanvasGroup target, float endValue, float duration)
        {
            return target.DOFade(endValue, duration).SetUpdate(true).SetRecyclable(true);
        }

        /// <summary>
        /// OutElastic overshoots past the end scale and settles on it; Amplitude and Period from
        /// the view model set how far and how often it swings.
        /// </summary>
        private Tween AnimateElementScale(Transform target, float endValue, float duration)
        {
            return target.DOScale(endValue, duration).SetEase(Ease.OutElastic, m_viewModel.Amplitude, m_viewModel.Period)
                .SetUpdate(true).SetRecyclable(true);
        }

        /// <summary>
        /// Half-cosine ease from 0 to 1: t = 0 gives 0, t = 0.5 gives 0.5, t = 1 gives 1, slow at
        /// both ends.
        /// </summary>
        private float Sinus(float t)
        {
            return (Mathf.Cos(t * Mathf.PI - Mathf.PI) + 1) / 2;
        }

        /// <summary>
        /// Three pulses over t in 0..1: 0 at t = 0, peak 1 at t = 1/6, 1/2 and 5/6, and back to 0
        /// at t = 1/3, 2/3 and 1.
        /// </summary>
        private float SinusPulsation(float t)
        {
            return (Mathf.Cos(t * 6 * Mathf.PI - Mathf.PI) + 1) / 2;
        }

        /// <summary>
        /// Counts up by one per scaled second, e.g. from 100 to 103 takes about three seconds. If
        /// end is not above start, the loop is skipped and the end value is written at once.
        /// </summary>
        private IEnumerator ScoreAnimation(TextMeshProUGUI field, float start, float end)
        {
            var current = start;
            const float speed = 1f;
            while (current < end)
            {
                current += Time.deltaTime * speed;
                field.text = Mathf.RoundToInt(current).ToString();
                yield return null;
            }

            field.text = Mathf.RoundToInt(end).ToString();
        }

        /// <summary>
        /// Destroys every tracked particle that still exists and clears the list, then stops the
        /// latest crystal count-up if one is running. The null check skips particles already
        /// destroyed by their own flight's OnComplete.
        /// </summary>
        private void StopAndDestroyAllParticles()
        {
            for (var i = 0; i < m_animatedParticles.Count; i++)
            {
                if (m_animatedParticles[i] != null)
                {
                    Object.Destroy(m_animatedParticles[i].gameObject);
                }
            }

            m_animatedParticles.Clear();

            if (m_flyingCrystalRoutine != null)
            {
                m_viewModel.ThisWindow.StopCoroutine(m_flyingCrystalRoutine);
                m_flyingCrystalRoutine = null;
            }
        }

        #endregion
    }
}
