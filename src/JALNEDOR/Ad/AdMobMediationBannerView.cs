using UnityEngine;

namespace JALNEDOR.Ad {
/// <summary>
/// The AdMob mediation banner: loads, shows and hides the banner.
/// </summary>
public class AdMobMediationBannerView : AdViewBase {
    public override void LoadAd(IAdEvent[] iAdEventArray) {
        this.AdStatus = AdStatus.Loading;
        base.LoadAd(iAdEventArray);
        OnAdLoaded();
    }

    public override void ShowAd(IAdEvent[] iAdEventArray) {
        this.AdStatus = AdStatus.Show;
        base.ShowAd(iAdEventArray);
        OnAdOpening();
    }

    public override void CloseAd(IAdEvent[] iAdEventArray) {
        base.CloseAd(iAdEventArray);
        HideAd();
    }

    public void HideAd() {
        if (this.AdStatus == AdStatus.Show) {
            OnAdClosed();
        }
        this.AdStatus = AdStatus.None;
    }
}
}
