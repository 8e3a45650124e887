/*
 * Polls AdManager.AdStatus every frame and raises the matching UnityEvent. Loaded and FailedToLoad
 * fire on each frame the status holds, unless _loadedDestroy removes the component after the first
 * firing; Show fires every frame while the ad is shown.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace JALNEDOR.Ad {
    public class AdManagerListener : MonoBehaviour {

        [SerializeField] UnityEngine.Events.UnityEvent _loaded = default;
        [SerializeField] UnityEngine.Events.UnityEvent _failedToLoad = default;
        [SerializeField] UnityEngine.Events.UnityEvent _show = default;
        [SerializeField] bool _loadedDestroy = default;

        void Update() {

            switch (AdManager.AdStatus) {
                case AdStatus.None:
                    break;
                case AdStatus.Loading:
                    break;
                case AdStatus.Loaded:
                    _loaded.Invoke();
                    if (_loadedDestroy) {
                        // Disabling stops further Update calls at once, since Destroy only takes
                        // effect at the end of the frame.
                        enabled = false;
                        Destroy(this);
                    }
                    break;
                case AdStatus.FailedToLoad:
                    _failedToLoad.Invoke();
                    if (_loadedDestroy) {
                        enabled = false;
                        Destroy(this);
                    }
                    break;

                case AdStatus.Show:
                    _show.Invoke();
                    break;
            }
        }
    }
}
