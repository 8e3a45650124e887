using System;
using JALNEDOR;
using UnityEngine;

/// <summary>
/// The daily login bonus on Title. The server's clock and its record of the last bonus
/// (UserData/Login, login_bonus_get_time) decide whether today's bonus is due; consecutive days
/// walk the calendar, a skipped day starts it again.
/// </summary>
public class LoginBonusManager : MonoBehaviour
{
    /// <summary>
    /// Seconds left until the next bonus.
    /// </summary>
    public static float LoginRestTimer;

    /// <summary>日ごとの報酬: 種類 (DailyItemType), 数 </summary>
    private static readonly int[,] Rewards =
    {
        { (int)DailyItemType.Coin, 500 },
        { (int)DailyItemType.Diamond, 10 },
        { (int)DailyItemType.Coin, 1000 },
        { (int)DailyItemType.Diamond, 20 },
        { (int)DailyItemType.Coin, 2000 },
        { (int)DailyItemType.Diamond, 30 },
        { (int)DailyItemType.Diamond, 50 },
    };

    [SerializeField] private DialogOpenClose loginBonusDialog;
    [SerializeField] private LoginBonusIcon[] loginBonusIcons;

    public void Initialize()
    {
        // チュートリアルが終わるまでは渡さない (TutorialSkip とチュートリアル後のタイトルでまた呼ばれる)
        if (SaveData.TutorialEnd == 0)
        {
            return;
        }
        UserDataManager.Login(json =>
        {
            DateTime now = DateTime.Parse(json.serverDateTime);
            LoginRestTimer = (float)(now.Date.AddDays(1) - now).TotalSeconds;

            string last = json.user.login_bonus_get_time;
            DateTime lastDate = string.IsNullOrEmpty(last) ? DateTime.MinValue : DateTime.Parse(last).Date;
            if (now.Date <= lastDate)
            {
                SaveData.LoginBonusGetCheck = 1;
                return;
            }
            SaveData.LoginBonusGetCheck = 0;
            UserDataManager.LoginGetSend(sendJson => Grant(lastDate == now.Date.AddDays(-1)), null);
        }, null);
    }

    /// <summary>
    /// 今日のボーナスを渡す。連続なら次の日の報酬、途切れたら1日目から
    /// </summary>
    private void Grant(bool continuous)
    {
        DiamondGetType getType = DiamondGetType.LoginBonus;
        if (continuous)
        {
            SaveData.ContinuousLogin++;
            SaveData.ContinuousLoginSub = (SaveData.ContinuousLoginSub + 1) % Rewards.GetLength(0);
        }
        else
        {
            // A player who had bonuses before and skipped a day gets the return bonus.
            if (SaveData.FirstLoginAction == 1)
            {
                getType = DiamondGetType.ReLoginBonus;
            }
            SaveData.ContinuousLogin = 1;
            SaveData.ContinuousLoginSub = 0;
        }
        SaveData.FirstLoginAction = 1;
        SaveData.TotalLogin++;
        SaveData.LoginBonusGetCheck = 1;

        int day = SaveData.ContinuousLoginSub;
        int count = Rewards[day, 1];
        if (Rewards[day, 0] == (int)DailyItemType.Diamond)
        {
            SaveData.DiamondAdd(count);
            GameHistory.InsertDiamondGet("ログインボーナス", (int)getType, count, SaveData.Diamond);
        }
        else
        {
            SaveData.CoinAdd(count);
        }
        PlayerPrefs.Save();

        for (int i = 0; i < loginBonusIcons.Length && i < Rewards.GetLength(0); i++)
        {
            LoginBonusIcon icon = loginBonusIcons[i];
            icon.objectReceived.SetActive(i < day);
            icon.objectToday.SetActive(i == day);
            icon.objectNext.SetActive(i > day);
            icon.coinParent.SetActive(Rewards[i, 0] == (int)DailyItemType.Coin);
            icon.numText.text = Rewards[i, 1].ToString();
        }
        loginBonusDialog.Open();
    }
}
