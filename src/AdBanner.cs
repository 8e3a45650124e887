/*
 * Shows a banner ad once the ad system is ready. Start either loads at once, when AdManager
 * already reports Loaded, or subscribes to the static AdManager.OnLoaded event and loads from
 * there. The first OnAdLoaded shows the banner, and the showing flag blocks further automatic
 * shows until OnAdClosed clears it. Show and Close call the launcher directly and leave the flag
 * alone.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.UI;
using JALNEDOR;
using JALNEDOR.Ad;

public class AdBanner : AdEventBase
{
    [SerializeField]
    private AdLauncher adLauncher; // ロード用

    private bool showing = false;
    /// <summary>
    /// The handler is kept in a field so that OnDestroy can remove the same delegate it added.
    /// </summary>
    private System.Action<AdInformation> onLoaded;

    void Start()
    {
        if (AdManager.AdStatus == AdStatus.Loaded)
        {
            adLauncher.LoadAd();
        }
        else
        {
            onLoaded = (adInformation) =>
            {
                adLauncher.LoadAd();
            };
            AdManager.OnLoaded += onLoaded;
        }
    }

    void OnDestroy()
    {
        // The event is static, so the handler goes with the banner.
        AdManager.OnLoaded -= onLoaded;
    }

    private void Update()
    {
        if (showing)
        {
            string activeSceneName = SceneManager.GetActiveScene().name;
        }
    }

    public void Show()
    {
        adLauncher.ShowAd();
    }

    public void Close()
    {
        adLauncher.HideAd();
    }   

    public override void OnAdLoaded(params object[] args)
    {
        if (showing)
        {
            return;
        }
        // The flag is set before ShowAd, so a repeated load event while the banner is up does
        // nothing.
        showing = true;
        adLauncher.ShowAd();
    }

    public override void OnAdFailedToLoad(params object[] args)
    {
    }

    public override void OnAdOpening(params object[] args)
    {
    }

    public override void OnAdClosed(params object[] args)
    {
        showing = false;
    }

    public override void OnAdLeavingApplication(params object[] args)
    {
    }

    public override void OnAdRewarded(params object[] args)
    {
    }
}
