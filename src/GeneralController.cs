/*
 * Fetches the server-tuned settings with the user's generateId. Each field of the reply is copied
 * one to one into ServerSave, except the two message strings, which go to MaintenanceManager.
 * Because onEnd runs on both paths, a caller can chain its next step after GeneralGet without
 * checking whether the fetch worked.
 */
using System;
using JALNEDOR;
using JALNEDOR.Json;
using UnityEngine;

/// <summary>
/// Fetches the values the server tunes (General) into ServerSave and MaintenanceManager, then
/// calls back; on a failed fetch the values already kept stay and it still calls back.
/// </summary>
public class GeneralController : MonoBehaviour
{
    /// <summary>
    /// JsonUtility fills this by field name, so each field must match a key in the reply. A key
    /// missing from the reply keeps the field's initializer, e.g. 3 for rateDialogShowCount, 10 for
    /// resultBoostTodayLimit, 5 and 10 for the diamond ring minimum and maximum, and 0 or null for
    /// the rest.
    /// </summary>
    [Serializable]
    public class GeneralJson : JsonBase
    {
        public int rateDialogUse;
        public int titleRateDialogUse;
        public int rateDialogShowCount = 3;
        public int titleRateDialogShowCount = 3;
        public int serverUrlButtonUse2;
        public string serverButtonTitleString2;
        public string serverButtonTitleStringEN2;
        public string serverButtonUrlString2;
        public int adInterstitialPlayCount;
        public int resultBoostParcentReward;
        public int resultBoostTodayLimit = 10;
        public int diamondRingParcentPoint;
        public int diamondRingParcentReward;
        public int diamondRingMinGetDiamont = 5;
        public int diamondRingMaxGetDiamont = 10;
        public int diamondRingVideoInsCount = 5;
        public string messageString;
        public string messageStringEN;
    }

    public void GeneralGet(Action onEnd)
    {
        // JsonController starts its request as soon as it is constructed, so no reference needs to
        // be kept.
        new JsonController<GeneralJson>(Url.General("Get"),
            json =>
            {
                ServerSave.RateDialogUse = json.rateDialogUse;
                ServerSave.TitleRateDialogUse = json.titleRateDialogUse;
                ServerSave.RateDialogShowCount = json.rateDialogShowCount;
                ServerSave.TitleRateDialogShowCount = json.titleRateDialogShowCount;
                ServerSave.ServerUrlButtonUse2 = json.serverUrlButtonUse2;
                ServerSave.ServerButtonTitleString2 = json.serverButtonTitleString2;
                ServerSave.ServerButtonTitleStringEN2 = json.serverButtonTitleStringEN2;
                ServerSave.ServerButtonUrlString2 = json.serverButtonUrlString2;
                ServerSave.AdInterstitialPlayCount = json.adInterstitialPlayCount;
                ServerSave.ResultBoostParcentReward = json.resultBoostParcentReward;
                ServerSave.ResultBoostTodayLimit = json.resultBoostTodayLimit;
                ServerSave.DiamondRingParcentPoint = json.diamondRingParcentPoint;
                ServerSave.DiamondRingParcentReward = json.diamondRingParcentReward;
                ServerSave.DiamondRingMinGetDiamont = json.diamondRingMinGetDiamont;
                ServerSave.DiamondRingMaxGetDiamont = json.diamondRingMaxGetDiamont;
                ServerSave.DiamondRingVideoInsCount = json.diamondRingVideoInsCount;
                MaintenanceManager.MessageString = json.messageString;
                MaintenanceManager.MessageStringEN = json.messageStringEN;
                // onEnd is optional; a null callback is skipped on both the success and failure
                // paths.
                if (onEnd != null) onEnd();
            },
            () =>
            {
                if (onEnd != null) onEnd();
            },
            "generateId", SaveData.GenerateId);
    }
}
