// Stand-in for the Unity engine: objects, game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return Scene.Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return Scene.Instantiate(original, parent); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t) { if (obj) Scene.ScheduleDestroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Marks the root even when the target is a child, where Unity applies
            // DontDestroyOnLoad only to root objects and warns otherwise.
            if (go) go.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Scene.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                var c = go.components.FirstOrDefault(x => type.IsInstanceOfType(x) && !x.destroyed);
                if (c != null) return c;
                if (type.IsInstanceOfType(go)) return go;
            }
            return null;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool inScene;
        internal bool blank;
        internal bool kept;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene, bool blank = false)
        {
            this.name = name;
            this.inScene = inScene;
            this.blank = blank;
            // Every object gets a RectTransform as its first component, where Unity gives a plain
            // Transform unless a UI component needs one.
            components.Add(new RectTransform { gameObjectRef = this });
            if (inScene) Scene.roots.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy { get { return !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (was != activeInHierarchy) Scene.ActivationChanged(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type) { return Scene.AddComponent(this, type, true); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            var found = components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
            // On a blank scene object, a missing concrete component is added through the full
            // Awake batch and returned, where Unity's GetComponent just returns null.
            if (found == null && blank && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !destroyed)
                found = Scene.AddComponent(this, type, true);
            return found;
        }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>()
        {
            var found = FindInChildren(typeof(T));
            if (found == null && blank) return GetComponent<T>();
            return (T)(object)found;
        }

        Component FindInChildren(Type type)
        {
            if (!activeInHierarchy) return null;
            var own = components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
            if (own != null) return own;
            foreach (Transform child in transform)
            {
                var found = child.gameObject.FindInChildren(type);
                if (found != null) return found;
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            var parts = name.TrimStart('/').Split('/');
            foreach (var root in Scene.roots.ToList())
            {
                var found = FindPath(root, parts, 0, name.StartsWith("/"));
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindPath(GameObject go, string[] parts, int i, bool rootOnly)
        {
            if (!go.activeInHierarchy) return null;
            if (go.name == parts[i])
            {
                if (i == parts.Length - 1) return go;
                foreach (Transform child in go.transform)
                {
                    var found = FindPath(child.gameObject, parts, i + 1, true);
                    if (found != null) return found;
                }
            }
            if (rootOnly || i > 0) return null;
            foreach (Transform child in go.transform)
            {
                var found = FindPath(child.gameObject, parts, 0, false);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectRef;

        public GameObject gameObject { get { return gameObjectRef; } }

        public Transform transform { get { return gameObjectRef.transform; } }

        public override string name { get { return gameObjectRef.name; } set { gameObjectRef.name = value; } }

        public T GetComponent<T>() { return gameObjectRef.GetComponent<T>(); }

        public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }

        public T[] GetComponents<T>() { return gameObjectRef.GetComponents<T>(); }

        public T GetComponentInChildren<T>() { return gameObjectRef.GetComponentInChildren<T>(); }


    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb.awoken) Scene.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(routine);
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '{0}' is inactive!".Replace("{0}", name));
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Scene.Step(this, co);
            return co;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public sealed class Coroutine
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waiting;
        internal bool done;

        internal Coroutine(IEnumerator routine) { stack.Push(routine); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
