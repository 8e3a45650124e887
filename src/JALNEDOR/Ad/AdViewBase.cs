/*
 * Subclasses call the protected On methods when their network reports an event. Each one sets
 * AdStatus where it applies and forwards the event to every listener collected so far. Listeners
 * build up across LoadAd, ShowAd and CloseAd without duplicates, and one is removed only once it
 * is a destroyed Unity object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALNEDOR.Ad {
/// <summary>
/// The base of one ad network's view: it keeps the listeners handed to LoadAd, ShowAd and CloseAd
/// and passes each event on to them.
/// </summary>
public abstract class AdViewBase : MonoBehaviour {
    readonly List<IAdEvent> _iAdEventList = new List<IAdEvent>();

    public AdStatus AdStatus { get; protected set; }

    public virtual void LoadAd(IAdEvent[] iAdEventArray) {
        AddEvents(iAdEventArray);
    }

    public virtual void ShowAd(IAdEvent[] iAdEventArray) {
        AddEvents(iAdEventArray);
    }

    public virtual void CloseAd(IAdEvent[] iAdEventArray) {
        AddEvents(iAdEventArray);
    }

    protected void OnAdLoaded(params object[] args) {
        this.AdStatus = AdStatus.Loaded;
        ExecuteEvent(e => e.OnAdLoaded(args));
    }

    protected void OnAdFailedToLoad(params object[] args) {
        this.AdStatus = AdStatus.FailedToLoad;
        ExecuteEvent(e => e.OnAdFailedToLoad(args));
    }

    protected void OnAdOpening(params object[] args) {
        ExecuteEvent(e => e.OnAdOpening(args));
    }

    protected void OnAdClosed(params object[] args) {
        ExecuteEvent(e => e.OnAdClosed(args));
    }

    protected void OnAdLeavingApplication(params object[] args) {
        ExecuteEvent(e => e.OnAdLeavingApplication(args));
    }

    protected void OnAdRewarded(params object[] args) {
        ExecuteEvent(e => e.OnAdRewarded(args));
    }

    void AddEvents(IAdEvent[] iAdEventArray) {
        if (iAdEventArray == null) { return; }
        foreach (var e in iAdEventArray) {
            if (e != null && !_iAdEventList.Contains(e)) {
                _iAdEventList.Add(e);
            }
        }
    }

    void ExecuteEvent(System.Action<IAdEvent> action) {
        // Looping over a copy lets destroyed listeners be removed, and lets a callback add
        // listeners, without breaking the loop.
        foreach (var e in _iAdEventList.ToArray()) {
            // Unity's overloaded == treats a destroyed object as null, so a destroyed component is
            // dropped instead of called.
            if (e is Object o && o == null) {
                _iAdEventList.Remove(e);
                continue;
            }
            action(e);
        }
    }
}
}
