// Stand-in for TextPic of the UI extensions (UnityEngine.UI.Extensions): a Text with onHrefClick.
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
    public class TextPic : Text
    {
        public class HrefClickEvent : UnityEvent<string> { }

        public HrefClickEvent onHrefClick = new HrefClickEvent();

        /// <summary>A click on the link named hrefName, as a pointer click over that link's text gives (for the host's call).</summary>
        public void ClickHref(string hrefName) { onHrefClick.Invoke(hrefName); }
    }
}
