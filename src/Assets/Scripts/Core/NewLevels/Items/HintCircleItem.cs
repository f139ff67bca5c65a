/*
 * A timed hint marker that scales itself to a target and plays a Spine show clip, then loops an
 * idle clip. Each Initialize variant subscribes to the item-match event, sets the scale, starts
 * the animation when the object is active, and schedules its own destruction after
 * CIRCLEHINT_DURATION. A match hides the marker early and clears the bot boost flag. OnDestroy
 * undoes the setup: it restores dragging on heap levels, clears the boost flag, stops the
 * animation, unsubscribes and raises the hint-boost-finished event. Every path needs a
 * BotDataModel, because OnDestroy and OnItemsMatch write to it.
 */
using System.Collections;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using Spine.Unity;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.Core.NewLevels.Items
{
    public class HintCircleItem : MonoBehaviour
    {
        [SerializeField] private SkeletonAnimation m_hintAnimator;

        [SerializeField] private AnimationReferenceAsset m_hintIdleAnimClip;
        [SerializeField] private AnimationReferenceAsset m_hintShowAnimClip;

        private LevelItem m_levelItem;
        private Vector3 m_scale = Vector3.one;
        /// <summary>
        /// Cached in Awake; SetScale writes through it.
        /// </summary>
        private Transform m_hintTransform;
        private Coroutine m_hintAnimationRoutine;
        private BotDataModel m_botDataModel;
        private LevelDataModel m_levelDataModel;

        /// <summary>
        /// Fixed uniform scales for the card, big-small and memories variants, plus multipliers
        /// applied to an item's collider extents in Initialize.
        /// </summary>
        private const float DEFAULT_CARD_SCALE = 4.2f;
        private const float DEFAULT_BIG_SMALL_SCALE = 4f;
        private const float DEFAULT_MEMORIES_SCALE = 4f;
        private const float COLLIDER_SCALE_MULTIPLICATION = 2.4f;
        private const float IPAD_SCALE_MULTIPLICATION = 2.8f;
        private const float HALVES_COLLIDER_SCALE_MULTIPLICATION = 2.2f;
        private const float IPAD_HALVES_SCALE_MULTIPLICATION = 2.3f;

        private void Awake()
        {
            m_hintTransform = transform;
        }

        public void InitializeCardSpot(BotDataModel botDataModel)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemsMatchEvent += OnItemsMatch;

            m_botDataModel = botDataModel;

            SetScale(DEFAULT_CARD_SCALE);

            // Coroutines cannot start on an inactive object, so the animation only plays when the
            // hint is active in the hierarchy.
            if (gameObject.activeInHierarchy)
            {
                m_hintAnimationRoutine = StartCoroutine(HintAnimationRoutine());
            }

            // The delayed Destroy sets the hint's lifetime, and OnDestroy then cleans up.
            Destroy(gameObject, Singleton<ApplicationContainer>.Instance.GlobalConst.CIRCLEHINT_DURATION);
        }

        public void InitializeBigSmall(BotDataModel botDataModel)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemsMatchEvent += OnItemsMatch;

            m_botDataModel = botDataModel;

            SetScale(DEFAULT_BIG_SMALL_SCALE);

            if (gameObject.activeInHierarchy)
            {
                m_hintAnimationRoutine = StartCoroutine(HintAnimationRoutine());
            }

            Destroy(gameObject, Singleton<ApplicationContainer>.Instance.GlobalConst.CIRCLEHINT_DURATION);
        }

        public void InitializeMemories(BotDataModel botDataModel)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemsMatchEvent += OnItemsMatch;

            m_botDataModel = botDataModel;
            SetScale(DEFAULT_MEMORIES_SCALE);

            if (gameObject.activeInHierarchy)
            {
                m_hintAnimationRoutine = StartCoroutine(HintAnimationRoutine());
            }

            Destroy(gameObject, Singleton<ApplicationContainer>.Instance.GlobalConst.CIRCLEHINT_DURATION);
        }

        /// <summary>
        /// Sizes the marker from the target item's collider extents. It also keeps the item and
        /// level model so OnDestroy can restore dragging on heap levels.
        /// </summary>
        public void Initialize(LevelItem levelItem, BotDataModel botDataModel, LevelDataModel levelDataModel)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemsMatchEvent += OnItemsMatch;

            m_botDataModel = botDataModel;
            m_levelItem = levelItem;
            m_levelDataModel = levelDataModel;

            float modificator = 0;

            if (levelItem.IsHalves)
            {
                modificator = Singleton<ApplicationContainer>.Instance.IsIpad
                    ? IPAD_HALVES_SCALE_MULTIPLICATION
                    : HALVES_COLLIDER_SCALE_MULTIPLICATION;
            }
            else
            {
                modificator = Singleton<ApplicationContainer>.Instance.IsIpad
                    ? IPAD_SCALE_MULTIPLICATION
                    : COLLIDER_SCALE_MULTIPLICATION;
            }

            // Uses the larger half-extent times the multiplier. For example, extents (0.5, 0.8) on
            // a non-iPad, non-halves item give 0.8 × 2.4 = 1.92.
            float scalingValue = Mathf.Max(m_levelItem.ColliderOffset.x, m_levelItem.ColliderOffset.y) * modificator;
            SetScale(scalingValue);

            if (gameObject.activeInHierarchy)
            {
                m_hintAnimationRoutine = StartCoroutine(HintAnimationRoutine());
            }

            Destroy(gameObject, Singleton<ApplicationContainer>.Instance.GlobalConst.CIRCLEHINT_DURATION);
        }

        /// <summary>
        /// m_levelDataModel and m_levelItem are only set by Initialize, so the other variants skip
        /// the drag restore.
        /// </summary>
        private void OnDestroy()
        {
            if (m_levelDataModel != null && m_levelDataModel.IsHeap && m_levelItem != null)
            {
                m_levelItem.IsDrugeble = true;
            }

            // Assumes an Initialize variant has set m_botDataModel.
            m_botDataModel.IsBoostActive = false;
            DeactivateRoutine();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemsMatchEvent -= OnItemsMatch;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetHintBoostAnimationFinish();
        }

        private void SetScale(float targetScale)
        {
            m_scale = new Vector3(targetScale, targetScale, targetScale);
            m_hintTransform.localScale = m_scale;
        }

        private IEnumerator HintAnimationRoutine()
        {
            // Waiting for the track entry to complete holds the idle loop until the show clip completes.
            yield return new WaitForSpineAnimationComplete(m_hintAnimator.AnimationState.SetAnimation(0, m_hintShowAnimClip, false));
            m_hintAnimator.AnimationState.SetAnimation(0, m_hintIdleAnimClip, true);
        }

        private void DeactivateRoutine()
        {
            if (m_hintAnimationRoutine == null)
            {
                return;
            }

            StopCoroutine(m_hintAnimationRoutine);
        }

        /// <summary>
        /// Any match, whatever its key, hides this hint and ends the boost. The object is
        /// deactivated rather than destroyed.
        /// </summary>
        private void OnItemsMatch(int key)
        {
            DeactivateRoutine();
            m_botDataModel.IsBoostActive = false;
            gameObject.SetActive(false);
        }

        public class FactoryHintCircleItem : PlaceholderFactory<HintCircleItem>
        {
        }
    }
}
