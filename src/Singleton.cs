using UnityEngine;

/// <summary>
/// A behaviour with one instance: the scene's own, else a new one kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
            }
            if (instance == null)
            {
                var holder = new GameObject(typeof(T).Name);
                instance = holder.AddComponent<T>();
                DontDestroyOnLoad(holder);
            }
            return instance;
        }
    }
}
