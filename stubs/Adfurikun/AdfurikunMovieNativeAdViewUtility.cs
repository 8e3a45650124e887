// Stand-in for the Adfurikun movie ad SDK's utility: it prepares, plays and finishes an ad at
// once when asked, and fails to prepare while NoAd is set (no ad to give). Nothing is shown.
using UnityEngine;

public class AdfurikunMovieNativeAdViewUtility : MonoBehaviour
{
    public enum ADF_MovieStatus
    {
        PREPARE_SUCCESS,
        PREPARE_FAILURE,
    }

    /// <summary>
    /// Set by a test to make the network have no ad.
    /// </summary>
    public static bool NoAd;

    public ADF_MovieStatus Status { get; private set; } = ADF_MovieStatus.PREPARE_FAILURE;
    public int PlayCount { get; private set; }

    public void setMovieNativeAdView(float x, float y, float width, float height)
    {
    }

    public void loadMovieNativeAdView()
    {
        Status = NoAd ? ADF_MovieStatus.PREPARE_FAILURE : ADF_MovieStatus.PREPARE_SUCCESS;
        Debug.Log("[Adfurikun] prepare " + Status);
    }

    public void playMovieNativeAdView()
    {
        if (Status != ADF_MovieStatus.PREPARE_SUCCESS)
        {
            Debug.Log("[Adfurikun] no ad to play");
            return;
        }
        PlayCount++;
        Debug.Log("[Adfurikun] ad played to the end");
    }

    public void pauseMovieNativeAdView()
    {
    }

    public void hideMovieNativeAdView()
    {
    }
}
