/*
 * Carries a RewardPopupType value and a no-argument callback.
 */
namespace Assets.Scripts.UI.Window.RewardPopupWindow.RuntimeData
{
	using global::System;
	using Assets.Scripts.System.Application;

	public interface IRewardPopupRuntimeData : IDataModel
	{
		RewardPopupType PopupType { get; set; }
		Action OnCloseAction { get; set; }
	}
}
