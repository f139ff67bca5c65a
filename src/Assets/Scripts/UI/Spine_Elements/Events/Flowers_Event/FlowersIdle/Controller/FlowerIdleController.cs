/*
 * Shows the idle flower: the constructor activates the model's holder and wraps its skeleton in
 * the animation service. SetCurrentAnimationSkin then hides the skeleton and picks a skin by
 * index. It re-activates the skeleton and starts the looping idle clip.
 */
using Assets.Scripts.System.Tools.SpineTools;
using Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersIdle.Model;

namespace Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersIdle.Controller
{
	public class FlowerIdleController
	{
		private readonly FlowerIdleModel m_flowerIdleModel;

		private UISpineAnimationService m_uiSpineAnimationService;

		//constructor
		public FlowerIdleController(FlowerIdleModel flowerIdleModel)
		{
			m_flowerIdleModel = flowerIdleModel;

			flowerIdleModel.FlowerAnimationHolder.SetActive(true);
			
			m_uiSpineAnimationService = new UISpineAnimationService(flowerIdleModel.AnimatedSkeleton);
		}

		public void SetCurrentAnimationSkin(int index)
		{
			// The skeleton is hidden during the skin swap and shown again just before the idle
			// clip starts.
			DisableAllFlowerObjects();

			// Indexes 0 to 3 map to Flower_0 to Flower_3. Any other value, for example -1 or 4,
			// falls back to the default skin.
			switch (index)
			{
				case 0:
					m_uiSpineAnimationService.SetAnimationSkin(m_flowerIdleModel.DefaultFlowerSkinName);
					break;
				case 1:
					m_uiSpineAnimationService.SetAnimationSkin(m_flowerIdleModel.Flower01SkinName);
					break;
				case 2:
					m_uiSpineAnimationService.SetAnimationSkin(m_flowerIdleModel.Flower02SkinName);
					break;
				case 3:
					m_uiSpineAnimationService.SetAnimationSkin(m_flowerIdleModel.Flower03SkinName);
					break;
				default:
					m_uiSpineAnimationService.SetAnimationSkin(m_flowerIdleModel.DefaultFlowerSkinName);
					break;
			}

			m_flowerIdleModel.AnimatedSkeleton.gameObject.SetActive(true);
			m_uiSpineAnimationService.SetAnimation(m_flowerIdleModel.IdleClip, true);
		}

		private void DisableAllFlowerObjects()
		{
			m_flowerIdleModel.AnimatedSkeleton.gameObject.SetActive(false);
		}
	}
}
