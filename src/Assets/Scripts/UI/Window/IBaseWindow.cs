/*
 * Window lifecycle contract: initialize, show, close and dispose.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Window
{
    public interface IBaseWindow
    {
        void Initialize();
        void Show();
        void Close();
        void Dispose();
    }
}
