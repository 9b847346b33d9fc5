// Stand-in for TextPic of the UI extensions (UnityEngine.UI.Extensions): a Text with onHrefClick.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class TextPic : Text
    {
        public class HrefClickEvent : UnityEvent<string> { }

        public HrefClickEvent onHrefClick = new HrefClickEvent();
    }
}
