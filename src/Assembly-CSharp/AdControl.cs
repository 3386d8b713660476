using UnityEngine;
using GoogleMobileAds.Api;
// The ads of the app: a bottom banner and an interstitial
// Use a static instance across the whole app, found by
// AdControl.control.***

public class AdControl : MonoBehaviour
{
    //singleton mode
    //control is the instance
    public static AdControl control;
    public BannerView bannerView;
    private InterstitialAd interstitial;

    void Awake()
    {
        if (control == null)
        {
            DontDestroyOnLoad(gameObject);
            control = this;
        }
        else if (control != this)
        {
            Destroy(gameObject);
        }
    }

    //a new banner at the bottom, in place of the one before
    public void ShowBannerAD()
    {
        RemoveBannerAD();
        bannerView = new BannerView(Settings.control.admobBanner_Android, AdSize.Banner, AdPosition.Bottom);
        bannerView.LoadAd(new AdRequest.Builder().Build());
    }

    public void RemoveBannerAD()
    {
        if (bannerView != null)
        {
            bannerView.Destroy();
        }
    }

    public void loadGoogleAd()
    {
        interstitial = new InterstitialAd(Settings.control.admobInterstitial_Android);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    //show the interstitial when it has loaded, then request the next
    public void showGoogleAd()
    {
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
            loadGoogleAd();
        }
    }
}
