/*
 * The constructor builds a WWWForm from alternating key and value arguments and starts Connect on
 * a shared host that persists across scenes. Connect polls once per frame, and each request calls
 * exactly one of success or failure. Status records how the request ended. JsonControllerThread
 * creates its host object lazily on first use.
 */
using System;
using System.Collections;
using UnityEngine;

namespace JALNEDOR.Json
{
    /// <summary>
    /// Posts the key/value pairs as a form to url as soon as it is made, and hands the reply, read
    /// into T, to success; a network error, an empty or unreadable reply or a time-out calls
    /// failure instead.
    /// </summary>
    public class JsonController<T> where T : JsonBase
    {
        private const float TimeOutSeconds = 10f;

        public JsonConnectionStatus Status { get; private set; }

        public JsonController(string url, Action<T> success, Action failure, params object[] keyValues)
        {
            var form = new WWWForm();
            // A trailing key without a value is dropped; a null value is sent as an empty string.
            for (int i = 0; i + 1 < keyValues.Length; i += 2)
            {
                form.AddField(keyValues[i].ToString(), keyValues[i + 1] == null ? string.Empty : keyValues[i + 1].ToString());
            }
            JsonControllerThread.Instance.StartCoroutine(Connect(url, form, success, failure));
        }

        private IEnumerator Connect(string url, WWWForm form, Action<T> success, Action failure)
        {
            Status = JsonConnectionStatus.Connecting;
            using (var www = new WWW(url, form))
            {
                float time = 0f;
                do
                {
                    yield return null;
                    // Unscaled time keeps the time-out running even when Time.timeScale is 0.
                    time += Time.unscaledDeltaTime;
                    // The time-out is checked after each frame, so a request still unfinished past
                    // 10 seconds calls failure once and stops polling.
                    if (!www.isDone && TimeOutSeconds < time)
                    {
                        End(JsonConnectionStatus.TimeOut, url, failure);
                        yield break;
                    }
                } while (!www.isDone);

                if (!string.IsNullOrEmpty(www.error))
                {
                    End(JsonConnectionStatus.WWWError, url + " : " + www.error, failure);
                    yield break;
                }
                if (string.IsNullOrEmpty(www.text))
                {
                    End(JsonConnectionStatus.JsonLack, url, failure);
                    yield break;
                }
                T json = null;
                try
                {
                    // A parse exception is logged and falls through to the null check below, so
                    // both a throw and a null result take the failure path.
                    json = JsonUtility.FromJson<T>(www.text);
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                }
                if (json == null)
                {
                    End(JsonConnectionStatus.JsonDeserializationFailure, url, failure);
                    yield break;
                }
                Status = JsonConnectionStatus.Success;
                // success runs inside the using block, before the WWW object is disposed.
                if (success != null) success(json);
            }
        }

        private void End(JsonConnectionStatus status, string log, Action failure)
        {
            Status = status;
            Debug.LogError(nameof(JsonController<T>) + " " + status + " : " + log);
            if (failure != null) failure();
        }
    }

    /// <summary>
    /// Host for the requests' coroutines, kept across scene loads so a reply is not lost.
    /// </summary>
    public class JsonControllerThread : MonoBehaviour
    {
        private static JsonControllerThread _instance = null;
        public static JsonControllerThread Instance
        {
            get
            {
                // Unity's == null is also true after the host has been destroyed, so a new host is
                // made in that case too.
                if (_instance == null)
                {
                    var go = new GameObject("___JsonControllerThread");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<JsonControllerThread>();
                }
                return _instance;
            }
        }
    }
}
