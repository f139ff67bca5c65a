/*
 * Base UI panel behaviour shared by subclasses: Show activates the GameObject, Close destroys it
 * through ObjectCreator, Initialize is an empty overridable hook, and AddTimer attaches a new
 * Timer component.
 */
using UnityEngine;
using Assets.Scripts.System.Tools;

namespace Assets.Scripts.UI.Panel
{
    public class ObjectPanel : MonoBehaviour, IPanel, IUIElement
    {
        public virtual void Close()
        {
            ObjectCreator<GameObject>.DestroyObjects(gameObject);
        }

        public virtual void Initialize()
        {
        
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public Timer AddTimer()
        {
            return gameObject.AddComponent<Timer>();
        }
    }
}
