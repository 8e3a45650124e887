// Stand-in for Firebase Analytics: every call is logged on standard output, nothing is sent.
using System.Collections.Generic;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public const string UserPropertySignUpMethod = "sign_up_method";
        public const string EventLogin = "login";

        public static string UserId { get; private set; }
        public static readonly List<string> LoggedEvents = new List<string>();

        public static void SetAnalyticsCollectionEnabled(bool enabled)
        {
            Log("collection enabled " + enabled);
        }

        public static void SetUserProperty(string name, string property)
        {
            Log("user property " + name + " = " + property);
        }

        public static void SetUserId(string userId)
        {
            UserId = userId;
            Log("user id " + userId);
        }

        public static void LogEvent(string name)
        {
            // Names are kept in LoggedEvents for reading later; the Firebase SDK has no such list
            // and uploads events instead.
            LoggedEvents.Add(name);
            Log("event " + name);
        }

        static void Log(string message)
        {
            UnityEngine.Debug.Log("[FirebaseAnalytics] " + message);
        }
    }
}
