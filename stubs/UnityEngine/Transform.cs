// Stand-in for the Unity engine: the transform hierarchy; every object's transform is a RectTransform.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentRef;

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 localEulerAngles { get; set; }

        public Transform parent { get { return parentRef; } set { SetParent(value); } }

        public Transform root { get { return parentRef == null ? this : parentRef.root; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        /// <summary>
        /// worldPositionStays is ignored, so local position, scale and angles never change. In
        /// Unity, when it is true, they are adjusted to keep the world placement.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (parentRef == newParent) return;
            bool was = gameObject.activeInHierarchy;
            if (parentRef != null) parentRef.children.Remove(this);
            else Scene.roots.Remove(gameObject);
            parentRef = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
                if (newParent.gameObject.inScene && !gameObject.inScene) Scene.EnterScene(gameObject);
            }
            else if (gameObject.inScene && !gameObject.destroyed) Scene.roots.Add(gameObject);
            if (was != gameObject.activeInHierarchy) Scene.ActivationChanged(gameObject, !was);
        }

        /// <summary>
        /// In this stub a missing path part creates a new blank child when the current object is
        /// blank. Unity's Find only returns null for a missing child.
        /// </summary>
        public Transform Find(string path)
        {
            var current = this;
            foreach (var part in path.Split('/'))
            {
                var next = current.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                if (next == null)
                {
                    if (!current.gameObject.blank) return null;
                    next = Scene.NewBlank(part, current).transform;
                }
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }

        public Vector2 sizeDelta { get; set; } = new Vector2(Screen.width, Screen.height);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }
    }

    public static class RectTransformUtility
    {
        // A blank rect is a centred full-screen panel: a point is inside when it lies within its size around the screen's centre, moved by its position.
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            float cx = Screen.width / 2f + rect.anchoredPosition.x;
            float cy = Screen.height / 2f + rect.anchoredPosition.y;
            return Mathf.Abs(screenPoint.x - cx) <= rect.sizeDelta.x / 2f && Mathf.Abs(screenPoint.y - cy) <= rect.sizeDelta.y / 2f;
        }
    }
}
