// Stand-in for the Hike ads SDK (HikeManager, Hike_example): its ads are ready at once; showing and clicking one is reported ("ad: ...") and does nothing else here.
using UnityEngine;

public class HikeManager : MonoBehaviour
{
    static HikeManager current;

    /// <summary>The SDK's manager, made and kept across scenes on first use, as the SDK's own object would be.</summary>
    public static HikeManager instance
    {
        get
        {
            if (!current)
            {
                var go = new GameObject("HikeManager");
                DontDestroyOnLoad(go);
                current = go.AddComponent<HikeManager>();
            }
            return current;
        }
    }

    public bool adsReady = true;

    void Awake()
    {
        if (!current) current = this;
    }

    public void clickAds() { Engine.Print("ad: Hike ad clicked"); }
}

public class Hike_example : MonoBehaviour
{
    public void onButtonClick() { Engine.Print("ad: Hike example ad shown"); }
}
