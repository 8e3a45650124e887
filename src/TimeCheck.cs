/*
 * Formats a count of seconds as a zero-padded hours:minutes:seconds string.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeCheck : MonoBehaviour
{
    /// <summary>
    /// 時間を文字列化して毎フレームする処理
    /// </summary>
    public static string TimeStringCheck(int checkTime) {
        int h = 0;
        int m = 0;
        // One second is added before splitting, so 3725 becomes 3726 and gives "01:02:06".
        int s = checkTime + 1;

        if (s >= 3600) {
            h = s / 3600;
            s -= h * 3600;
        }

        if (s >= 60) {
            m = s / 60;
            s -= m * 60;
        }

        return h.ToString("00") + ":" + m.ToString("00") + ":" + s.ToString("00");
    }
}
