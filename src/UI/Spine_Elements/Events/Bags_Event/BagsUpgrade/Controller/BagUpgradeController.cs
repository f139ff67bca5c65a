/*
 * Drives a Spine bag preview that switches skins as the bag upgrades. The constructor shows the
 * holder object, builds the animation service on the model's skeleton and subscribes to the
 * skeleton's animation events, and Dispose reverses those steps. TriggerNewAnimation picks what to
 * play. The idle case swaps the skin at once. The update case only records the target index; the
 * skin changes later, when the clip fires the model's skin-swap event. The two stored indices are
 * the state that these calls and the event handler share.
 */
using System;
using Assets.Scripts.System.Tools.SpineTools;
using DG.Tweening;
using Spine;
using UI.Spine_Elements.Events.Bags_Event.BagsUpgrade.Model;

namespace UI.Spine_Elements.Events.Bags_Event.BagsUpgrade.Controller
{
    public class BagUpgradeController
    {
        private readonly BagUpgradeModel m_bagUpgradeModel;

        private UISpineAnimationService m_uiSpineAnimationService;
        private EventData            m_skinSwapEventData;

        private int       m_currentStateIndex;
        private int       m_upgradeStateIndex;
        private Sequence  m_updateAnimationSequence;

        /// <summary>
        /// Order matters: RegisterService reads AnimatedSkeleton from the model, so the model must
        /// already be stored in m_bagUpgradeModel.
        /// </summary>
        public BagUpgradeController(BagUpgradeModel bagUpgradeModel)
        {
            m_bagUpgradeModel = bagUpgradeModel;
            m_bagUpgradeModel.BagsAnimationHolder.SetActive(true);

            RegisterService();
        }

        public void TriggerNewAnimation(BagPreviewAnimationType animationType, int currentStateIndex)
        {
            // The Idle case stores the index in m_currentStateIndex, but the Update case stores it
            // in m_upgradeStateIndex. Only m_upgradeStateIndex is read when the skin-swap event
            // arrives. Bounce plays its clip without touching either index or the skin.
            switch (animationType)
            {
                case BagPreviewAnimationType.Idle:
                    m_currentStateIndex = currentStateIndex;
                    SetCurrentAnimationSkin(m_currentStateIndex);
                    m_uiSpineAnimationService.SetAnimation(m_bagUpgradeModel.ChangeIdleAnimationClip, false);
                    break;
                case BagPreviewAnimationType.Update:
                    m_upgradeStateIndex = currentStateIndex;
                    TriggerUpdateAnimationWithDelay();
                    break;
                case BagPreviewAnimationType.Bounce:
                    m_uiSpineAnimationService.SetAnimation(m_bagUpgradeModel.BounceAnimationClip, false);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(animationType), animationType, null);
            }
        }

        /// <summary>
        /// Builds a DOTween sequence whose only step is a callback that starts the change clip
        /// without looping. The new skin is not set here; it is set when that clip raises the
        /// skin-swap event.
        /// </summary>
        private void TriggerUpdateAnimationWithDelay()
        {
            m_updateAnimationSequence = DOTween.Sequence();
            
            m_updateAnimationSequence.AppendCallback(() =>
            {
                m_uiSpineAnimationService.SetAnimation(m_bagUpgradeModel.ChangeAnimationClip, false);
            });
        }

        public void Dispose()
        {
            // The skeleton's Event handler is removed here, so after Dispose later skin-swap
            // events no longer change the skin.
            m_bagUpgradeModel?.BagsAnimationHolder.SetActive(false);
            m_updateAnimationSequence.Kill();
            
            DisposeEvent();
        }

        private void RegisterService()
        {
            m_uiSpineAnimationService = new UISpineAnimationService(m_bagUpgradeModel.AnimatedSkeleton);
            InitializeEvent();
        }

        private void InitializeEvent()
        {
            // Looks up the EventData once by the model's event name. Incoming events are then
            // matched against this reference instead of comparing names on every event.
            m_skinSwapEventData = m_bagUpgradeModel.AnimatedSkeleton.Skeleton.Data.FindEvent(m_bagUpgradeModel.SkinSwapEventName);
            m_bagUpgradeModel.AnimatedSkeleton.AnimationState.Event += OnUserDefinedEvent;
        }
        
        private void DisposeEvent()
        {
            m_bagUpgradeModel.AnimatedSkeleton.AnimationState.Event -= OnUserDefinedEvent;
        }

        /// <summary>
        /// Reacts only to the skin-swap event and ignores every other user event. It applies the
        /// index stored by the last Update request; for example, Update with index 2 then event
        /// yields the Bag02 skin.
        /// </summary>
        private void OnUserDefinedEvent(TrackEntry trackEntry, Spine.Event e)
        {
            if (e.Data != m_skinSwapEventData)
            {
                return;
            }
            
            SetCurrentAnimationSkin(m_upgradeStateIndex);
        }
        
        /// <summary>
        /// Indices 0 to 5 map to the model's six skin names. Any other value, including negatives,
        /// falls back to the default skin: index 7 shows the same skin as index 0.
        /// </summary>
        private void SetCurrentAnimationSkin(int index)
        {
            switch (index)
            {
                case 0:
                    m_uiSpineAnimationService.SetAnimationSkin(m_bagUpgradeModel.DefaultBagSkinName);
                    break;
                case 1:
                    m_uiSpineAnimationService.SetAnimationSkin(m_bagUpgradeModel.Bag01SkinName);
                    break;
                case 2:
                    m_uiSpineAnimationService.SetAnimationSkin(m_bagUpgradeModel.Bag02SkinName);
                    break;
                case 3:
                    m_uiSpineAnimationService.SetAnimationSkin(m_bagUpgradeModel.Bag03SkinName);
                    break;
                case 4:
                    m_uiSpineAnimationService.SetAnimationSkin(m_bagUpgradeModel.Bag04SkinName);
                    break;
                case 5:
                    m_uiSpineAnimationService.SetAnimationSkin(m_bagUpgradeModel.Bag05SkinName);
                    break;
                default:
                    m_uiSpineAnimationService.SetAnimationSkin(m_bagUpgradeModel.DefaultBagSkinName);
                    break;
            }
        }
    }
}
