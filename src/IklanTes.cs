/*
 * Polls every frame until HikeManager.instance exists and reports adsReady, then calls
 * hike_example.onButtonClick once.
 */
using UnityEngine;

public class IklanTes : MonoBehaviour
{
    public Hike_example hike_example;

    private bool sudah;
	// Use this for initialization
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	    if(HikeManager.instance && HikeManager.instance.adsReady)
        {
            if(!sudah)
            {
                hike_example.onButtonClick();
                // The sudah flag latches, so later frames skip the call.
                sudah = true;
            }
        }
        else
        {

        }
	}

    public void onKunjungiButtonClick()
    {
        // Forwards a click to the manager and needs HikeManager.instance to exist.
        HikeManager.instance.clickAds();
    }
}
