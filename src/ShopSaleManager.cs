/*
 * Shows a limited sale banner with a countdown that lasts one day from the start time saved in
 * SaveData. SaleSet asks for the server time and, depending on which callback runs, shows either
 * the banner or a communication failure object, then computes the remaining seconds. SaleUpdate,
 * called each frame by ShopManager, counts down on unscaled time and hides the banner at zero.
 * Buying sets the purchase-success callback before it starts the purchase.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ショップの右上に出るセールsを管理するクラス
/// </summary>
public class ShopSaleManager : MonoBehaviour
{
    [SerializeField]
    GameObject installSaleObje;

    [SerializeField]
    Text timeCountText;

    [SerializeField]
    GameObject communicationFailureObje;

    [SerializeField]
    PurchaseShopManager purchaseShopManager;

    bool countStart;
    /// <summary>
    /// This large value stays in place until SaleSet sets the real remaining seconds.
    /// </summary>
    public float timeCount = 999999;

    bool loading;

    public void Initialize() {
        // The loading flag blocks a second request until SaleSet finishes or the failure callback
        // clears it.
        if (loading)
            return;
        loading = true;

        StartCoroutine(MainManager.Instance.SaleShopCheck(gameObject, SaleSet));
    }

    public void SaleUpdate() {
        if (!countStart)
            return;

        // Unscaled time keeps counting while the game's time scale is changed or paused.
        timeCount -= Time.unscaledDeltaTime;

        timeCountText.text = TimeCheck.TimeStringCheck((int)timeCount);

        if(timeCount <= 0) {
            countStart = false;

            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 特別セールの設定をする
    /// </summary>
    public void SaleSet() {
        // 現在時刻を処理
        System.DateTime nowTime = System.DateTime.Now;
        // nowTime starts as the device clock, and the success callback replaces it with the parsed
        // server time.
        JALNEDOR.BadmintonUser.DataBaseTime((JALNEDOR.Json.JsonBase json) => {
            nowTime = System.DateTime.Parse(json.serverDateTime);
            installSaleObje.gameObject.SetActive(true);
            communicationFailureObje.gameObject.SetActive(false);
        }, () => {
            installSaleObje.gameObject.SetActive(false);
            communicationFailureObje.gameObject.SetActive(true);

            Debug.Log("通信に失敗しました。");

            loading = false;
        });

        // 開始日を処理
        System.DateTime startTime = System.DateTime.Parse(SaveData.InstallLimitedSaleStartTime);

        // タイマーは開始日時から24時間分あります。
        startTime += new System.TimeSpan(1, 0, 0, 0);

        // For example, a start time saved 23 hours before nowTime leaves about 3600 seconds.
        timeCount = (float)(startTime - nowTime).TotalSeconds;

        Debug.Log(startTime + " : " + nowTime + " : " + timeCount);
        timeCountText.text = TimeCheck.TimeStringCheck((int)timeCount);

        countStart = true;
        loading = false;
    }

    /// <summary>
    /// 買うボタンが押されたら一連の処理をする
    /// </summary>
    public void BuyButton() {
        // 購入後に行われる処理をセットする
        PurchaseShopManager.PurchaseSuccessEnd = InstallSaleBuyEnd;

        // 購入処理開始
        purchaseShopManager.Purchase(PurchaseShopManager.BillingProductId.sase_1);
    }

    /// <summary>
    /// 特別セールは購入しましたら購入されていないときは表示しないようにする
    /// </summary>
    public void InstallSaleBuyEnd() {
        SaveData.InstallLimitedSaleBuy = 1;

        gameObject.SetActive(false);

        PlayerPrefs.Save();
    }

    /// <summary>
    /// 購入した - 管理者が行える処理
    /// </summary>
    public void InstallSaleReset() {
        gameObject.SetActive(true);

        SaveData.InstallLimitedSaleBuy = 0;
        // Restarts the one-day window from the current device time.
        SaveData.InstallLimitedSaleStartTime = System.DateTime.Now.ToString();

        Initialize();
    }
}
