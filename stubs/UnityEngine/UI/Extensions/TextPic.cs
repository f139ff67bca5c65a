// Stand-in for the Unity UI Extensions' TextPic (UnityEngine.UI.Extensions; the project holds other parts of that library in src/UnityEngine/UI/Extensions): a text whose links report their name when clicked; no pointer input reaches it, so nothing is clicked here.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class TextPic : Text
    {
        public class HrefClickEvent : UnityEvent<string> { }

        public HrefClickEvent onHrefClick = new HrefClickEvent();
    }
}
