/*
 * Ad view that drives the scene's native movie utility, which is found once by FindObjectOfType
 * and kept in a static field shared by all instances. Load reports success as soon as the load is
 * requested. Show reports opening, reward and close as soon as play starts, so listeners never
 * wait for playback. Close hides the movie and resets the status to None, which makes AdLauncher's
 * OnEnable load again.
 */
using UnityEngine;

namespace JALNEDOR.Ad {
    public class AdfurikunMovieNativeAdView : AdViewBase {
        AdfurikunMovieNativeAdViewThread _adfurikunMovieNativeAdViewThread = default;
        public static AdfurikunMovieNativeAdViewUtility AdfurikunMovieNativeAdViewUtility {
            get {
                if (_adfurikunMovieNativeAdViewUtility == null) {
                    _adfurikunMovieNativeAdViewUtility = FindObjectOfType<AdfurikunMovieNativeAdViewUtility>();
                }
                return _adfurikunMovieNativeAdViewUtility;
            }
        }
        static AdfurikunMovieNativeAdViewUtility _adfurikunMovieNativeAdViewUtility = null;
        public override void LoadAd(IAdEvent[] iAdEventArray) {
            // The status is set before the base call, so it already reads Loading during that
            // call.
            this.AdStatus = AdStatus.Loading;
            base.LoadAd(iAdEventArray);


            if (_adfurikunMovieNativeAdViewThread == null) {
                var rectOrigin = new Vector2(0f, Screen.height * 0.85f);
                var rect = new Vector2(Screen.width, Screen.height * (1f - 0.85f));
                Debug.Log("AAAAAAAAAAAAAAAAA position : " + rectOrigin);
                Debug.Log("AAAAAAAAAAAAAAAAA position : " + rect);

                // Places the movie over the whole screen, from (0,0) to the full screen size.
                AdfurikunMovieNativeAdViewUtility.setMovieNativeAdView(0f, 0f, Screen.width, Screen.height);
                AdfurikunMovieNativeAdViewUtility.loadMovieNativeAdView();
            }
            OnAdLoaded();
        }

        public override void ShowAd(IAdEvent[] iAdEventArray) {
            this.AdStatus = AdStatus.Show;
            base.ShowAd(iAdEventArray);
            AdfurikunMovieNativeAdViewUtility.playMovieNativeAdView();
            this.OnAdOpening();
            // Opening, rewarded and closed are all reported right after play starts.
            this.OnAdRewarded();
            this.OnAdClosed();
        }

        public override void CloseAd(IAdEvent[] iAdEventArray) {
            base.CloseAd(iAdEventArray);

            AdfurikunMovieNativeAdViewUtility.pauseMovieNativeAdView();
            AdfurikunMovieNativeAdViewUtility.hideMovieNativeAdView();
            OnAdClosed();
            this.AdStatus = AdStatus.None;
        }
    }
}
