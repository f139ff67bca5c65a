/*
 * Drives the flower-upgrade preview skeleton in three modes. The constructor activates the holder,
 * creates the animation service, resolves the skin-swap event by name and subscribes to animation
 * events. Idle applies the skin at once and loops the change-idle clip on track 0. Update stores a
 * target index and starts the change clip from a DOTween sequence; when that clip emits the
 * skin-swap event, the handler applies the stored skin and loops change-idle on track 1. Dispose
 * hides the holder, unsubscribes and kills the sequence.
 */
using System;
using Assets.Scripts.System.Tools.SpineTools;
using Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersUpgrade.Model;
using DG.Tweening;
using Spine;
using Event = Spine.Event;

namespace Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersUpgrade.Controller
{
	public class FlowerUpgradeController
	{
		private readonly FlowerUpgradeModel m_flowerUpgradeModel;

		private UISpineAnimationService m_uiSpineAnimationService;
		/// <summary>
		/// This is resolved once in InitializeEvent and compared by reference in the handler.
		/// Spine's FindEvent returns null for an unknown name, and in that case no event matches.
		/// </summary>
		private EventData m_skinSwapEventData;

		private int m_currentStateIndex;
		/// <summary>
		/// Set by Update and applied later, when the skin-swap event fires. The Idle index, by
		/// contrast, is applied immediately.
		/// </summary>
		private int m_upgradeStateIndex;
		private Sequence m_updateAnimationSequence;

		//constructor
		public FlowerUpgradeController(FlowerUpgradeModel flowerUpgradeModel)
		{
			m_flowerUpgradeModel = flowerUpgradeModel;

			m_flowerUpgradeModel.FlowersAnimationHolder.SetActive(true);

			RegisterService();
		}

	
		public void TriggerNewAnimation(FlowerPreviewAnimationType animationType, int currentStateIndex)
		{
			switch (animationType)
			{
				case FlowerPreviewAnimationType.Idle:
					m_currentStateIndex = currentStateIndex;

					SetCurrentAnimationSkin(m_currentStateIndex);
					m_uiSpineAnimationService.SetAnimation(0, m_flowerUpgradeModel.ChangeIdleAnimationClip, true);
					break;
				case FlowerPreviewAnimationType.Update:
					m_upgradeStateIndex = currentStateIndex;
					// The skin is not changed here; it changes only when the change clip reaches
					// its skin-swap event.
					TriggerUpdateAnimationWithDelay();
					break;
				case FlowerPreviewAnimationType.Bounce:
					// Bounce plays once on track 0 while change-idle loops on track 1 underneath
					// it.
					m_uiSpineAnimationService.SetAnimation(0, m_flowerUpgradeModel.BounceAnimationClip, false);
					m_uiSpineAnimationService.SetAnimation(1, m_flowerUpgradeModel.ChangeIdleAnimationClip, true);
					break;
				default:
					// Enum values without a case throw instead of being ignored.
					throw new ArgumentOutOfRangeException(nameof(animationType), animationType, null);
			}
		}

		private void TriggerUpdateAnimationWithDelay()
		{
			m_updateAnimationSequence = DOTween.Sequence();
			// The sequence holds only this callback, so the change clip starts on the sequence's
			// first tween update rather than inside this call.
			m_updateAnimationSequence.AppendCallback(() => { m_uiSpineAnimationService.SetAnimation(m_flowerUpgradeModel.ChangeAnimationClip, false); });
		}

		public void Dispose()
		{
			// The null check covers only the model. The skeleton is still used by DisposeEvent on
			// the next line.
			m_flowerUpgradeModel?.FlowersAnimationHolder.SetActive(false);

			DisposeEvent();
			DisposeDoTween();
		}

		private void RegisterService()
		{
			m_uiSpineAnimationService = new UISpineAnimationService(m_flowerUpgradeModel.AnimatedSkeleton);
			InitializeEvent();
		}

		private void InitializeEvent()
		{
			m_skinSwapEventData = m_flowerUpgradeModel.AnimatedSkeleton.Skeleton.Data.FindEvent(m_flowerUpgradeModel.SkinSwapEventName);
			m_flowerUpgradeModel.AnimatedSkeleton.AnimationState.Event += OnUserDefinedEvent;
		}

		private void DisposeEvent()
		{
			m_flowerUpgradeModel.AnimatedSkeleton.AnimationState.Event -= OnUserDefinedEvent;
		}

		private void DisposeDoTween()
		{
			m_updateAnimationSequence.Kill();
		}

		private void OnUserDefinedEvent(TrackEntry trackEntry, Event e)
		{
			// Other user events from the skeleton, if any, are ignored.
			if (e.Data != m_skinSwapEventData)
			{
				return;
			}

			// Applies the index stored by the last Update call. It is 0, the default skin, if
			// Update was never called.
			SetCurrentAnimationSkin(m_upgradeStateIndex);
		}

		private void SetCurrentAnimationSkin(int index)
		{
			// Indexes 0 to 3 select Flower_0 to Flower_3; any other value uses the default skin.
			switch (index)
			{
				case 0:
					m_uiSpineAnimationService.SetAnimationSkin(m_flowerUpgradeModel.DefaultFlowerSkinName);
					break;
				case 1:
					m_uiSpineAnimationService.SetAnimationSkin(m_flowerUpgradeModel.Flower01SkinName);
					break;
				case 2:
					m_uiSpineAnimationService.SetAnimationSkin(m_flowerUpgradeModel.Flower02SkinName);
					break;
				case 3:
					m_uiSpineAnimationService.SetAnimationSkin(m_flowerUpgradeModel.Flower03SkinName);
					break;
				default:
					m_uiSpineAnimationService.SetAnimationSkin(m_flowerUpgradeModel.DefaultFlowerSkinName);
					break;
			}
			
			// The service resets the skin only after the new skin name is set. Change-idle is then
			// restarted as a loop on track 1.
			m_uiSpineAnimationService.ResetAnimationSkin();
			m_uiSpineAnimationService.SetAnimation(1, m_flowerUpgradeModel.ChangeIdleAnimationClip, true);
		}
	}
}
