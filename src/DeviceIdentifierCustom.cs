/*
 * Supplies a per-device identifier. It is read from SystemInfo once, saved to PlayerPrefs, and
 * then returned from storage on every later read, so the value stays fixed across sessions.
 */
using UnityEngine;

public class DeviceIdentifierCustom : MonoBehaviour
{
    private const string AnalyticsDeviceIdentifierSave = "AnalyticsDeviceIdentifierSave";

    private static string AnalyticsDeviceIdentifier
	{
		get
		{
            return PlayerPrefs.GetString(AnalyticsDeviceIdentifierSave);
		}
		set
		{
            PlayerPrefs.SetString(AnalyticsDeviceIdentifierSave, value);
		}
	}

	public static string DeviceIdentifier
    {
        get
        {
            // An unset PlayerPrefs key reads as an empty string, so the first call lands here and
            // writes the identifier to disk at once with Save.
            if (string.IsNullOrEmpty(AnalyticsDeviceIdentifier))
            {
                AnalyticsDeviceIdentifier = SystemInfo.deviceUniqueIdentifier;
                PlayerPrefs.Save();

                return AnalyticsDeviceIdentifier;
            }

            return AnalyticsDeviceIdentifier;
        }
    }
}
