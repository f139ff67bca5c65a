/*
 * Holds the inspector-assigned holder object, skeleton and idle clip for the idle flower, together
 * with fixed skin names that the controller reads through getters.
 */
using Spine.Unity;
using UnityEngine;

namespace Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersIdle.Model
{
	[global::System.Serializable]
	public class FlowerIdleModel
	{
		[SerializeField] private GameObject m_flowerAnimationHolder;
		[SerializeField] private SkeletonGraphic m_animatedSkeleton;
		
		[Header("Animation Clips")]
		[SerializeField] private AnimationReferenceAsset m_idleClip;
		
		/// <summary>
		/// These strings are passed to the animation service as skin names, so they must match
		/// skins defined in the skeleton data.
		/// </summary>
		private const string FLOWER_00_SKIN = "Flower_0";
		private const string FLOWER_01_SKIN = "Flower_1";
		private const string FLOWER_02_SKIN = "Flower_2";
		private const string FLOWER_03_SKIN = "Flower_3";
		
		public GameObject FlowerAnimationHolder => m_flowerAnimationHolder;
		public SkeletonGraphic AnimatedSkeleton => m_animatedSkeleton; 
		public AnimationReferenceAsset IdleClip => m_idleClip;
		public string DefaultFlowerSkinName => FLOWER_00_SKIN;
		public string Flower01SkinName => FLOWER_01_SKIN;
		public string Flower02SkinName => FLOWER_02_SKIN;
		public string Flower03SkinName => FLOWER_03_SKIN;
	}
}
