/*
 * Outcome of a JSON request: Connecting while pending, Success, or one failure kind that separates
 * bad URLs, missing JSON, bad deserialization and timeouts.
 */
using UnityEngine;

namespace JALNEDOR.Json
{
    public enum JsonConnectionStatus
    {
        Connecting,                 // 通信中
        Success,                    // 成功
        Failure,                    // 失敗
        Error,                      // 原因不明のエラー(大体起きない)
        WWWError,                   // 存在しないurlを叩いた等
        JsonLack,                   // Jsonが見つからなかった時
        JsonDeserializationFailure, // Jsonを正しい形で読み込めなかった時
        TimeOut
    }
}
