// The start program's scene list (Scenes.cs): what the Title, Setting and Achievement scene file would hold that its jobs need.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Title: TitleManager's exit dialog carries its ExitDialog; the login bonus has a dialog of
    /// its own (not the tutorial prompt), hidden, holding the seven day rows; the present box
    /// (GiftWinodw) with its row template, whose icon and item sprites (Diamond 1, Coin 2) are
    /// set, and its new mark on the gift button; the achievement button's mark; the coin and
    /// diamond labels; the help page, the rate dialogs and the incentive reward dialog start
    /// hidden.
    /// </summary>
    static void TitleSetup(GameObject[] roots)
    {
        var title = roots[0].GetComponent<TitleManager>();
        var exitDialog = (GameObject)Get(title, "exitDialog");
        var exit = Held<ExitDialog>(title.transform, exitDialog.name);
        Object.DestroyImmediate(exitDialog);
        Set(title, "exitDialog", exit.gameObject);
        exit.gameObject.SetActive(false);

        var bonus = (LoginBonusManager)Get(title, "loginBonusManager");
        var bonusDialog = new GameObject("loginBonusDialog").AddComponent<DialogOpenClose>();
        bonusDialog.transform.SetParent(bonus.transform, false);
        new GameObject("Frame").transform.SetParent(bonusDialog.transform);
        new GameObject("Back Filter").transform.SetParent(bonusDialog.transform);
        bonusDialog.gameObject.SetActive(false);
        Set(bonus, "loginBonusDialog", bonusDialog);
        var days = new LoginBonusIcon[7];
        for (int i = 0; i < days.Length; i++) days[i] = Held<LoginBonusIcon>(bonusDialog.transform, "Day" + (i + 1));
        Set(bonus, "loginBonusIcons", days);

        var gift = Held<GiftWinodw>(title.transform, "GiftWindow");
        gift.indexOriginal.icon.sprite = new Sprite { name = "present" };
        Set(gift.indexOriginal, "presentSpriteList", new List<Sprite> { new Sprite { name = "Diamond" }, new Sprite { name = "Coin" } });
        var newMark = Child<Image>(title, "giftNewIcon");
        newMark.sprite = new Sprite { name = "new" };
        gift.newIconList = new List<GameObject> { newMark.gameObject };
        ((GameObject)Get(title, "achieveCheck")).AddComponent<Image>().sprite = new Sprite { name = "new" };
        Balances(title);

        Hide(title, "helpCheck");
        Hide((Component)Get(title, "secondRateDialog"), "dialog1", "dialog2", "dialog3", "rateDialog");
        Hide((Component)Get(title, "incentiveManager"), "rewardDialog");
    }

    /// <summary>
    /// Setting: the two switch colours (off 0, on 1) and the language icons (Japanese 0, English
    /// 1); the way back's label and the header are localized (key "5", and one sprite per
    /// language); the contact form (ContactManager) sits in the scene.
    /// </summary>
    static void SettingSetup(GameObject[] roots)
    {
        var setting = roots[0].GetComponent<SettingManager>();
        Set(setting, "switchChangeColor", new[] { Color.gray, Color.green });
        Set(setting, "languageSprites", new[] { new Sprite { name = "Japanese" }, new Sprite { name = "English" } });

        var label = new GameObject("Label");
        label.transform.SetParent(roots[1].transform, false);
        label.AddComponent<Text>();
        label.AddComponent<LocalizationUGUI>().key = "5";

        var header = new GameObject("Header");
        header.transform.SetParent(setting.transform, false);
        header.AddComponent<Image>();
        header.AddComponent<LocalizationImage>().imageList = new List<Sprite> { new Sprite { name = "setting_jp" }, new Sprite { name = "setting_en" } };

        Held<ContactManager>(setting.transform, "Contact");
    }

    /// <summary>
    /// Achievement: the node template's reward groups (diamonds or coins 0, racket 1) holding
    /// their amount and icons, its reward icons (Diamond 0, Coin 1) and its three status sprites
    /// per language (not reached, reached, claimed).
    /// </summary>
    static void AchievementSetup(GameObject[] roots)
    {
        var node = (AchievementNode)Get(roots[0].GetComponent<AchievementManager>(), "achievementNodeOriginal");
        var rewards = new GameObject[2];
        for (int i = 0; i < rewards.Length; i++)
        {
            rewards[i] = new GameObject(i == 0 ? "DiamondCoin" : "Racket");
            rewards[i].transform.SetParent(node.transform, false);
        }
        Set(node, "rewardObjes", rewards);
        foreach (string f in new[] { "diaCoinVoluneText", "diaCoinIcon", "racketIcon" })
            ((Component)Get(node, f)).transform.SetParent(rewards[f == "racketIcon" ? 1 : 0].transform, false);
        Set(node, "diaCoinSprite", new[] { new Sprite { name = "Diamond" }, new Sprite { name = "Coin" } });
        Set(node, "statusSprites", new[] { new Sprite { name = "未達成" }, new Sprite { name = "達成" }, new Sprite { name = "受取済" } });
        Set(node, "statusEngSprites", new[] { new Sprite { name = "Locked" }, new Sprite { name = "Clear" }, new Sprite { name = "Received" } });
    }

    /// <summary>
    /// An object of the scene file that no root's field names: T with its own references filled
    /// as the scene file holds them (a copy of the wired prefab Resources gives for T), under
    /// parent.
    /// </summary>
    static T Held<T>(Transform parent, string name) where T : Component
    {
        T c = Object.Instantiate(Resources.Load<T>(typeof(T).Name), parent);
        c.gameObject.name = name;
        return c;
    }
}
