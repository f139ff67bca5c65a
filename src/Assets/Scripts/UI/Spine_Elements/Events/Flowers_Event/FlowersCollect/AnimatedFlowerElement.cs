/*
 * Plays one of three one-shot Spine flower clips, chosen by reward type, and runs caller-supplied
 * actions when the animation emits named events. After the clip's duration has passed, it tears
 * itself down. Initialize must run first: it stores the destroy callback, wraps the skeleton in
 * the animation service, copies the action list and subscribes to the skeleton's animation events
 * before starting the clip. A DOTween sequence waits the clip's duration, then hides the skeleton,
 * invokes the destroy callback, destroys the object and unsubscribes from the events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.System.Tools.SpineTools;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using Event = Spine.Event;

namespace Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersCollect
{
	public class AnimatedFlowerElement : MonoBehaviour
	{
		[SerializeField] private SkeletonGraphic m_flowerAnimation;
		[SerializeField] private AnimationReferenceAsset m_flowerGreenAnimationClip;
		[SerializeField] private AnimationReferenceAsset m_flowerBlueAnimationClip;
		[SerializeField] private AnimationReferenceAsset m_flowerVioletAnimationClip;

		private UISpineAnimationService m_spineService;
		/// <summary>
		/// Event handlers index this list by position 0 to 2, so it needs an entry for the highest
		/// event the clip fires. A shorter list throws ArgumentOutOfRangeException, and null
		/// entries are skipped.
		/// </summary>
		private readonly List<Action> m_onSpawnAction = new List<Action>();

		private const string TRIGGER_FIRST_ELEMENT = "change_1";
		private const string TRIGGER_SECOND_ELEMENT = "change_2";
		private const string TRIGGER_THIRD_ELEMENT = "change_3";

		private Action m_onDestroy;
		private Sequence m_sequenceAnim;

		public void Initialize(AnimatedFlowerRewardType rewardType, List<Action> actionQueue, Action onDestroy = null)
		{
			m_onDestroy = onDestroy;
			
			m_spineService = new UISpineAnimationService(m_flowerAnimation);

			// Clearing first keeps a repeated Initialize from appending to the previous actions.
			m_onSpawnAction.Clear();
			m_onSpawnAction.AddRange(actionQueue);

			InitializeEvent();
			SwitchAndPlayCurrentAnimation(rewardType);
			
		}

		public void SwitchAndPlayCurrentAnimation(AnimatedFlowerRewardType rewardType)
		{
			float currentAnimationDuration = 0.0f;
			// A reward type outside these three cases sets no clip and leaves the duration at 0,
			// so teardown runs on the sequence's first update.
			switch (rewardType)
			{
				case AnimatedFlowerRewardType.WildCardSingle:
					m_spineService.SetAnimation(m_flowerGreenAnimationClip, false);
					currentAnimationDuration = m_flowerGreenAnimationClip.Animation.Duration;
					break;
				case AnimatedFlowerRewardType.WildCardDouble:
					m_spineService.SetAnimation(m_flowerBlueAnimationClip, false);
					currentAnimationDuration = m_flowerBlueAnimationClip.Animation.Duration;
					break;
				case AnimatedFlowerRewardType.WildCardAndHourGlass:
					m_spineService.SetAnimation(m_flowerVioletAnimationClip, false);
					currentAnimationDuration = m_flowerVioletAnimationClip.Animation.Duration;
					break;
			}
			
			m_sequenceAnim = DOTween.Sequence();
			// The teardown order matters: the callback runs before Destroy, and the handler is
			// unsubscribed in the same callback. Destroy takes effect at the end of the frame, so
			// the lines after it still run.
			m_sequenceAnim.AppendInterval(currentAnimationDuration).AppendCallback(() =>
			{
				m_flowerAnimation.gameObject.SetActive(false);
				m_onDestroy?.Invoke();
				Destroy(gameObject);
				
				DisposeEvent();
				m_sequenceAnim.Kill();
			});
		}

		private void InitializeEvent()
		{
			m_flowerAnimation.AnimationState.Event += OnUserDefinedEvent;
		}

		private void DisposeEvent()
		{
			m_flowerAnimation.AnimationState.Event -= OnUserDefinedEvent;
		}

		private void OnUserDefinedEvent(TrackEntry trackEntry, Event e)
		{
			var eventName = e.Data.Name;
			switch (eventName)
			{
				case TRIGGER_FIRST_ELEMENT:
					m_onSpawnAction[0]?.Invoke();
					break;
				case TRIGGER_SECOND_ELEMENT:
					m_onSpawnAction[1]?.Invoke();
					break;
				case TRIGGER_THIRD_ELEMENT:
					m_onSpawnAction[2]?.Invoke();
					break;
			}
		}
		
		/// <summary>
		/// Waits the given seconds, then performs the same hide, callback, destroy and unsubscribe
		/// steps as the sequence callback.
		/// </summary>
		private IEnumerator StartDestroyDelayRoutine(float currentAnimationTime)
		{
			yield return new WaitForSeconds(currentAnimationTime);
			
			m_flowerAnimation.gameObject.SetActive(false);
			m_onDestroy?.Invoke();
			Destroy(gameObject);
			
			DisposeEvent();
		}
	}
}
