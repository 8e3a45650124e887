/*
 * Settings asset loaded lazily from Resources under the name Url and cached in a static field.
 * Every endpoint helper takes the base URL from _default and appends a fixed path segment plus the
 * caller's suffix; the store properties end in a slash and take no suffix. The base comes from the
 * android platform entry, and its test flag chooses between the testing and production values.
 */
using UnityEngine;

namespace JALNEDOR {

public class Url : ScriptableObject {

    [System.Serializable]
    public class Environment {

        [System.Serializable]
        public class Platform {
            /// <summary>
            /// When true, Url returns _testing instead of _production.
            /// </summary>
            public bool _testMode;
            [TextArea] public string _production;
            [TextArea] public string _testing;
        }

        public Platform _android;
        public Platform _ios;
        /// <summary>
        /// Reads only _android; _ios is not consulted.
        /// </summary>
        public string Url {
            get {

                Platform platform = null;
                platform = _android;
                if( platform == null ) {
                    Debug.LogError("AAA");
                    if (_android == null) {
                        Debug.LogError("BBB");
                    }
                }
                
                if( platform._testMode) {
                    return platform._testing;
                }
                return platform._production;
            }
        }
    }

    private static Url _instance = null;
    /// <summary>
    /// Resources.Load is retried on each access for as long as the asset is not found.
    /// </summary>
    public static Url Instance {
        get {
            if (_instance == null) {
                _instance = Resources.Load<Url>(nameof(Url));
            }
            return _instance;
        }
    }

    /// <summary>
    /// The single environment that all helpers read; it must be set on the asset.
    /// </summary>
    [SerializeField] private Environment _default;
    /// <summary>
    /// Example: with base B, FeedBack("Send") gives "B/FeedBack/Send". No separator is added or
    /// trimmed, so a base ending in a slash yields a double slash.
    /// </summary>
    public static string FeedBack(string add) {
        return Instance._default.Url + "/FeedBack/" + add;
    }
    public static string GameHistory(string add) {
        return Instance._default.Url + "/GameHistory/" + add;
    }
    public static string UserData(string add) {
        return Instance._default.Url + "/UserData/" + add;
    }

    public static string BadmintonUser(string add) {
        return Instance._default.Url + "/BadmintonUser/" + add;
    }
    public static string Account(string add) {
        return Instance._default.Url + "/Account/" + add;
    }
    public static string General(string add) {

        return Instance._default.Url + "/General/" + add;
    }
    public static string Incentive(string add) {
        return Instance._default.Url + "/Incentive/" + add;
    }
    public static string User(string add) {
        return Instance._default.Url + "/User/" + add;
    }
    public static string Referrer(string add) {
        return Instance._default.Url + "/Referrer/" + add;
    }
    public static string History(string add) {
        return Instance._default.Url + "/History/" + add;
    }
    public static string Present(string add) {
        return Instance._default.Url + "/Present/" + add;
    }
    public static string Takeover(string add) {
        return Instance._default.Url + "/Takeover/" + add;
    }
    public static string Purchase(string add) {
        return Instance._default.Url + "/Purchase/" + add;
    }

    /// <summary>
    /// Ends with a slash and takes no suffix, unlike the methods above.
    /// </summary>
    public static string AndroidConsumable {
        get {
            return Instance._default.Url + "/AndroidConsumable/";
        }
    }

    public static string AndroidSubscription {
        get {
            return Instance._default.Url + "/AndroidSubscription/";
        }
    }

    public static string iOSConsumable {
        get {
            return Instance._default.Url + "/iOSConsumable/";
        }
    }

    public static string iOSSubscription {
        get {
            return Instance._default.Url + "/iOSSubscription/";
        }
    }
}

}
