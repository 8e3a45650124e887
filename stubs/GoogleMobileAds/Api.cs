// Stand-in for the Google Mobile Ads types that src names but does not hold. The banner loads at
// once and logs each show and hide on standard output; nothing is drawn.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class CustomNativeEventArgs : EventArgs
    {
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class BannerView
    {
        readonly string adUnitId;

        public BannerView(string adUnitId, AdSize adSize, int x, int y)
        {
            this.adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        /// <summary>Whether the banner was last asked to show.</summary>
        public bool Visible { get; private set; }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("[AdMob] banner " + adUnitId + " loaded");
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            Visible = true;
            Debug.Log("[AdMob] banner " + adUnitId + " shown");
        }

        public void Hide()
        {
            Visible = false;
            Debug.Log("[AdMob] banner " + adUnitId + " hidden");
        }
    }
}
