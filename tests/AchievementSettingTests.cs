/*
 * Tests for the achievement list and its rewards, the Setting screen's sound, notification and
 * language switches, and the contact mail. Each test seeds SaveData or the sound state, then
 * starts the game and reaches a screen through Program.Call on a named component. It waits for
 * that scene and for its fade, then reads members of the shown components through Scenes.Get to
 * check what the player would see. Some tests leave a screen and come back to check that a choice
 * was kept, or check the requests the server recorded.
 */
using System;
using System.Linq;
using System.Reflection;
using Unity.Notifications.Android;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Achievements, the Setting screen (sound, notifications, language) and contact by mail.</summary>
public class AchievementSettingTests : GameTest
{
    /// <summary>
    /// Reads a member of a scene component by its name, so a test can check a label or image that
    /// the component does not expose.
    /// </summary>
    static object Field(object owner, string name) => Scenes.Get(owner, name);

    static AchievementNode[] ShownNodes() => UnityEngine.Object.FindObjectsOfType<AchievementNode>();
    /// <summary>
    /// SingleOrDefault gives null when no shown node has this id, and throws if two do.
    /// </summary>
    static AchievementNode Node(int id) => ShownNodes().SingleOrDefault(n => n.GetAchievementMst.id == id);

    /// <summary>Runs until the scene change's fade has ended (a tap during it is dropped).</summary>
    static void Settle() => Engine.RunUntil(() => !SceneLoader.IsActive, 60);

    /// <summary>
    /// The title's fade must end before AchieveMove is called, and again before the test taps
    /// anything on the Achievement screen.
    /// </summary>
    static void ToAchievement()
    {
        StartGame();
        Settle();
        Program.Call("TitleManager", "AchieveMove");
        RunUntilScene("Achievement");
        Settle();
    }

    static void ToSetting()
    {
        StartGame();
        Settle();
        Program.Call("SettingButton", "Change");
        RunUntilScene("Setting");
        Settle();
    }

    /// <summary>
    /// Every counter is seeded before the title loads, so the Achievement screen builds its nodes
    /// from these values. Each expected string is an id and its "count/target" label.
    /// </summary>
    [Fact]
    public void AClaimedAchievementPaysItsDiamondsOnceAndOpensTheNextTier()
    {
        SaveData.RallyCountMax = 10;
        SaveData.PlayTime = 3700;
        SaveData.ShuttleHitCount = 40;
        SaveData.SetFreeBattleMedal(1, 2);
        SaveData.GetCoinAllCount = 250;
        SaveData.BattleAllCount = 5;
        SaveData.TotalLogin = 2;
        ToAchievement();
        var shown = ShownNodes().OrderBy(n => n.GetAchievementMst.id);
        // Only odd ids are shown, one node for each counter; after a claim the next id takes over,
        // as node 2 shows below.
        Assert.Equal(new[] { "1 10/10", "3 1/1", "5 40/100", "7 1/1", "9 250/1000", "11 1/1", "13 2/3" },
            shown.Select(n => n.GetAchievementMst.id + " " + ((Text)Field(n, "checkCount")).text));
        var rally = Node(1);
        // The clear frame marks a node whose count has reached its target: rally has 10/10, while
        // node 5 has only 40/100.
        Assert.True(((Image)Field(rally, "clearFrame")).gameObject.activeSelf);
        Assert.False(((Image)Field(Node(5), "clearFrame")).gameObject.activeSelf);

        rally.GetReward();
        // One frame lets the claim's reward and its request to the server finish before the
        // checks.
        Engine.Run(1);
        Assert.Equal((50, 1), (SaveData.Diamond, SaveData.GetAchievementState(1)));
        // Filtering on this user's generateId picks this claim even if the history holds requests
        // from other runs.
        var got = Server.History["InsertDiamondGet"].Last(h => h["generateId"] == SaveData.GenerateId);
        Assert.Equal(("5", "50"), (got["getType"], got["getDiamond"]));
        var manager = Find<AchievementManager>();
        Assert.True(((Component)Field(manager, "rewardReceivedDialog")).gameObject.activeSelf);
        Assert.Equal("50", ((Text)Field(manager, "rewardVolume")).text);
        Assert.False(((Image)Field(rally, "clearFrame")).gameObject.activeSelf);
        Assert.Equal("Received", ((Image)Field(rally, "statusImage")).sprite.name);
        // After claiming tier 1, the rally counter of 10 is measured against the next tier's
        // target of 30.
        Assert.Equal("10/30", ((Text)Field(Node(2), "checkCount")).text);

        Program.Call("AchievementManager", "BackMove");
        RunUntilScene("Title");
        // Other nodes, such as 3 at 1/1, are still unclaimed, so the title keeps its achievement
        // mark on.
        Assert.True(((GameObject)Field(Find<TitleManager>(), "achieveCheck")).activeSelf);
    }

