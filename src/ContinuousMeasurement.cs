/*
 * Logs a Firebase Analytics event once, on the first Measure call that falls inside a window
 * opening Next seconds after the first recorded call and lasting Period seconds. The start time
 * and a done flag are stored in PlayerPrefs under the save key plus a suffix, so both survive
 * restarts until Delete removes them.
 */
using UnityEngine;
using Firebase.Analytics;
using System;

public class ContinuousMeasurement
{
    public readonly double Next;    
    public readonly double Period;  
    public readonly string EventName;
    private readonly string SaveKey;
    private string FirstTimeSaveKey = ".FirstTime";
    private string IsFinishSaveKey = ".IsFinish";
    public ContinuousMeasurement(double next, double period, string eventName, string saveKey = null)
    {
        Next = next;
        Period = period;
        EventName = eventName;
        SaveKey = saveKey ?? eventName;
    }
    /// <summary>
    /// Takes hours: next 24 and period 24 give a window from 86400 to 172800 seconds after the
    /// first call.
    /// </summary>
    public ContinuousMeasurement(int next, int period, string eventName, string saveKey = null)
        : this(next * 3600d, period * 3600d, eventName, saveKey)
    { }
    public DateTime FirstTime
    {
        get
        {
            var str = PlayerPrefs.GetString(SaveKey + FirstTimeSaveKey, null);
            // An absent or empty entry reads as DateTime.MinValue, which Measure treats as not yet
            // started.
            return string.IsNullOrEmpty(str) ? DateTime.MinValue : DateTime.Parse(str);
        }
        set
        {
            PlayerPrefs.SetString(SaveKey + FirstTimeSaveKey, value.ToString());
            PlayerPrefs.Save();
        }
    }
    public bool IsFinish
    {
        get
        {
            return PlayerPrefs.GetInt(SaveKey + IsFinishSaveKey, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(SaveKey + IsFinishSaveKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
    public void Measure()
    {
        if (IsFinish) return;
        if (FirstTime == DateTime.MinValue)
        {
            FirstTime = DateTime.Now;
        }
        var start = FirstTime.AddSeconds(Next);
        var end = start.AddSeconds(Period);
        // Calls after the window has passed log nothing and leave IsFinish false.
        if (IsBetween(DateTime.Now, start, end))
        {
            FirebaseAnalytics.LogEvent(EventName);
            IsFinish = true;
        }
    }
    public void Delete()
    {
        PlayerPrefs.DeleteKey(SaveKey + FirstTimeSaveKey);
        PlayerPrefs.DeleteKey(SaveKey + IsFinishSaveKey);
    }
    private bool IsBetween(DateTime input, DateTime start, DateTime end)
    {
        return (start <= input && input <= end);
    }
}
