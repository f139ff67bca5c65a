/*
 * Settings a caller gives the shop window: the tab to show, whether it opens full size, a close
 * action, and OutOnClose.
 */
using System;
using static Assets.Scripts.UI.Window.ShopWindow.ShopWindow;

namespace Assets.Scripts.UI.Window.ShopWindow.RuntimeData
{
    public interface IShopRuntimeData : IDataModel
    {
        ShopWindowTab TabType { get; set; }
        bool OpenFullSize { get; set; }
        Action OnCloseWindowAction { get; set; }

        bool OutOnClose { get; set; }
    }
}
