// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): banners, interstitials and
// rewarded videos that load and show at once, in process, with no network.
using System;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        // Test-only switch: while true, every LoadAd comes back empty (no fill).
        public static bool NoFill = false;

        public static void Initialize(string appId)
        {
            UnityEngine.Debug.Log("MobileAds.Initialize: " + appId);
            // Each start of the SDK has its own shared rewarded video.
            RewardBasedVideoAd.Instance = new RewardBasedVideoAd();
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public enum AdPosition
    {
        Bottom
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class BannerView
    {
        private readonly string unitId;

        public BannerView(string unitId, AdSize size, AdPosition position)
        {
            this.unitId = unitId;
        }

        public bool IsShown { get; private set; }

        public void LoadAd(AdRequest request)
        {
            UnityEngine.Debug.Log("BannerView.LoadAd: " + unitId);
        }

        public void Show()
        {
            IsShown = true;
        }

        public void Hide()
        {
            IsShown = false;
        }

        public void Destroy()
        {
            IsShown = false;
            UnityEngine.Debug.Log("BannerView.Destroy: " + unitId);
        }
    }

    public class InterstitialAd
    {
        private readonly string unitId;
        private bool loaded;

        public InterstitialAd(string unitId)
        {
            this.unitId = unitId;
        }

        public void LoadAd(AdRequest request)
        {
            loaded = !MobileAds.NoFill;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            UnityEngine.Debug.Log("InterstitialAd.Show: " + unitId);
        }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class RewardBasedVideoAd
    {
        public static RewardBasedVideoAd Instance { get; internal set; } = new RewardBasedVideoAd();

        private bool loaded;

        internal RewardBasedVideoAd()
        {
        }

        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string unitId)
        {
            loaded = !MobileAds.NoFill;
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            UnityEngine.Debug.Log("RewardBasedVideoAd.Show");
            // The reward fires at once inside Show, always "coins" and 1; the SDK raises it after
            // the user watches, with the ad unit's reward.
            OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 1 });
        }
    }
}
