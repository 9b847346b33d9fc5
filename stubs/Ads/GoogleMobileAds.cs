// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): ads load at once, a shown rewarded video is reported ("ad: rewarded video shown"), rewards and closes at once, banners are reported ("ad: banner ...") and do nothing else.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        AdRequest() { }

        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdSize
    {
        AdSize() { }

        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition { Bottom }

    public class BannerView
    {
        readonly AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.position = position; }

        public void LoadAd(AdRequest request) { UnityEngine.Engine.Print("ad: banner loaded at " + position); }

        public void Show() { UnityEngine.Engine.Print("ad: banner shown at " + position); }

        public void Destroy() { UnityEngine.Engine.Print("ad: banner destroyed"); }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }

        public double Amount { get; set; }
    }

    public class RewardBasedVideoAd
    {
        static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();

        bool loaded;

        RewardBasedVideoAd() { }

        public static RewardBasedVideoAd Instance { get { return instance; } }

        public event EventHandler<EventArgs> OnAdClosed;

        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public event EventHandler<Reward> OnAdRewarded;

        /// <summary>
        /// The SDK fetches the ad and may raise OnAdFailedToLoad. This stub marks the ad loaded at
        /// once and never raises that event.
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId) { loaded = true; }

        public bool IsLoaded() { return loaded; }

        /// <summary>The video plays to its end at once: OnAdRewarded, then OnAdClosed.</summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            UnityEngine.Engine.Print("ad: rewarded video shown");
            var rewarded = OnAdRewarded;
            // The reward is fixed here, where the SDK gives the ad unit's own type and amount.
            if (rewarded != null) rewarded(this, new Reward { Type = "reward", Amount = 1 });
            var closed = OnAdClosed;
            if (closed != null) closed(this, EventArgs.Empty);
        }
    }
}
