/*
 * Contract for SDK-wide calls: initialization by app id, app volume and mute, and iOS
 * pause-on-background.
 */
namespace GoogleMobileAds.Common
{
    // The interface for IMobileAdsClient.
    public interface IMobileAdsClient
    {
        void Initialize(string appId);
        void SetApplicationVolume(float volume);
        void SetApplicationMuted(bool muted);
        void SetiOSAppPauseOnBackground(bool pause);
    }
}
