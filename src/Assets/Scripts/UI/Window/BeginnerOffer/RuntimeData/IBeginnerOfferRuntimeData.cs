/*
 * Holds one settable no-argument callback, passed to a window as its IDataModel.
 */
using System;

namespace Assets.Scripts.UI.Window.BeginnerOffer.RuntimeData
{
	public interface IBeginnerOfferRuntimeData : IDataModel
	{
		Action OnWindowCloseAction { get; set; }
	}
}
