/*
 * Two static maps keyed by URL hold finished sprites and the callbacks of downloads in flight;
 * GetTexture2D answers from the first, joins the second, or starts one download on the singleton
 * instance, and Download hands the sprite to every waiting callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Downloads each image once and hands it out as a Sprite; callers asking for a URL that is
    /// still loading all get it when it arrives.
    /// </summary>
    public class TextureCache : Singleton<TextureCache>
    {
        private static readonly Dictionary<string, Sprite> cache = new Dictionary<string, Sprite>();
        private static readonly Dictionary<string, List<Action<Sprite>>> waiting = new Dictionary<string, List<Action<Sprite>>>();

        public static void GetTexture2D(string url, Action<Sprite> onComplete)
        {
            // A null or empty URL returns without ever calling back.
            if (string.IsNullOrEmpty(url)) return;

            Sprite sprite;
            if (cache.TryGetValue(url, out sprite))
            {
                onComplete.SafeInvoke(sprite);
                return;
            }

            List<Action<Sprite>> callbacks;
            if (waiting.TryGetValue(url, out callbacks))
            {
                callbacks.Add(onComplete);
                return;
            }

            // The list is registered before the coroutine starts, so a repeat request made during
            // the download joins it.
            waiting[url] = new List<Action<Sprite>> { onComplete };
            Instance.StartCoroutine(Download(url));
        }

        private static IEnumerator Download(string url)
        {
            var www = new WWW(url);
            yield return www;

            var callbacks = waiting[url];
            // The entry is removed before the error check, so after a failure the waiting
            // callbacks are dropped, nothing is cached, and the next request downloads again.
            waiting.Remove(url);
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("{0}: {1}".With(url, www.error));
                yield break;
            }

            var texture = www.texture;
            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
            cache[url] = sprite;
            foreach (var callback in callbacks)
            {
                callback.SafeInvoke(sprite);
            }
        }
    }
}
