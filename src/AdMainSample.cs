/*
 * Sample screen that drives an AdLauncher from UI buttons and logs every ad event on screen. Load
 * registers this object as a listener and starts a spinner through the _update hook, and a Loaded
 * or FailedToLoad event clears the hook. Each event prepends a line to _temp, and Update moves the
 * buffered lines to the top of _log once per frame, so the newest entry is always first.
 */
using JALNEDOR.Ad;
using UnityEngine;
using UnityEngine.UI;

public class AdMainSample : AdEventBase {
    #region インスペクタ

    [SerializeField] protected AdLauncher _adLauncher;

    [SerializeField] protected Image _image;

    [SerializeField] protected Text _log;
    #endregion

    #region 変数
    /// <summary>
    /// Per-frame hook run by Update; Load sets it to Loading so the image spins until a load result
    /// arrives.
    /// </summary>
    protected System.Action _update;

    /// <summary>
    /// Lines not yet shown. Each entry ends in a newline, so "X : LoadAd\n" is flushed as "X :
    /// LoadAd\n\n" above the older log, leaving a blank line between batches.
    /// </summary>
    protected string _temp = string.Empty;
    #endregion

    #region プロパティ
    #endregion

    #region MonoBehaviourメソッド
    void Update() {
        if (_update != null) {
            this._update.Invoke();
        }
        if (!string.IsNullOrEmpty(_temp)) {
            _log.text = _temp + "\n" + _log.text;
            _temp = string.Empty;
        }
    }
    #endregion


    #region イベント

    void Loading() {
        _image.transform.Rotate(0, 0, 2);
    }

    /// <summary>
    /// Passes this object as a listener, so the launcher hands it to the chosen view and the
    /// results arrive in the IAdEvent methods below.
    /// </summary>
    public void Load() {
        this._update = this.Loading;
        _adLauncher.LoadAd(this);
        _temp = _adLauncher.CurrentAdView.GetType().Name + " : LoadAd" + "\n" + _temp;
    }

    public void Show() {
        _adLauncher.ShowAd();
        _temp = _adLauncher.CurrentAdView.GetType().Name + " : ShowAd" + "\n" + _temp;
    }

    /// <summary>
    /// Activeを切り替える
    /// </summary>
    public void SwitchActive(GameObject g) {
        if (g != null) {
            g.SetActive(!g.activeSelf);
        }
    }

    #endregion

    #region IAdEvent
    public override void OnAdLoaded(params object[] args) {
        Debug.Log("########## OnAdLoaded");
        _update = null;
        _temp = _adLauncher.CurrentAdView.GetType().Name + " : OnAdLoaded" + "\n" + _temp;
    }
    public override void OnAdFailedToLoad(params object[] args) {
        Debug.Log("########## OnAdFailedToLoad");
        _update = null;
        _temp = _adLauncher.CurrentAdView.GetType().Name + " : OnAdFailedToLoad" + "\n" + _temp;
    }
    public override void OnAdOpening(params object[] args) {
        Debug.Log("########## OnAdOpening");
        _temp = _adLauncher.CurrentAdView.GetType().Name + " : OnAdOpening" + "\n" + _temp;
    }
    public override void OnAdClosed(params object[] args) {
        Debug.Log("########## OnAdClosed");
        _temp = _adLauncher.CurrentAdView.GetType().Name + " : OnAdClosed" + "\n" + _temp;
    }

    public override void OnAdLeavingApplication(params object[] args) {
        Debug.Log("########## OnAdLeavingApplication");
        _temp = _adLauncher.CurrentAdView.GetType().Name + " : OnAdLeavingApplication" + "\n" + _temp;
    }

    public override void OnAdRewarded(params object[] args) {
        Debug.Log("########## OnAdRewarded");
        _temp = _adLauncher.CurrentAdView.GetType().Name + " : OnAdRewarded" + "\n" + _temp;
    }
    #endregion
}