    [Fact]
    public void RacketRewardsGrantANewRacketOrRaiseItsSkillUpToTenAndCoinRewardsAddCoins()
    {
        SaveData.ShuttleHitCount = 1000;
        // States 5 and 7 mark those tiers as claimed, so the screen shows nodes 6 and 8 with these
        // counts.
        SaveData.SetAchievementState(5, 1);
        for (int cpu = 1; cpu <= 4; cpu++) SaveData.SetFreeBattleMedal(cpu, 3);
        SaveData.SetAchievementState(7, 1);
        SaveData.BattleAllCount = 1;
        StartGame();
        Settle();
        Program.Call("TitleManager", "AchieveMove");
        RunUntilScene("Achievement");
        // Racket 3 is already at skill 10 when a reward reaches it, which checks that the skill
        // stops at 10.
        SaveData.SetRacketLevel(3, 5);
        SaveData.SetRacketSkillLevel(3, 10);
        int coin = SaveData.Coin;

        Node(6).GetReward();
        // A racket reward has no amount, so the dialog hides the number it shows for diamonds.
        Assert.False(((Text)Field(Find<AchievementManager>(), "rewardVolume")).gameObject.activeSelf);
        Node(8).GetReward();
        Node(11).GetReward();
        Assert.Equal((1, 1), (SaveData.GetRacketLevel(2), SaveData.GetRacketSkillLevel(2)));
        Assert.Equal((5, 10), (SaveData.GetRacketLevel(3), SaveData.GetRacketSkillLevel(3)));
        // Coin rewards add to the coins held; the claims here add 300 in all.
        Assert.Equal(coin + 300, SaveData.Coin);
        Assert.Equal(new[] { 1, 1, 1 }, new[] { 6, 8, 11 }.Select(SaveData.GetAchievementState));
    }

    [Fact]
    public void SoundSwitchesMuteAndUnmuteAndAreKept()
    {
        ToSetting();
        // Each call flips its switch; from the starting value of 1 it goes to 0 and mutes that
        // channel at once.
        Program.Call("SettingManager", "SEChange");
        Program.Call("SettingManager", "BGMChange");
        Assert.Equal((0, 0, true, true), (SaveData.ConfigSE, SaveData.ConfigBGM, SoundManager.Mute.Se, SoundManager.Mute.Bgm));

        Program.Call("TitleButton", "Change");
        RunUntilScene("Title");
        Settle();
        Program.Call("SettingButton", "Change");
        RunUntilScene("Setting");
        Settle();
        var setting = Find<SettingManager>();
        // Leaving Setting and coming back shows the switch still gray, so the saved 0 is read
        // again when the screen builds.
        Assert.Equal(Color.gray, ((Image)Field(setting, "seSwitchChange")).color);
        Assert.True(SoundManager.Mute.Bgm);

        Program.Call("SettingManager", "SEChange");
        Program.Call("SettingManager", "BGMChange");
        // A second call turns both channels back to 1 and unmutes them.
        Assert.Equal((1, 1, false, false), (SaveData.ConfigSE, SaveData.ConfigBGM, SoundManager.Mute.Se, SoundManager.Mute.Bgm));
    }

