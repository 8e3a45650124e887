using System.Collections;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace JALNEDOR.Ad {
/// <summary>
/// Settings asset at Resources/Ad/AdManager. Holds the ad list URL and the fallbacks.
/// </summary>
public class AdManager : ScriptableObject {

    [System.Serializable]
    public class Environment {
        public string _android;
        public string _iOS;

        public string Url {
            get {
#if UNITY_IOS
                return _iOS;
#else
                return _android;
#endif
            }
        }
    }

    #region インスペクター
    [SerializeField] Environment _url = default;
    [SerializeField] bool _useLastData = true;
    [SerializeField] AdParameter[] _useDefaultData = default;
    #endregion

    #region 変数
    const string LastDataKey = nameof(AdManager) + "." + nameof(LastData);
    static AdManager _instance;
    static MonoBehaviour _thread;

    #endregion

    #region イベント
    public static System.Action<AdInformation> OnLoaded;
    #endregion
    #region プロパティ

    /// <summary>
    /// 広告情報
    /// </summary>
    public static AdInformation AdView { get; private set; } = default;

    /// <summary>
    /// ロード状態
    /// </summary>
    public static AdStatus AdStatus { get { return _adStatus; } private set { _adStatus = value; } }
    /// <summary>
    /// Starts as Loading, so launchers refuse to act until the list fetch finishes.
    /// </summary>
    static AdStatus _adStatus = AdStatus.Loading;

    /// <summary>
    /// 広告情報
    /// </summary>
    public static AdParameter[] AdParameter {
        get {
            if (AdView == null || AdView.adList == null || AdView.adList.Length == 0) {
                return null;
            }
            return AdView.adList;
        }
    }
    private static AdManager Instance {
        get {
            if (_instance == null) {
                _instance = Resources.Load<AdManager>("Ad/AdManager");
            }
            return _instance;
        }
    }
    #endregion

    #region 初期化
    public static void Initialize() {
        // Runs once per app; later calls do nothing while the hidden host object exists.
        if (_thread == null) {
            //自身が破壊されても、GetAdListが終了しないように独自のスレッドを用いる
            GameObject obj = new GameObject("Ad Thread");// ゲームオブジェクト作る
            DontDestroyOnLoad(obj);
            _thread = obj.AddComponent<AdThread>();

            _thread.StartCoroutine(GetAdListThread(Instance._url.Url + "/Ad/GetAdList"));
            _thread.StartCoroutine(InsertAdvertisingIdThread(Instance._url.Url + "/Ad/InsertAdvertisingId", AdvertisingId));
        }
    }

    static string LastData {
        get {
            return PlayerPrefs.GetString(LastDataKey, string.Empty);
        }
        set {
            PlayerPrefs.SetString(LastDataKey, value);
            PlayerPrefs.Save();
        }
    }
    #endregion

    #region 
    static IEnumerator GetAdListThread(string url) {
        var www = new WWW(url);
        var start = System.DateTime.Now;
        while (true) {
            if (www.isDone) {
                var log = nameof(AdManager) + " Url : " + url;
                if (string.IsNullOrEmpty(www.error)) {
                    var getAd = www.text;
                    log += "\n" + getAd;

                    // An empty or unreadable response leaves the cached copy unchanged, and the
                    // fallbacks below take over.
                    try {
                        AdView = JsonUtility.FromJson<AdInformation>(getAd);
                        if (!string.IsNullOrEmpty(getAd)) {
                            LastData = getAd;
                        }
                    } catch (System.ArgumentException e) {
                        log += "\n" + e.Message;
                    }
                    Debug.Log(log);
                } else {
                    log += "\n" + www.error;
                    Debug.LogError(log);
                }
                break;
            }
            yield return null;
        }

        // Fallback order: fresh server data, then the cached response, then the inspector
        // defaults.
        if (AdView == null || AdView.adList == null || AdView.adList.Length == 0) {
            if (Instance._useLastData) {
                var lastData = LastData;
                if (!string.IsNullOrEmpty(lastData)) {
                    AdView = JsonUtility.FromJson<AdInformation>(lastData);
                }
            }
        }

        if (AdView == null || AdView.adList == null || AdView.adList.Length == 0) {
            if (Instance._useDefaultData != null && Instance._useDefaultData.Length != 0) {
                AdView = new AdInformation(Instance._useDefaultData);
            }
        }

        // Loaded is set even when the list is empty as long as the object exists; FailedToLoad
        // only when nothing could be parsed.
        if (AdView == null) {
            AdStatus = AdStatus.FailedToLoad;
        } else {
            AdStatus = AdStatus.Loaded;
        }

        if (OnLoaded != null) {
            OnLoaded.Invoke(AdView);
        }
    }
    #endregion

    /// <summary>
    /// 抽選を行い、当たった人は利用する広告データを受け取ります
    /// </summary>
    public static AdParameter Judge(int spot) {
        return Judge(spot, AdView);
    }
    static AdParameter Judge(int spot, AdInformation adInformation) {

        if (adInformation == null || adInformation.adList == null || adInformation.adList.Length == 0) {
            return null;
        }

        // Sequential lottery over matching entries out of 100. With percents 30 and 50, the first
        // wins on a roll of 30 or less in [0,100); otherwise the second rolls in [0,70). Percents
        // summing under 100 can leave no pick.
        float limit = 100;
        for (int i = 0, size = adInformation.adList.Length; i < size; i++) {
            AdParameter ad = adInformation.adList[i];
            if (ad == null ||
                !ad.active ||
                ad.spot != spot ||
                !ad.JudgeLanguage()
                ) {
                continue;
            }

            float l = Random.Range(0f, limit);
            if (l <= ad.percent) {
                return ad;
            } else {
                limit -= ad.percent;
            }
        }
        return null;
    }
    #region InsertAdvertisingId
    static IEnumerator InsertAdvertisingIdThread(string url, string advertisingId) {
        var log = nameof(AdManager) + " Url : " + url;
        log += "\n" + nameof(AdManager) + " advertisingId : " + advertisingId;
        var key = "JALNEDOR.User.InsertAdvertisingId";

        // The id is sent once per install; the flag is stored only after a successful post.
        if (string.IsNullOrEmpty(advertisingId) ||
            PlayerPrefs.GetInt(key, 0) == 1) {
            log += "\nPlayerPrefs.GetInt(key, 0) : " + PlayerPrefs.GetInt(key, 0);
            Debug.Log(log);
            yield break;
        }

        var form = new WWWForm();
        form.AddField("advertisingId", advertisingId);
        var www = new WWW(url, form);
        while (!www.isDone) {
            yield return null;
        }
        if (string.IsNullOrEmpty(www.error)) {
            PlayerPrefs.SetInt(key, 1);
            PlayerPrefs.Save();
            log += "\nSuccess";
        } else {
            log += "\nError : " + www.error;
        }

        Debug.Log(log);
    }

    /// <summary>
    /// Calls the Google Play services Java API through JNI, so it works only on Android; where the
    /// lookup throws (another platform, or the main thread) there is no id, and none is sent.
    /// </summary>
    public static string AdvertisingId {
        get {
            try {
                var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                var currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                var idManager = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
                var adInfo = idManager.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", currentActivity);
                var advertisingId = adInfo.Call<string>("getId");
                return advertisingId;
            } catch (System.Exception) {
                return string.Empty;
            }
        }
    }
    #endregion
}
}
