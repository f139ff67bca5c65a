/*
 * Carries the reward popup's type and a close callback as plain settable properties.
 */
namespace Assets.Scripts.UI.Window.RewardPopupWindow.RuntimeData
{
	using global::System;
	using Assets.Scripts.System.Application;

	public class RewardPopupRuntimeData : IRewardPopupRuntimeData
	{
		public RewardPopupType PopupType { get; set; }
		public Action OnCloseAction { get; set; }
	}
}
