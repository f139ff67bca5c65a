/*
 * Carries the Action handed to the royal club big shop for its close.
 */
namespace Assets.Scripts.UI.Window.RoyalClubBigShop.RuntimeData
{
    using global::System;

    public interface IRoyalClubBigShopRuntimeData : IDataModel
    {
        Action OnCloseAction { get; }
    }
}
