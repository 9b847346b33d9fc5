// Stand-in for the Unity engine: assets (blank sprites, textures, clips, prefabs) and the engine's plain components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public virtual int width { get; protected set; }

        public virtual int height { get; protected set; }
    }

    public sealed class Texture2D : Texture
    {
        internal byte[] png;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// Only the PNG header is read in this stub: the size comes from IHDR, no pixels are
        /// decoded, and JPEG or other data returns false with the size unchanged. Unity decodes
        /// both PNG and JPEG.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            png = data;
            // A PNG keeps its size in the IHDR chunk, big-endian, at bytes 16-23.
            if (data != null && data.Length >= 24 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
                return true;
            }
            return false;
        }

        public byte[] EncodeToPNG() { return png ?? BlankPng; }

        // A blank 1x1 transparent PNG.
        internal static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
    }

    public sealed class Sprite : Object
    {
        /// <summary>
        /// The rect and pivot are ignored in this stub.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { name = texture != null ? texture.name : "" };
        }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second in this stub, whatever its data.
        /// </summary>
        public float length { get { return 1f; } }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        static string LastPart(string path) { return path.Substring(path.LastIndexOf('/') + 1); }

        internal static Object BlankAsset(Type type, string name)
        {
            if (type == typeof(Texture2D)) return new Texture2D(1, 1) { name = name };
            if (type == typeof(Sprite)) return new Sprite { name = name };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(GameObject)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>
        /// A path with no asset never yields null here. Textures, sprites and clips come back
        /// blank, and other types come from a GameObject made and cached for that path. Unity
        /// returns null when nothing is found.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            var asset = BlankAsset(type, LastPart(path));
            if (asset != null) return asset;
            if (!prefabs.TryGetValue(path, out var prefab) || !prefab)
                prefabs[path] = prefab = new GameObject(LastPart(path), false, true);
            if (type == typeof(GameObject) || type == typeof(Object)) return prefab;
            return prefab.GetComponent(type);
        }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }

    }

    /// <summary>Plays no clips: a trigger or a state asked for is handed to the host's wiring, as a clip's events would.</summary>
    public sealed class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;

        /// <summary>The host's wiring: called with each trigger set and each state played.</summary>
        public Action<string> OnPlay;

        public void SetTrigger(string name) { OnPlay?.Invoke(name); }

        public void Play(string stateName) { OnPlay?.Invoke(stateName); }

        public void Play(string stateName, int layer) { Play(stateName); }

    }

    public sealed class SpriteRenderer : Behaviour
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;
    }

    public sealed class Canvas : Behaviour { }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;

        public bool interactable { get; set; } = true;
    }

    public sealed class CanvasRenderer : Component
    {
        Color color = Color.white;

        public Color GetColor() { return color; }

        public void SetColor(Color value) { color = value; }
    }

    /// <summary>Plays silently: a clip plays for its length, a looped one until stopped.</summary>
    public sealed class AudioSource : Behaviour
    {
        float endsAt;

        public AudioClip clip { get; set; }

        public bool loop { get; set; }

        public bool isPlaying { get { return clip != null && (loop || Time.unscaledTime < endsAt); } }

        public void Play() { endsAt = clip == null ? 0f : Time.unscaledTime + clip.length; }

        public void PlayOneShot(AudioClip clip) { }
    }
}
