/*
 * Parents a RectTransform under another, keeping its local layout values rather than its world
 * position.
 */
using UnityEngine;

namespace Utils
{
    public static class RectTransformExtension
    {
        public static void AddChild(this RectTransform parent, RectTransform child)
        {
            child.SetParent(parent, false);
        }
    }
}
