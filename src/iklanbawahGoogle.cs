/*
 * Shows a Google Mobile Ads banner at the bottom of the screen, created in Start and removed when
 * this object is destroyed.
 */
using UnityEngine;

public class iklanbawahGoogle : MonoBehaviour
{
    GoogleMobileAds.Api.BannerView bannerView;

    void Start()
    {
        string adUnitId = "YOUR_AD_UNIT_ID";

        bannerView = new GoogleMobileAds.Api.BannerView(adUnitId, GoogleMobileAds.Api.AdSize.Banner, GoogleMobileAds.Api.AdPosition.Bottom);

        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
        bannerView.LoadAd(request);
        bannerView.Show();


    }

    void OnDestroy()
    {
        // Destroys the banner view created in Start along with this object.
        bannerView.Destroy();
    }

    void Update()
    {
       
    }
}
