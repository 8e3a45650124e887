/*
 * A component that sends its configured event name and description to GoogleAnalytics.LogEvent. It
 * does so on each enable when _onEnable is set, and whenever OnClick is called, for example from a
 * UI button.
 */
using UnityEngine;

namespace JALNEDOR
{
    public class GoogleAnalyticsEvent : MonoBehaviour
    {
        [SerializeField] private bool _onEnable;
        [SerializeField] private string _eventName = "Click";
        [SerializeField] private string _description = string.Empty;

        private void OnEnable()
        {
            if (_onEnable)
            {
                GoogleAnalytics.LogEvent(_eventName, _description);
            }
        }

        public void OnClick()
        {
            GoogleAnalytics.LogEvent(_eventName, _description);
        }
    }
}
