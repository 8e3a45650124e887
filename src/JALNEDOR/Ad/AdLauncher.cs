/*
 * Runs one ad slot: it picks an entry through AdManager.Judge for its spot, indexes _adViewList by
 * that entry's type, and forwards load, show and close to that view. It adds itself to the
 * listeners passed on load, so the view's callbacks come back here and are relayed to the
 * inspector's _adEventList. While AdManager is still Loading or has FailedToLoad, every request is
 * answered with a load failure instead. The chosen view is cached and reused until a later LoadAd
 * lottery hits again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace JALNEDOR.Ad {
public class AdLauncher : MonoBehaviour, IAdEvent {

    #region インスペクタ
    /// <summary>
    /// Spot number matched against each entry's spot in the lottery.
    /// </summary>
    [SerializeField] int _spot = default;
    [SerializeField] bool _onEnableOpen = default;
    [SerializeField] bool _onDisableClose = default;
    #endregion

    #region 変数
    AdViewBase _adViewBase = default;
    AdParameter _adParameter = default;
    [SerializeField] List<AdViewBase> _adViewList = new List<AdViewBase>();

    [SerializeField] List<AdEventBase> _adEventList = new List<AdEventBase>();
    #endregion

    #region プロパティ
    /// <summary>
    /// Runs the lottery lazily on the first read. A miss or an out-of-range type leaves it null, so
    /// each later read rolls again until one hits.
    /// </summary>
    public AdViewBase CurrentAdView {
        get {
            if (_adViewBase == null) {
                if (AdManager.AdStatus == AdStatus.FailedToLoad || AdManager.AdStatus == AdStatus.Loading) {
                    return _adViewBase;
                }

                this._adParameter = AdManager.Judge(_spot);
                if (_adParameter == null || _adParameter.type >= _adViewList.Count) {
                    return _adViewBase;
                }
                this._adViewBase = _adViewList[_adParameter.type];
            }
            return _adViewBase;
        }

        private set {
            this._adViewBase = value;
        }
    }
    #endregion

    #region MonoBehaviourメソッド
    void OnEnable() {
        if (_onEnableOpen) {
            // With no view yet (the list still loading, or the lottery missed) a load is tried.
            // The launcher relays every event to _adEventList, so the list is not handed on too.
            switch (this.CurrentAdView == null ? AdStatus.None : this.CurrentAdView.AdStatus) {
                case AdStatus.None:
                case AdStatus.FailedToLoad:
                    this.LoadAd();
                    break;
                case AdStatus.Loaded:
                    this.ShowAd();
                    break;
            }
        }
    }
    void OnDisable() {
        if (_onDisableClose) {
            this.CloseAd();
        }
    }
    #endregion

    #region publicメソッド
    /// <summary>
    /// Callers are notified only through the view. This launcher goes first in the array, followed
    /// by the given listeners.
    /// </summary>
    public virtual void LoadAd(params IAdEvent[] iAdEventArray) {
        var list = new List<IAdEvent>();
        list.Add(this);
        list.AddRange(iAdEventArray);

        if (AdManager.AdStatus == AdStatus.FailedToLoad || AdManager.AdStatus == AdStatus.Loading) {
            // Only _adEventList hears this failure; the listeners passed in are not told.
            this.OnAdFailedToLoad();
            return;
        }

        this._adParameter = AdManager.Judge(_spot);

        // A lottery miss returns before assignment, so any previously chosen view stays current
        // but is not loaded again.
        if (_adParameter == null || _adParameter.type >= _adViewList.Count) {
            return;
        }
        CurrentAdView = _adViewList[_adParameter.type];

        if (this.CurrentAdView == null) {
            return;
        }
        this.CurrentAdView.LoadAd(list.ToArray());
    }

    public virtual void ShowAd(params IAdEvent[] iAdEventArray) {
        if (AdManager.AdStatus == AdStatus.FailedToLoad || AdManager.AdStatus == AdStatus.Loading) {
            this.OnAdFailedToLoad();
            return;
        }

        if (this.CurrentAdView != null) {
            this.CurrentAdView.ShowAd(iAdEventArray);
        }
    }

    public virtual void CloseAd(params IAdEvent[] iAdEventArray) {
        if (AdManager.AdStatus == AdStatus.FailedToLoad || AdManager.AdStatus == AdStatus.Loading) {
            this.OnAdFailedToLoad();
            return;
        }

        if (this.CurrentAdView != null) {
            this.CurrentAdView.CloseAd(iAdEventArray);
        }
    }

    /// <summary>
    /// Only a view of the AdMob mediation banner type can hide; other views ignore this call.
    /// </summary>
    public void HideAd() {
        if (this.CurrentAdView != null) {
            (CurrentAdView as AdMobMediationBannerView)?.HideAd();
        }
    }
    #endregion

    #region IAdEvent
    /// <summary>
    /// With _onEnableOpen set, a finished load shows the ad straight away, before the listeners are
    /// told.
    /// </summary>
    public virtual void OnAdLoaded(params object[] args) {
        if (_onEnableOpen) {
            this.ShowAd();
        }
        ExecuteEvent(_adEventList, (action) => action.OnAdLoaded(args));
    }

    public virtual void OnAdFailedToLoad(params object[] args) {
        ExecuteEvent(_adEventList, (action) => action.OnAdFailedToLoad(args));
    }

    public virtual void OnAdOpening(params object[] args) {
        ExecuteEvent(_adEventList, (action) => action.OnAdOpening(args));
    }

    public virtual void OnAdClosed(params object[] args) {
        ExecuteEvent(_adEventList, (action) => action.OnAdClosed(args));
    }

    public virtual void OnAdLeavingApplication(params object[] args) {
        ExecuteEvent(_adEventList, (action) => action.OnAdLeavingApplication(args));
    }

    public virtual void OnAdRewarded(params object[] args) {
        ExecuteEvent(_adEventList, (action) => action.OnAdRewarded(args));
    }
    #endregion

    #region privateメソッド
    /// <summary>
    /// Walks backwards so that removing destroyed or null entries does not skip the next one. An
    /// exception thrown by one listener is swallowed, so the rest still run.
    /// </summary>
    protected virtual void ExecuteEvent(List<AdEventBase> iAdEventList, Action<IAdEvent> action) {
        if (iAdEventList == null) { return; }

        for (var i = iAdEventList.Count - 1; 0 <= i; i--) {
            if (iAdEventList[i] == null) {
                iAdEventList.RemoveAt(i);
                continue;
            }
            try {
                action.Invoke(iAdEventList[i]);
            } catch {
            }
        }
    }
    #endregion
}
}
