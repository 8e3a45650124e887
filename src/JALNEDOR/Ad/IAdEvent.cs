/*
 * Each callback receives loosely typed arguments as a params object array, so handlers must know
 * what each caller passes and cast it themselves.
 */
using UnityEngine;

namespace JALNEDOR.Ad
{
    /// <summary>
    /// AdMobで採用されている、広告のイベント名
    /// </summary>
    public interface IAdEvent
    {
        void OnAdLoaded(params object[] args);
        void OnAdFailedToLoad(params object[] args);
        void OnAdOpening(params object[] args);
        void OnAdClosed(params object[] args);
        void OnAdLeavingApplication(params object[] args);
        void OnAdRewarded(params object[] args);
    }
}
