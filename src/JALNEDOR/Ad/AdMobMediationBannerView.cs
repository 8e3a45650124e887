/*
 * Creates the banner on the first load and reuses it afterwards, hooking its load events to the
 * base class so listeners hear them; later loads only send a new request. ShowAd and HideAd keep
 * AdStatus in step, and HideAd reports a close only if the banner was being shown.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace JALNEDOR.Ad {
/// <summary>
/// The AdMob mediation banner: loads, shows and hides the banner at the top of the screen.
/// </summary>
public class AdMobMediationBannerView : AdViewBase {
    [SerializeField] string _adUnitId = default;

    BannerView _bannerView = default;

    public override void LoadAd(IAdEvent[] iAdEventArray) {
        this.AdStatus = AdStatus.Loading;
        base.LoadAd(iAdEventArray);
        if (_bannerView == null) {
            // The x and y of 0, 0 place the banner at the top-left corner of the screen.
            _bannerView = new BannerView(_adUnitId, AdSize.Banner, 0, 0);
            _bannerView.OnAdLoaded += (sender, args) => OnAdLoaded();
            _bannerView.OnAdFailedToLoad += (sender, args) => OnAdFailedToLoad(args.Message);
        }
        _bannerView.LoadAd(new AdRequest());
    }

    public override void ShowAd(IAdEvent[] iAdEventArray) {
        this.AdStatus = AdStatus.Show;
        base.ShowAd(iAdEventArray);
        _bannerView?.Show();
        OnAdOpening();
    }

    public override void CloseAd(IAdEvent[] iAdEventArray) {
        base.CloseAd(iAdEventArray);
        HideAd();
    }

    public void HideAd() {
        if (this.AdStatus == AdStatus.Show) {
            _bannerView?.Hide();
            OnAdClosed();
        }
        this.AdStatus = AdStatus.None;
    }
}
}
