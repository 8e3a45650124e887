/*
 * Provides a lazily created host object on which GoogleAnalytics runs its request coroutines.
 */
using UnityEngine;

namespace JALNEDOR
{
    public class GoogleAnalyticsThread : MonoBehaviour
    {
        private static GoogleAnalyticsThread _instance = null;
        public static GoogleAnalyticsThread Instance
        {
            get
            {
                // Unity's null check is also true for a destroyed component, so a lost host is
                // recreated. DontDestroyOnLoad keeps pending requests running across scene
                // changes.
                if (_instance == null)
                {
                    var go = new GameObject("___GoogleAnalyticsThread");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<GoogleAnalyticsThread>();
                }

                return _instance;
            }
        }
    }
}
