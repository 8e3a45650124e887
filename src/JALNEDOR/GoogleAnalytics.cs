/*
 * Sends screen views, events and purchase transactions to the Google Analytics Measurement
 * Protocol collect endpoint as plain GET requests. Each Log method builds a query string from app,
 * screen, language and device data plus its own fields. It then wraps a callback that logs the
 * request and response, and starts the Thread coroutine on the persistent GoogleAnalyticsThread
 * host. The tracking id comes from a GoogleAnalytics asset loaded lazily from Resources, and the
 * client id is a device identifier cached in PlayerPrefs under its own key. Calls return at once,
 * and results only reach the Unity log.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

// Google Analytics wrapper class for unity
namespace JALNEDOR
{
    public class GoogleAnalytics : ScriptableObject
    {

        // ---- member ----

        private static GoogleAnalytics _instance = null;

        /// <summary>
        /// Holds one tracking id per platform, as set in the asset's inspector.
        /// </summary>
        [Serializable]
        public class Environment
        {
            public string editor;
            public string android;
            public string ios;

            /// <summary>
            /// Returns the android entry whatever the running platform is.
            /// </summary>
            public string Id
            {
                get
                {
                    return android;
                }
            }
        }

        /// <summary>
        /// Serialized on the Resources asset; every Log call reads its Id while building the URL.
        /// </summary>
        [SerializeField] private Environment _trackingId;

        private static GoogleAnalytics Instance
        {
            get
            {
                // Loads the asset named after the class from a Resources folder on first use. If
                // no such asset exists, the result stays null and each Log call throws when it
                // reads _trackingId.
                if (_instance == null)
                {
                    _instance = Resources.Load<GoogleAnalytics>(typeof(GoogleAnalytics).Name);
                }

                return _instance;
            }
        }

        private const string DeviceUniqueIdentifierKey = "JALNEDOR.GoogleAnalytics.DeviceUniqueIdentifier";

        public static string DeviceUniqueIdentifier
        {
            get
            {
                // Uses a different PlayerPrefs key from DeviceIdentifierCustom, so the two caches
                // are independent even though both are filled from
                // SystemInfo.deviceUniqueIdentifier.
                var deviceUniqueIdentifier = PlayerPrefs.GetString(DeviceUniqueIdentifierKey, null);

                if (string.IsNullOrEmpty(deviceUniqueIdentifier))
                {
                    deviceUniqueIdentifier = SystemInfo.deviceUniqueIdentifier;

                    PlayerPrefs.SetString(DeviceUniqueIdentifierKey, deviceUniqueIdentifier);
                    PlayerPrefs.Save();
                }

                return deviceUniqueIdentifier;
            }
        }


        // ---- static method  ----


        // logScreen...
        public static void LogScreen(string screenName)
        {
            // The fixed parameters shared by all three Log methods come first. cd carries the
            // screen name, escaped so that spaces and symbols survive in the query string.
            var url = "https://www.google-analytics.com/collect?v=1"
                    + "&ul=" + WWW.EscapeURL(Application.systemLanguage.ToString())
                    + "&t=appview"
                    + "&sr=" + Screen.width + "x" + Screen.height
                    + "&an=" + WWW.EscapeURL(Application.productName) + "&a=448166238"
                    + "&tid=" + Instance._trackingId.Id
                    + "&aid=" + Application.identifier
                    + "&cid=" + WWW.EscapeURL(DeviceUniqueIdentifier)
                    + "&_u=.sB"
                    + "&av=" + Application.version
                    + "&_v=ma1b3&qt=2500&z=185"
                    + "&cd=" + WWW.EscapeURL(screenName);

            // Runs after the request finishes. A null or empty error counts as success, and either
            // way the URL, response body and screen name are written to the log.
            Action<WWW> result = www =>
            {
                if (string.IsNullOrEmpty(www.error) == true)
                {
                    Debug.Log(Joint("url", url, "www.text", www.text, "title", screenName));
                }
                else
                {
                    Debug.LogError(Joint("url", url, "www.text", www.text, "www.error", www.error, "title", screenName));
                }
            };

            // Coroutines need a live MonoBehaviour and this ScriptableObject is not one, so the
            // request runs on the shared persistent host.
            GoogleAnalyticsThread.Instance.StartCoroutine(Thread(url, result));
        }

        // logEvent...
        public static void LogEvent(string eventName, string description)
        {
            // Uses the same fixed parameters as LogScreen with hit type event; ec and ea carry the
            // escaped event name and description.
            var url = "https://www.google-analytics.com/collect?v=1"
                + "&ul=" + WWW.EscapeURL(Application.systemLanguage.ToString())
                + "&t=event"
                + "&sr=" + Screen.width + "x" + Screen.height
                + "&an=" + WWW.EscapeURL(Application.productName) + "&a=448166238"
                + "&tid=" + Instance._trackingId.Id
                + "&aid=" + Application.identifier
                + "&cid=" + WWW.EscapeURL(DeviceUniqueIdentifier)
                + "&_u=.sB"
                + "&av=" + Application.version
                + "&_v=ma1b3&qt=2500&z=185"
                + "&ec=" + WWW.EscapeURL(eventName)
                + "&ea=" + WWW.EscapeURL(description);

            Action<WWW> result = www =>
            {
                if (string.IsNullOrEmpty(www.error) == true)
                {
                    Debug.Log(Joint("url", url, "www.text", www.text, "eventName", eventName, "description", description));
                }
                else
                {
                    Debug.LogError(Joint("url", url, "www.text", www.text, "www.error", www.error, "eventName", eventName, "description", description));
                }
            };

            GoogleAnalyticsThread.Instance.StartCoroutine(Thread(url, result));
        }

        // logPurchase...
        public static void LogPurchase(int productIndex, string productId, string itemName, string sku, string price, string itemNum, string transactionId, string cu = null)
        {
            const string BaseProductPrefix = "&pr";
            // Product fields are keyed by index, so productIndex 1 yields parameters such as
            // pr1id, pr1nm, pr1pr and pr1qt in the URL.
            var productPrefix = BaseProductPrefix + productIndex;

            // sku fills the product id field. price is sent both as the product price and as the
            // transaction revenue tr, and cu is added only when it is non-empty.
            var url = "https://www.google-analytics.com/collect?v=1"
                + "&ul=" + WWW.EscapeURL(Application.systemLanguage.ToString())
                + "&t=transaction"
                + "&sr=" + Screen.width + "x" + Screen.height
                + "&an=" + WWW.EscapeURL(Application.productName) + "&a=448166238"
                + "&tid=" + Instance._trackingId.Id
                + "&aid=" + Application.identifier
                + "&cid=" + WWW.EscapeURL(DeviceUniqueIdentifier)
                + "&_u=.sB"
                + "&av=" + Application.version
                + "&_v=ma1b3"
                + "&pa=purchase"
                + (string.IsNullOrEmpty(cu) ? string.Empty : "&cu=" + cu)
                + productPrefix + "id=" + WWW.EscapeURL(sku) + productPrefix + "nm=" + WWW.EscapeURL(itemName) + productPrefix + "pr=" + WWW.EscapeURL(price) + productPrefix + "qt=" + WWW.EscapeURL(itemNum)
                + "&ta=Google%20Store"
                + "&ti" + "=" + WWW.EscapeURL(transactionId)
                + "&tr=" + WWW.EscapeURL(price)
                + "&qt=2500&z=185";

            Action<WWW> result = www =>
            {
                if (string.IsNullOrEmpty(www.error) == true)
                {
                    Debug.Log(Joint("url", url, "www.text", www.text
                        , "productIndex", productIndex, "productId", productId, "itemName", itemName, "sku", sku, "price", price, "itemNum", itemNum
                        , "transactionId", transactionId, "cu", cu)
                    );
                }
                else
                {
                    Debug.LogError(Joint("url", url, "www.text", www.text, "www.error", www.error
                        , "productIndex", productIndex, "productId", productId, "itemName", itemName, "sku", sku, "price", price, "itemNum", itemNum
                        , "transactionId", transactionId, "cu", cu)
                    );
                }
            };

            GoogleAnalyticsThread.Instance.StartCoroutine(Thread(url, result));
        }


        // ---- thread ----

        private static IEnumerator Thread(string url, Action<WWW> result)
        {
            // The using block disposes the WWW after the callback returns, so the callback has to
            // read text and error synchronously.
            using (var www = new WWW(url))
            {
                // Polls once per frame until the request completes, then hands the finished WWW to
                // the callback on the main thread.
                while (www.isDone == false)
                {
                    yield return null;
                }

                if (result != null)
                {
                    result(www);
                }
            }
        }


        // ---- utility function ----

        private static string Joint(params object[] keyPair)
        {
            var sb = new StringBuilder();
            // Keys pass through this lambda, so a null key becomes the word null. Values go
            // straight to Append(object), which appends nothing for null.
            Func<object, string> toString = s => s == null ? "null" : s.ToString();

            // Walks pairs by starting at the value index: Joint("a", 1, "b") yields "a:1\n", and a
            // trailing key without a value is dropped.
            for (var i = 1; i < keyPair.Length; i += 2)
            {
                sb.Append(toString(keyPair[i - 1])).Append(':').Append(keyPair[i]).Append('\n');
            }

            return sb.ToString();
        }
    }
}
