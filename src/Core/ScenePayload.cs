/*
 * Singleton store for passing values between scenes. Each value is read once and then removed, and
 * a missing key yields default(T).
 */
using System.Collections.Generic;
using UnityEngine;

namespace Core
{
    using Utils;

    public class ScenePayload : Singleton<ScenePayload>
    {
        private Dictionary<string, object> payloads = new Dictionary<string, object>();

        public void SetPayload<T>(string key, T payload)
        {
            // Add throws while an unread payload still holds the key.
            payloads.Add(key, payload);
        }

        public T GetPayload<T>(string key)
        {
            if(!payloads.ContainsKey(key))
            {
                return default(T);
            }

            var payload = payloads.Field<T>(key);
            payloads.Remove(key);

            return payload;
        }
    }
}
