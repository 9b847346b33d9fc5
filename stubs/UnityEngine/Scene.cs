// Stand-in for the Unity engine: the frame loop, lifecycle, coroutines, destroys and the blank-scene wiring.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>The host's side of the stand-in engine.</summary>
    public static class Engine
    {
        public const float FrameTime = 1f / 30f;

        /// <summary>Where the engine's lines go (the host prints them).</summary>
        public static Action<string> Output = Console.WriteLine;

        /// <summary>Builds the named scene's objects; set by the host.</summary>
        public static Action<string> SceneBuilder;

        /// <summary>Ticks tweens each frame after the coroutines: (deltaTime, unscaledDeltaTime).</summary>
        public static event Action<float, float> Tick;

        static readonly List<Action> later = new List<Action>();

        public static void Print(string line) { Output(line); }

        public static void Later(Action action) { later.Add(action); }

        /// <summary>Builds a scene's objects as one batch: their fields are filled, then the scene file's own wirings run, then Awake.</summary>
        public static void Build(Action build, Action wire = null) { Scene.Batch(build, wire); }

        /// <summary>A new blank object in the scene, as a scene file's object is.</summary>
        public static GameObject NewSceneObject(string name, Transform parent = null) { return Scene.NewBlank(name, parent); }

        /// <summary>The scene's root objects.</summary>
        public static GameObject[] Roots() { return Scene.roots.ToArray(); }

        /// <summary>Loads a scene at once, as SceneManager would at a frame's end.</summary>
        public static void LoadNow(string sceneName) { Scene.Load(sceneName); }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            Time.Advance();
            foreach (var action in later.ToList()) { later.Remove(action); Scene.Guard(action); }
            Scene.StartPending();
            // Only Update is called each frame. This loop has no LateUpdate or FixedUpdate, which
            // Unity would also call.
            foreach (var mb in Scene.Behaviours().ToList())
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Scene.Call(mb, "Update");
            Scene.RunCoroutines();
            var tick = Tick;
            if (tick != null) Scene.Guard(() => tick(Time.deltaTime, Time.unscaledDeltaTime));
            Scene.RunDestroys();
            Scene.LoadPending();
            Input.EndFrame();
        }
    }

    internal static class Scene
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<KeyValuePair<float, Object>> destroys = new List<KeyValuePair<float, Object>>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static List<Component> batch;
        internal static string pendingScene;

        internal static IEnumerable<GameObject> AllObjects()
        {
            var stack = new Stack<GameObject>(roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                var go = stack.Pop();
                yield return go;
                for (int i = go.transform.children.Count - 1; i >= 0; i--) stack.Push(go.transform.children[i].gameObject);
            }
        }

        internal static IEnumerable<MonoBehaviour> Behaviours()
        {
            return AllObjects().ToList().SelectMany(go => go.components.OfType<MonoBehaviour>());
        }

        internal static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Report(e); }
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            // Only the exception type, the message and the first stack line are printed, where
            // Unity logs the whole trace.
            var frame = e.StackTrace?.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? "";
            Engine.Print("error: {0}: {1} {2}".Replace("{0}", e.GetType().Name).Replace("{1}", e.Message).Replace("{2}", frame));
        }

        // ---- lifecycle ----

        internal static void Call(MonoBehaviour mb, string methodName)
        {
            MethodInfo method;
            var type = mb.GetType();
            lock (methods)
            {
                if (!methods.TryGetValue(type, out var table)) methods[type] = table = new Dictionary<string, MethodInfo>();
                if (!table.TryGetValue(methodName, out method))
                {
                    for (var t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
                        method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                    table[methodName] = method;
                }
            }
            if (method == null) return;
            try
            {
                var result = method.Invoke(mb, null);
                if (result is IEnumerator routine && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
            catch (Exception e) { Report(e); }
        }

        internal static Component AddComponent(GameObject go, Type type, bool lifecycle)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRef = go;
            go.components.Add(c);
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var required in req.types)
                    if (go.components.All(x => !required.IsInstanceOfType(x))) AddComponent(go, required, lifecycle);
            if (batch != null) batch.Add(c);
            else if (lifecycle) Batch(() => batch.Add(c));
            return c;
        }

        internal static void Batch(Action fill, Action afterWire = null)
        {
            if (batch != null) { fill(); afterWire?.Invoke(); return; }
            batch = new List<Component>();
            try
            {
                fill();
                for (int i = 0; i < batch.Count; i++) Wire(batch[i]);
                if (afterWire != null)
                {
                    afterWire();
                    for (int i = 0; i < batch.Count; i++) Wire(batch[i]);
                }
                var done = batch;
                batch = null;
                foreach (var mb in done.OfType<MonoBehaviour>()) Awake(mb);
            }
            finally { batch = null; }
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed || !mb.gameObject.inScene || !mb.gameObject.activeInHierarchy) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && mb.gameObject.activeInHierarchy && !mb.destroyed) Call(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (!go.inScene) return;
            var list = new List<GameObject>();
            Collect(go, list);
            foreach (var child in list)
            {
                foreach (var mb in child.components.OfType<MonoBehaviour>().ToList())
                {
                    if (nowActive)
                    {
                        if (!mb.awoken) Awake(mb);
                        else if (mb.enabled) Call(mb, "OnEnable");
                    }
                    else
                    {
                        foreach (var co in mb.coroutines) co.done = true;
                        mb.coroutines.Clear();
                        if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
                    }
                }
            }
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (var child in go.transform.children.ToList()) if (child.gameObject.active) Collect(child.gameObject, list);
        }

        internal static void EnterScene(GameObject go)
        {
            Batch(() =>
            {
                var list = new List<GameObject>();
                Mark(go, list);
                foreach (var child in list) foreach (var c in child.components.Skip(1)) batch.Add(c);
            });
        }

        static void Mark(GameObject go, List<GameObject> list)
        {
            go.inScene = true;
            list.Add(go);
            foreach (var child in go.transform.children) Mark(child.gameObject, list);
        }

        internal static void StartPending()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = Behaviours().Where(mb => !mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed).ToList();
                if (pending.Count == 0) return;
                foreach (var mb in pending)
                {
                    if (mb.started || mb.destroyed || !mb.isActiveAndEnabled) continue;
                    mb.started = true;
                    Call(mb, "Start");
                }
            }
        }

        // ---- coroutines ----

        internal static void RunCoroutines()
        {
            foreach (var mb in Behaviours().Where(b => b.coroutines.Count > 0).ToList())
                foreach (var co in mb.coroutines.ToList())
                {
                    if (co.done || mb.destroyed) continue;
                    if (!Ready(co)) continue;
                    co.waiting = null;
                    Step(mb, co);
                }
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waiting)
            {
                case null: return true;
                case float until: return Time.time >= until - 0.0001f;
                case WWW www: www.Wait(); return true;
                case Coroutine inner: return inner.done;
                default: return true;
            }
        }

        internal static void Step(MonoBehaviour mb, Coroutine co)
        {
            while (!co.done && co.stack.Count > 0)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Report(e);
                    Finish(mb, co);
                    return;
                }
                if (!more) { co.stack.Pop(); continue; }
                var current = top.Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (current is WaitForSeconds wait) co.waiting = Time.time + wait.seconds;
                else co.waiting = current;
                if (current is WWW w && w.isDone) { co.waiting = null; }
                return;
            }
            Finish(mb, co);
        }

        static void Finish(MonoBehaviour mb, Coroutine co)
        {
            co.done = true;
            mb.coroutines.Remove(co);
        }

        // ---- the blank scene ----

        internal static GameObject NewBlank(string name, Transform parent)
        {
            var go = new GameObject(name, false, true);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
                if (parent.gameObject.inScene) go.inScene = true;
            }
            else
            {
                go.inScene = true;
                roots.Add(go);
            }
            return go;
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField));
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type, Type stop)
        {
            for (var t = type; t != null && t != stop && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        static bool IsEngineType(Type t) { return t.Assembly == typeof(Object).Assembly && (t.Namespace ?? "").StartsWith("UnityEngine"); }

        static void Wire(Component c)
        {
            if (!(c is MonoBehaviour) || IsEngineType(c.GetType())) return;
            FillFields(c, c.GetType(), typeof(MonoBehaviour), c.transform);
        }

        /// <summary>
        /// Any serialized reference that is still null, or holds a destroyed object, is filled
        /// automatically. The filler is a blank child or component named after the field, a blank
        /// asset, or, for a script type, the first active one in the scene. Unity leaves unassigned
        /// references null.
        /// </summary>
        static void FillFields(object owner, Type type, Type stop, Transform under)
        {
            foreach (var f in SerializedFields(type, stop))
            {
                if (f.GetValue(owner) is object existing && !(existing is Object o && !o)) continue;
                var value = Fill(f.FieldType, f.Name, under);
                if (value != null) f.SetValue(owner, value);
            }
        }

        // A field's blank child: the one of that name that a copied prefab brought along, else a new one.
        static GameObject Child(string name, Transform under)
        {
            foreach (Transform child in under) if (child.name == name && child.gameObject.blank) return child.gameObject;
            return NewBlank(name, under);
        }

        static object Fill(Type type, string name, Transform under)
        {
            if (type == typeof(GameObject)) return Child(name, under);
            if (type == typeof(Sprite) || type == typeof(AudioClip) || type == typeof(Texture2D) || type == typeof(Texture))
                return Resources.BlankAsset(type == typeof(Texture) ? typeof(Texture2D) : type, name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type == typeof(Transform) || type == typeof(RectTransform)) return Child(name, under).transform;
                if (!IsEngineType(type) && under.gameObject.inScene)
                {
                    var found = Object.FindObjectOfType(type);
                    if (found != null) return found;
                }
                if (type.IsAbstract) return null;
                return Child(name, under).GetComponent(type);
            }
            if (type.IsArray)
            {
                var element = type.GetElementType();
                if (!typeof(Object).IsAssignableFrom(element)) return null;
                // An array of engine objects always gets 32 elements, named like the field with
                // [0] to [31] appended. Unity keeps the serialized length, which is empty by
                // default.
                var array = Array.CreateInstance(element, 32);
                for (int i = 0; i < 32; i++)
                {
                    var item = "{0}[{1}]".Replace("{0}", name).Replace("{1}", i.ToString());
                    array.SetValue(typeof(Component).IsAssignableFrom(element) && !IsEngineType(element)
                        ? Child(item, under).GetComponent(element) : Fill(element, item, under), i);
                }
                return array;
            }
            if (type.IsClass && type != typeof(string) && type.IsDefined(typeof(SerializableAttribute)) && !typeof(IEnumerable).IsAssignableFrom(type)
                && !typeof(Delegate).IsAssignableFrom(type))
            {
                var group = Activator.CreateInstance(type, true);
                if (SerializedFields(type, null).Any(f => !f.FieldType.IsValueType && f.FieldType != typeof(string)))
                {
                    FillFields(group, type, null, Child(name, under).transform);
                }
                return group;
            }
            return null;
        }

        // ---- instantiate and destroy ----

        internal static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            GameObject copy = null;
            Batch(() =>
            {
                var source = original as GameObject ?? (original as Component)?.gameObject;
                if (source == null) { copy = null; return; }
                copy = Copy(source, source.name + "(Clone)", parent);
            });
            if (original is GameObject) return copy as T;
            if (original is Component) return copy.GetComponent(original.GetType()) as T;
            // Anything other than a game object or component is returned as is, not copied, unlike
            // Unity's Instantiate, which clones it.
            return original;
        }

        static GameObject Copy(GameObject source, string name, Transform parent)
        {
            var go = new GameObject(name, false, source.blank);
            go.active = source.active;
            if (parent != null) go.transform.SetParent(parent, false);
            bool inScene = parent == null || parent.gameObject.inScene;
            go.inScene = inScene;
            if (parent == null) roots.Add(go);
            var rect = (RectTransform)go.transform;
            var from = (RectTransform)source.transform;
            rect.localPosition = from.localPosition;
            rect.localScale = from.localScale;
            rect.localEulerAngles = from.localEulerAngles;
            rect.anchoredPosition = from.anchoredPosition;
            rect.sizeDelta = from.sizeDelta;
            foreach (Transform child in source.transform) Copy(child.gameObject, child.name, go.transform);
            // The copy gets fresh components of the same types, so the source's field values are
            // not carried over and the batch wiring fills them anew. Unity copies every serialized
            // value.
            foreach (var c in source.components.Skip(1)) AddComponent(go, c.GetType(), true);
            return go;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            destroys.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
        }

        internal static void RunDestroys()
        {
            foreach (var entry in destroys.ToList())
            {
                if (entry.Key > Time.time + 0.0001f) continue;
                destroys.Remove(entry);
                if (entry.Value) DestroyNow(entry.Value);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                bool wasActive = go.activeInHierarchy;
                foreach (var c in go.components.Skip(1).ToList()) DestroyComponent(c, wasActive);
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                roots.Remove(go);
                go.transform.destroyed = true;
                go.destroyed = true;
            }
            else if (obj is Component c) DestroyComponent(c, c.gameObject.activeInHierarchy);
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool wasActive)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                foreach (var co in mb.coroutines) co.done = true;
                mb.coroutines.Clear();
                if (mb.awoken && wasActive && mb.enabled) Call(mb, "OnDisable");
                if (mb.awoken) Call(mb, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        // ---- scenes ----

        internal static void LoadPending()
        {
            if (pendingScene == null) return;
            var next = pendingScene;
            pendingScene = null;
            Load(next);
        }

        internal static void Load(string sceneName)
        {
            foreach (var go in roots.ToList()) if (!go.kept) DestroyNow(go);
            destroys.Clear();
            Engine.Print("scene: " + sceneName);
            if (Engine.SceneBuilder != null) Guard(() => Engine.SceneBuilder(sceneName));
        }
    }
}
