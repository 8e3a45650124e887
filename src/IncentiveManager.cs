/*
 * Initialize sends the judge request, and the controller calls OnJudge back with the verdict,
 * which is false after a network failure too. Only a positive verdict with a diamond or coin
 * reward credits SaveData, saves and opens the reward dialog. Any other reward type returns
 * without granting anything.
 */
using JALNEDOR;
using UnityEngine;

/// <summary>
/// Runs the incentive check on Title and grants the reward the server's verdict gives.
/// </summary>
public class IncentiveManager : MonoBehaviour, IIncentiveEvent
{
    [SerializeField] private PurchaseSuccessDialog rewardDialog;
    [SerializeField] private Sprite[] rewardSprites;

    public void Initialize()
    {
        new IncentiveController(this).Judge(SaveData.GenerateId);
    }

    public void OnJudge(bool judge, IncentiveController incentiveController)
    {
        if (!judge)
        {
            return;
        }
        IncentiveJson result = incentiveController.Result;
        string itemName;
        switch ((RewardType)result.rewardType)
        {
            case RewardType.Diamond:
                SaveData.DiamondAdd(result.rewardValue);
                itemName = Language.NowLanguage == Language.LANGUAGE.Japanese ? "ダイアモンド" : "Diamond";
                break;
            case RewardType.Coin:
                SaveData.CoinAdd(result.rewardValue);
                itemName = Language.NowLanguage == Language.LANGUAGE.Japanese ? "コイン" : "Coin";
                break;
            default:
                return;
        }
        PlayerPrefs.Save();
        // rewardType doubles as the sprite index; a type past the end of rewardSprites shows no
        // sprite.
        rewardDialog.Initialize(result.rewardType < rewardSprites.Length ? rewardSprites[result.rewardType] : null, itemName, result.rewardValue);
    }
}
