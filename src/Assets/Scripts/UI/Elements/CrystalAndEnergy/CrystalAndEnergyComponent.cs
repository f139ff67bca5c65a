/*
 * Drives the energy plate of a UI element and its "energy added" animations. Start picks the
 * regular or royal plate from RoyalClubController.IsOfferSubscribed and subscribes two handlers on
 * ApplicationContainer's EventHolder; OnDestroy removes them. When m_isInGamePlacement is set,
 * each event starts a fire-and-forget chain. The chain waits for the popup sequence to end, waits
 * a delay, and spawns a particle that spins and flies to the energy counter. After a second delay
 * it plays the glow and raises EventHolder.OnEnergyValueChanged. The royal chain also cross-fades
 * the regular plate out and the royal plate in.
 */
using Assets.Scripts.System.Application;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Elements.CrystalAndEnergy
{
    public sealed class CrystalAndEnergyComponent : MonoBehaviour
    {
        [Header("Animation Settings")]
        [SerializeField] private float m_beforeEnergyAnimationDelay = 0.45f;
        /// <summary>
        /// Seconds between spawning the flying energy and starting the glow; the glow follows this
        /// value, not the end of the flight tween, whose length comes from
        /// GlobalConst.CRYSTAL_FLY_ANIMATION_DURATION.
        /// </summary>
        [SerializeField] private float m_flyingEnergyDelay = 0.65f;
        [SerializeField] private float m_fadeAnimationDuration = 0.65f;

        [Header("Energy Part")]
        [SerializeField] private bool m_isInGamePlacement = false;
        [SerializeField] private CanvasGroup m_energyRegularPlateFrontCanvasGroup;
        [SerializeField] private CanvasGroup m_energyRoyalPlateFrontCanvasGroup;
        [SerializeField] private Transform m_energyCounterPosition;
        [SerializeField] private GameObject m_animatedEnergyPrefab;
        [SerializeField] private GameObject m_energyGlowEffect;
        [SerializeField] private ParticleSystem m_energyGlowParticleEffect;


        private void Start()
        {
            RegisterEvents();
            CheckRoyalEnergyViewSet();
        }

        private void OnDestroy()
        {
            DeRegisterEvents();
        }

        private void RegisterEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnTriggerRoyalEnergyOnMapEvent += DelayRoyalEnergyChangeAnimation;
            ApplicationContainer.Instance.EventHolder.OnPlayMapEnergyUpdateAnimationEvent += PlayEnergyAddOnMapAnimation;
        }

        private void DeRegisterEvents()
        {
            // Returns early when the container instance is already null, so destroying this object
            // after it is gone does not throw.
            if (ApplicationContainer.Instance == null)
            {
                return;
            }

            ApplicationContainer.Instance.EventHolder.OnTriggerRoyalEnergyOnMapEvent -= DelayRoyalEnergyChangeAnimation;
            ApplicationContainer.Instance.EventHolder.OnPlayMapEnergyUpdateAnimationEvent -= PlayEnergyAddOnMapAnimation;
        }

        private void PlayEnergyAddOnMapAnimation()
        {
            if (m_isInGamePlacement)
            {
                TriggerAwaitRegularEnergyVFX().Forget();
            }
        }

        private async UniTask TriggerAwaitRegularEnergyVFX()
        {
            // WaitWhile polls every frame; the regular path holds until no popup sequence is
            // active and UIController.PoolWindowNew is empty, and only then starts its delays.
            await UniTask.WaitWhile(() => ApplicationContainer.Instance.PopupQueueController.IsPopupSequenceActive);
            await UniTask.WaitWhile(() => ApplicationContainer.Instance.UIController.PoolWindowNew.Count > 0);
            await DelayRegularFrameChange();
        }

        private async UniTask DelayRegularFrameChange()
        {
            // With the default values the particle spawns 0.45 s after the waits end, and the glow
            // and value event follow at 0.45 + 0.65 = 1.1 s.
            await UniTask.Delay(TimeSpan.FromSeconds(m_beforeEnergyAnimationDelay));
            PlayFlyingEnergy();
            await UniTask.Delay(TimeSpan.FromSeconds(m_flyingEnergyDelay));
            PlayEnergyVFX();
            // In the regular path the value event is raised after the glow starts; the royal path
            // raises it before the glow.
            ApplicationContainer.Instance.EventHolder.OnEnergyValueChanged();
        }

        private void PlayEnergyVFX()
        {
            m_energyGlowEffect.SetActive(true);
            m_energyGlowParticleEffect.Play();
        }

        private void PlayFlyingEnergy()
        {
            // Each call creates a new instance under UIController.Effects at the world origin, so
            // overlapping events produce several particles at once.
            var flyingParticle = Instantiate(m_animatedEnergyPrefab, Vector3.zero, Quaternion.identity,
                ApplicationContainer.Instance.UIController.Effects).GetComponent<ParticleSystem>();

            flyingParticle.transform.position = Vector3.zero;
            flyingParticle.Play();
            var sequence = DOTween.Sequence();
            sequence.SetAutoKill(true);
            // The 720 degrees with FastBeyond360 give two full turns, not a reduced angle; the
            // Join below runs the move over the same duration at the same time.
            sequence.Append(flyingParticle.transform.DORotate(new Vector3(0, 0, 720), ApplicationContainer.Instance.GlobalConst.CRYSTAL_FLY_ANIMATION_DURATION, RotateMode.FastBeyond360));
            sequence.Join(flyingParticle.transform.DOMove(m_energyCounterPosition.transform.position, ApplicationContainer.Instance.GlobalConst.CRYSTAL_FLY_ANIMATION_DURATION));
            // Runs after both the spin and the move finish, then stops and destroys the spawned
            // instance.
            sequence.AppendCallback(() =>
            {
                flyingParticle.Stop();
                Destroy(flyingParticle.gameObject);
            });
        }

        private void DelayRoyalEnergyChangeAnimation()
        {
            if (m_isInGamePlacement)
            {
                TriggerAwaitRoyalEnergyVFX().Forget();
            }
        }

        private void CheckRoyalEnergyViewSet()
        {
            // The initial plate is set by alpha at once with no fade; only the royal event path
            // animates the switch.
            if (ApplicationContainer.Instance.RoyalClubController.IsOfferSubscribed())
            {
                SetEnergyRoyalView();
            }
            else
            {
                SetEnergyRegularView();
            }
        }

        private void SetEnergyRegularView()
        {
            m_energyRegularPlateFrontCanvasGroup.alpha = 1;
            m_energyRoyalPlateFrontCanvasGroup.alpha = 0;
        }

        private void SetEnergyRoyalView()
        {
            m_energyRoyalPlateFrontCanvasGroup.alpha = 1;
            m_energyRegularPlateFrontCanvasGroup.alpha = 0;
        }

        private async UniTask TriggerAwaitRoyalEnergyVFX()
        {
            await UniTask.WaitWhile(() => ApplicationContainer.Instance.PopupQueueController.IsPopupSequenceActive);
            await DelayRoyalFrameChange();
        }

        private async UniTask DelayRoyalFrameChange()
        {
            await UniTask.Delay(TimeSpan.FromSeconds(m_beforeEnergyAnimationDelay));
            PlayFlyingEnergy();
            await UniTask.Delay(TimeSpan.FromSeconds(m_flyingEnergyDelay));
            // Unlike the regular path, the royal path checks PoolWindowNew only after the flight
            // delay, so the particle can fly while that pool is not empty.
            await UniTask.WaitWhile(() => ApplicationContainer.Instance.UIController.PoolWindowNew.Count > 0);
            ApplicationContainer.Instance.EventHolder.OnEnergyValueChanged();
            PlayEnergyVFX();
            // Cross-fades the plates over m_fadeAnimationDuration, 0.65 s by default, whatever
            // plate was showing before.
            PlayFadeChangeAnimation();
        }

        private void PlayFadeChangeAnimation()
        {
            m_energyRegularPlateFrontCanvasGroup.DOFade(0, m_fadeAnimationDuration).SetAutoKill(true);
            m_energyRoyalPlateFrontCanvasGroup.DOFade(1, m_fadeAnimationDuration).SetAutoKill(true);
        }
    }
}
