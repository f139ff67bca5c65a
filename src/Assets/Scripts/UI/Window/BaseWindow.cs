/*
 * Base window component whose Initialize, Show and Dispose do nothing; Close destroys the window's
 * whole GameObject.
 */
using UnityEngine;


namespace Assets.Scripts.UI.Window
{
    public class BaseWindow : MonoBehaviour, IBaseWindow
    {
        public virtual void Initialize()
        {
        }

        public virtual void Show()
        {
        }

        public virtual void Close()
        {
            Destroy(gameObject);
        }

        public virtual void Dispose()
        {
        }
    }
}
