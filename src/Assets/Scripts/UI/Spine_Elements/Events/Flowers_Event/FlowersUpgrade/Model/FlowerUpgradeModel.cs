/*
 * Holds the inspector-assigned holder object, skeleton and the bounce, change and change-idle
 * clips for the upgrade preview. It also stores a delay setting and fixed names for the skin-swap
 * event and the four skins. The controller reads all of these only through the getters.
 */
using Spine.Unity;
using UnityEngine;

namespace Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersUpgrade.Model
{
	[global::System.Serializable]
	public class FlowerUpgradeModel
	{
		[SerializeField] private GameObject m_flowerAnimationHolder;
		[SerializeField] private SkeletonGraphic m_animatedSkeleton;

		[Header("Animation Clips")]
		[SerializeField] private AnimationReferenceAsset m_bounceAnimationClip;
		[SerializeField] private AnimationReferenceAsset m_changeAnimationClip;
		[SerializeField] private AnimationReferenceAsset m_changeIdleAnimationClip;
		
		[Header("Animation Time Settings")]
		[SerializeField] private float m_updateAnimationDelay = 1.0f;
		
		/// <summary>
		/// The controller looks this name up in the skeleton data's events. It must match an event
		/// key in the change clip for the skin swap to happen.
		/// </summary>
		private const string SKIN_SWAP_TRIGGER = "skin_2";
		/// <summary>
		/// The names must match skins in the skeleton data; the controller maps indexes 0 to 3 onto
		/// them.
		/// </summary>
		private const string FLOWER_00_SKIN = "Flower_0";
		private const string FLOWER_01_SKIN = "Flower_1";
		private const string FLOWER_02_SKIN = "Flower_2";
		private const string FLOWER_03_SKIN = "Flower_3";
		
		public string SkinSwapEventName => SKIN_SWAP_TRIGGER;
		public string DefaultFlowerSkinName => FLOWER_00_SKIN;
		public string Flower01SkinName => FLOWER_01_SKIN;
		public string Flower02SkinName => FLOWER_02_SKIN;
		public string Flower03SkinName => FLOWER_03_SKIN;
		public GameObject FlowersAnimationHolder => m_flowerAnimationHolder;
		public SkeletonGraphic AnimatedSkeleton => m_animatedSkeleton;
		public AnimationReferenceAsset BounceAnimationClip => m_bounceAnimationClip;
		public AnimationReferenceAsset ChangeAnimationClip => m_changeAnimationClip;
		public AnimationReferenceAsset ChangeIdleAnimationClip => m_changeIdleAnimationClip;
		public float UpdateAnimationDelay => m_updateAnimationDelay;
	}
}
