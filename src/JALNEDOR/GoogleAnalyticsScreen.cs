/*
 * Logs the configured title as a screen view each time the component is enabled, unless onEnable
 * is cleared in the inspector.
 */
using UnityEngine;

namespace JALNEDOR
{
    public class GoogleAnalyticsScreen : MonoBehaviour
    {
        [SerializeField] private string title = "Title";
        [SerializeField] private bool onEnable = true;

        private void OnEnable()
        {
            if (onEnable)
            {
                GoogleAnalytics.LogScreen(title);
            }
        }
    }
}
