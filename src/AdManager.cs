using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// Holds the one banner and interstitial used by the game; other scripts reach it through Instance.
/// </summary>
public class AdManager : MonoBehaviour
{
    public static AdManager Instance { get; set; }
    public InterstitialAd interstitial;
    public BannerView bannerView;

    void Start()
    {
        // The first AdManager to start becomes Instance and shows the banner; later copies leave it
        // unchanged.
        if(Instance == null)
        {
            Instance = this;
            RequestBanner();
            ShowBanner();
        }
    }

    public void RequestBanner()
    {

        string adUnitId = "YOUR_AD_UNIT_ID";
        // Create a 320x50 banner at the top of the screen.
        this.bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Top);
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the banner with the request.
        this.bannerView.LoadAd(request);
    }

    public void RequestInterstitial()
    {
        // Each request replaces the previous interstitial object, so only the latest one can be
        // shown; the previous one is destroyed to release its ad.
        string adUnitId = "YOUR_AD_UNIT_ID";
        if (this.interstitial != null)
        {
            this.interstitial.Destroy();
        }
        // Initialize an InterstitialAd.
        this.interstitial = new InterstitialAd(adUnitId);
        // Create an empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the interstitial with the request.
        this.interstitial.LoadAd(request);
    }

    public void ShowInterstitial()
    {
        // Shows only an ad that has finished loading; otherwise the run ends with no ad.
        if (this.interstitial.IsLoaded())
        {
            this.interstitial.Show();
        }
        else
        {
            MonoBehaviour.print("Interstitial is not ready yet.");
        }
    }

    public void ShowBanner()
    {
        this.bannerView.Show();
    }

}
