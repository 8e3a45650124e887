/*
 * Abstract MonoBehaviour form of IAdEvent, so listeners can be assigned in serialized lists such
 * as AdLauncher's event list; each subclass must handle all six ad callbacks.
 */
using UnityEngine;

namespace JALNEDOR.Ad {
public abstract class AdEventBase : MonoBehaviour, IAdEvent {
    public abstract void OnAdLoaded(params object[] args);
    public abstract void OnAdFailedToLoad(params object[] args);
    public abstract void OnAdOpening(params object[] args);
    public abstract void OnAdClosed(params object[] args);
    public abstract void OnAdLeavingApplication(params object[] args);
    public abstract void OnAdRewarded(params object[] args);
}
}
