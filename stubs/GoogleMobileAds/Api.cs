// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): no ad network. A banner keeps
// whether it is shown; an interstitial loads on request and showing it writes a log line.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        public readonly int Width, Height;

        public AdSize(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        readonly AdSize size;
        public bool IsShown { get; private set; }

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) => size = adSize;

        // A loaded banner shows itself.
        public void LoadAd(AdRequest request) => IsShown = true;
        public void Show() => IsShown = true;
        public void Hide() => IsShown = false;
        public void Destroy() => IsShown = false;

        // The size is in density-independent pixels: 160 of them to the inch.
        public float GetHeightInPixels() => size.Height * Screen.dpi / 160f;
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public InterstitialAd(string adUnitId) => this.adUnitId = adUnitId;

        public void LoadAd(AdRequest request) => loaded = true;
        public bool IsLoaded() => loaded;

        public void Show()
        {
            Debug.Log("Interstitial ad shown: " + adUnitId);
            loaded = false;
        }
    }
}
