/*
 * Ad loader contract: LoadAd takes a request, and two events report either a load failure or a
 * loaded custom native template ad.
 */
using System;
namespace GoogleMobileAds.Common
{
    /// The IAdLoaderClient interface.
    public interface IAdLoaderClient
    {
        event EventHandler<Api.AdFailedToLoadEventArgs> OnAdFailedToLoad;
        event EventHandler<Api.CustomNativeEventArgs> OnCustomNativeTemplateAdLoaded;

        // Loads an ad.
        void LoadAd(GoogleMobileAds.Api.AdRequest request);
    }
}