    [Fact]
    public void AJingleDipsTheMusicBackToItsSetVolumeAndAStoppedTrackPlaysAgain()
    {
        StartGame();
        // BgmSource is a non-public static property, so it is read through reflection.
        var bgm = (AudioSource)typeof(SoundManager).GetProperty("BgmSource", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        SoundManager.Volume.Bgm = 0.5f;
        SoundManager.PlayMe(SoundName.Se.ME_GameStart);
        // While the jingle plays, the music drops from its set volume of 0.5 to 0.2, and two
        // seconds later it is back at 0.5.
        Assert.Equal(0.2f, bgm.volume);
        Engine.Run(2);
        Assert.Equal((0.5f, 0.5f), (SoundManager.Volume.Bgm, bgm.volume));

        Settle();
        // A jingle started just before the scene changes must not leave the music dipped once the
        // Setting scene loads.
        SoundManager.PlayMe(SoundName.Se.ME_GameStart);
        Program.Call("SettingButton", "Change");
        RunUntilScene("Setting");
        Assert.Equal((0.5f, 0.5f), (SoundManager.Volume.Bgm, bgm.volume));

        SoundManager.PlayBgm(SoundName.Bgm.BGM_Title);
        SoundManager.StopBgm();
        // Playing a track that was stopped has to start it again, not skip it as the track already
        // set.
        SoundManager.PlayBgm(SoundName.Bgm.BGM_Title);
        Assert.True(bgm.isPlaying);
    }

    [Fact]
    public void TurningNotificationsOffLeavesNoRemindersOnPause()
    {
        ToSetting();
        Program.Call("SettingManager", "NotificationChange");
        Assert.Equal(0, SaveData.ConfigNotificatioin);
        // Pause and quit are the points where reminders would be scheduled, so none may be queued
        // once the setting is 0.
        Engine.ApplicationPause(true);
        Engine.ApplicationQuit();
        Assert.Empty(AndroidNotificationCenter.Scheduled);
    }

    [Fact]
    public void TheLanguageSwitchRefillsEveryLocalizedTextAndImage()
    {
        ToSetting();
        var label = Find<LocalizationUGUI>().text;
        var header = Find<LocalizationImage>().GetComponent<Image>();
        var setting = Find<SettingManager>();
        Assert.Equal(("Menu", "setting_en"), (label.text, header.sprite.name));

        // The switch flips between English, saved as key 1, and Japanese, saved as key 0. It
        // refills every localized label and image in the open scene without loading it again.
        Program.Call("SettingManager", "LanguageChange");
        Assert.Equal((0, Language.LANGUAGE.Japanese), (SaveData.LanguageKey, Language.NowLanguage));
        Assert.Equal(("メニューへ", "setting_jp"), (label.text, header.sprite.name));
        Assert.Equal(("日本語", "Japanese"), (((Text)Field(setting, "languageText")).text, ((Image)Field(setting, "languageIcon")).sprite.name));

        Program.Call("SettingManager", "LanguageChange");
        Assert.Equal((1, "Menu", "setting_en"), (SaveData.LanguageKey, label.text, header.sprite.name));
    }

    [Fact]
    public void ContactOpensAMailWithTheChosenCategoryTheUserAndTheDevice()
    {
        ToSetting();
        var contact = Find<ContactManager>();
        var dropdown = (Dropdown)Field(contact, "_dropdown");
        var input = (InputField)Field(contact, "_gmailInputField");
        Assert.Equal(new[] { "Bug report", "Item not received", "Other" }, dropdown.options.Select(o => o.text));

        // With the Gmail field still empty, no mail opens and the error text shows.
        Program.Call("ContactManager", "OpenMailer");
        Assert.Empty(Engine.OpenedUrls);
        Assert.True(((Text)Field(contact, "_errorText")).gameObject.activeSelf);

        dropdown.value = 1;
        Program.Call("ContactManager", "ChangeDropDown");
        input.text = "taro";
        // Setting the field's text does not raise the change handler here, so the handler is
        // called by hand to store the name.
        Program.Call("ContactManager", "OnValueChangedInputField", "taro");
        Program.Call("ContactManager", "OpenMailer");
        // The opened mailto URL is escaped, so it is unescaped before being compared with plain
        // text.
        string mail = Uri.UnescapeDataString(Engine.OpenedUrls.Single());
        Assert.StartsWith("mailto:support@studio.example?subject=Badminton 【Item not received】&body=Please input the item", mail);
        // The name typed as "taro" appears with "@gmail.com" added. The body also carries the user
        // id, version, OS, device and language.
        foreach (string line in new[] { "Gmail    : taro@gmail.com", "UserID   : " + SaveData.GenerateId, "Ver      : 1.0",
            "OS       : " + SystemInfo.operatingSystem, "Device   : StandIn Phone", "Language : English" })
            Assert.Contains(line, mail);

        // A screen with no category dropdown still opens the mail, with no category.
        Scenes.Set(contact, "_dropdown", null);
        // Without a dropdown, the subject has no bracketed category and the body opens with a bare
        // line break.
        Program.Call("ContactManager", "OpenMailer");
        Assert.StartsWith("mailto:support@studio.example?subject=Badminton&body=" + Environment.NewLine, Uri.UnescapeDataString(Engine.OpenedUrls.Last()));
    }
}
