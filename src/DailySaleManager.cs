/*
 * Keeps a daily sale lineup keyed to the server's calendar date. On init it asks the server for
 * the time, rolls a new lineup if the saved date differs, then rebuilds the nodes from the rows
 * held in SaveData. DailySaleUpdate is called every frame. It counts down to the midnight after
 * that server time and re-runs initialization when the count reaches zero. A purchase reads the
 * in-memory lineup, spends diamonds, grants the item, flags the row as sold out and writes the row
 * back, so a reload keeps it sold. lineup and nodes stay index-aligned because LineupLoad builds
 * both from the same rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The daily sale in the Shop: a lineup of DailyInfo rows, rolled once a day on the server's
/// clock and kept in SaveData, bought with diamonds (or free).
/// </summary>
public class DailySaleManager : MonoBehaviour
{
    /// <summary>
    /// Only the date part is compared, so a new lineup rolls at most once per server calendar day.
    /// </summary>
    private const string DateFormat = "yyyy-MM-dd";

    private List<DailySaleNode> nodes = new List<DailySaleNode>();
    private List<DailyInfo> lineup = new List<DailyInfo>();
    /// <summary>次のラインナップ更新までの秒数 (サーバー時刻が取れるまでは数えない) </summary>
    private float updateTimeCount = -1f;

    /// <summary>生成のひな形 </summary>
    [SerializeField] private DailySaleNode dailySaleNodeOriginal;
    [SerializeField] private Text updateTimeText;
    [SerializeField] private ShopManager shopManager;

    public void DailySaleInitialize()
    {
        // On a failed request the lineup is left as it is and updateTimeCount is not set again.
        JALNEDOR.BadmintonUser.DataBaseTime(json =>
        {
            DateTime now = DateTime.Parse(json.serverDateTime);
            if (SaveData.DailyUpdateTime != now.ToString(DateFormat))
            {
                LineupRoll(now);
            }
            LineupLoad();
            // Seconds from the server time to the following midnight, e.g. 23:00:00 gives 3600.
            updateTimeCount = (float)(now.Date.AddDays(1) - now).TotalSeconds;
        }, () =>
        {
            Debug.Log("通信に失敗しました。");
        });
    }

    /// <summary>
    /// その日のラインナップを決める: 無料のダイア、ダイアで買うコイン、ダイアで買うラケット
    /// </summary>
    private void LineupRoll(DateTime now)
    {
        // Random.Range on ints excludes its upper bound, so Range(3, 11) * 1000 is one of 3000 to
        // 10000 in steps of 1000.
        var rows = new[]
        {
            new DailyInfo(1, (int)DailyItemType.Diamond, 10, 0, 0, 0),
            new DailyInfo(2, (int)DailyItemType.Coin, UnityEngine.Random.Range(3, 11) * 1000, 0, 30, 0),
            new DailyInfo(MstData.RacketMsts[UnityEngine.Random.Range(0, MstData.RacketMsts.Length)].id, (int)DailyItemType.Racket, 1, 0, 300, 0),
        };
        for (int i = 0; i < rows.Length; i++)
        {
            // Each row is saved as JSON under its slot index; LineupLoad later reads slots from 0
            // upward.
            SaveData.SetDailySaleLineup(i, JsonUtility.ToJson(rows[i]));
        }
        SaveData.DailyUpdateTime = now.ToString(DateFormat);
        PlayerPrefs.Save();
    }

    private void LineupLoad()
    {
        lineup.Clear();
        // Reading stops at the first empty slot, so the lineup is exactly the consecutive rows
        // saved from index 0.
        for (int i = 0; !string.IsNullOrEmpty(SaveData.GetDailySaleLineup(i)); i++)
        {
            lineup.Add(JsonUtility.FromJson<DailyInfo>(SaveData.GetDailySaleLineup(i)));
        }

        // Old nodes are destroyed first so a midnight refresh does not stack a second set under
        // the same parent.
        foreach (DailySaleNode node in nodes)
        {
            Destroy(node.gameObject);
        }
        nodes.Clear();
        dailySaleNodeOriginal.gameObject.SetActive(true);
        for (int i = 0; i < lineup.Count; i++)
        {
            DailySaleNode node = Instantiate(dailySaleNodeOriginal);
            node.transform.SetParent(dailySaleNodeOriginal.transform.parent);
            node.transform.localScale = Vector3.one;
            node.NodeSet(lineup[i], i);
            nodes.Add(node);
        }
        dailySaleNodeOriginal.gameObject.SetActive(false);
    }

    /// <summary>
    /// 毎フレーム: 次の更新までの残り時間。0になったら新しいラインナップにする
    /// </summary>
    public void DailySaleUpdate()
    {
        // A negative count means no server time has arrived yet, so the countdown stays frozen.
        if (updateTimeCount < 0f)
        {
            return;
        }
        updateTimeCount -= Time.unscaledDeltaTime;
        updateTimeText.text = TimeCheck.TimeStringCheck((int)updateTimeCount);
        if (updateTimeCount <= 0f)
        {
            // Set to -1 before re-initializing so later frames do not send another request while
            // the first one is pending.
            updateTimeCount = -1f;
            DailySaleInitialize();
        }
    }

    /// <summary>
    /// ガチャの後: ラケットの行を今のレベルで表示し直す
    /// </summary>
    public void GachaEndCheck()
    {
        // Only racket rows are redrawn; nodes[i] and lineup[i] describe the same row because
        // LineupLoad builds them together.
        for (int i = 0; i < nodes.Count; i++)
        {
            if (lineup[i].itemType == (int)DailyItemType.Racket)
            {
                nodes[i].NodeSet(lineup[i], i);
            }
        }
    }

    public void PurchaseCheck(int nodeNum)
    {
        DailyInfo info = lineup[nodeNum];
        // A row already flagged as sold out ignores further taps.
        if (info.soldOut == 1)
        {
            return;
        }
        if (SaveData.Diamond < info.price)
        {
            shopManager.DiamondShopMarking(info.price, true);
            return;
        }
        SaveData.Diamond -= info.price;
        SaveData.DailyUseDiamond += info.price;

        // The price is taken before the grant; only the diamond grant is also logged to the server
        // history.
        switch ((DailyItemType)info.itemType)
        {
            case DailyItemType.Diamond:
                SaveData.DiamondAdd(info.count);
                JALNEDOR.GameHistory.InsertDiamondGet("デイリーセール", (int)DiamondGetType.DailySale, info.count, SaveData.Diamond);
                break;
            case DailyItemType.Coin:
                SaveData.CoinAdd(info.count);
                break;
            case DailyItemType.Racket:
                // A new racket starts at level 1 and skill level 1; an owned one gains a skill
                // level, up to 10.
                if (SaveData.GetRacketLevel(info.id) <= 0)
                {
                    SaveData.SetRacketLevel(info.id, 1);
                    SaveData.SetRacketSkillLevel(info.id, 1);
                }
                else
                {
                    SaveData.SetRacketSkillLevel(info.id, Mathf.Min(SaveData.GetRacketSkillLevel(info.id) + 1, 10));
                }
                break;
        }

        info.soldOut = 1;
        // The sold-out flag is written back to the row's own slot so it survives a reload of the
        // lineup.
        SaveData.SetDailySaleLineup(nodeNum, JsonUtility.ToJson(info));
        PlayerPrefs.Save();
        SoundManager.PlaySe(SoundName.Se.SE_PurchaseDia);
        nodes[nodeNum].NodeSet(info, nodeNum);
        shopManager.DailyBuyEndAction();
    }
}
