using System;
using static Assets.Scripts.UI.Window.ShopWindow.ShopWindow;

namespace Assets.Scripts.UI.Window.ShopWindow.RuntimeData
{
    public class ShopRuntimeData : IShopRuntimeData
    {
        public ShopWindowTab TabType { get; set; }
        /// <summary>
        /// Set before the shop opens; the window reads these options when it starts.
        /// </summary>
        public bool OpenFullSize { get; set; }
        public Action OnCloseWindowAction { get; set; }

        /// <summary>
        /// Separate flag from OnCloseWindowAction, which may be left null.
        /// </summary>
        public bool OutOnClose { get; set; }
    }
}
