/*
 * Describes a shop element set up with a ShopWindowElementType and a buy Action; its lowercase
 * gameObject matches Unity's inherited Component member.
 */
using System;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.UI.Window.ShopWindow
{
	public interface IShopWindowElement
	{
		GameObject gameObject { get; }
		void Initialize(ShopWindowElementType type, Action onBuyItem);
		void OnButtonClick();
		CanvasGroup GetCanvasGroup();
	}
}
