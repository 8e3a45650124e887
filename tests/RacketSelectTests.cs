/*
 * Drives the RacketSelect scene through its public entry points and checks the save values,
 * on-screen texts and server history that each action leaves behind. Every test begins with Open,
 * which boots the game, gives racket 2 a level, moves from Title and returns the scene's manager.
 * Later steps read private fields by name through Scenes.Get and invoke button handlers by name
 * through Program.Call. Calls depend on earlier ones: StrengthenDialog handlers only follow
 * RacketStrengthen, which opens that dialog, and Settle is needed wherever a fade could swallow
 * the next tap.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Racket select: equip, details, level up with coins or by video, debug tools, back.</summary>
public class RacketSelectTests : GameTest
{
    /// <summary>Starts the game with racket 2 owned too, and opens RacketSelect from Title.</summary>
    static RacketSelectManager Open(int racket2Level = 1)
    {
        StartGame();
        // The start fade must end before the move from Title, because a call made during it is
        // dropped.
        Settle();
        // A level and a skill level for racket 2 make it a second owned racket, so the scene shows
        // two nodes.
        SaveData.SetRacketLevel(2, racket2Level);
        SaveData.SetRacketSkillLevel(2, 1);
        Program.Call("TitleManager", "RacketSelectMove");
        RunUntilScene("RacketSelect");
        // Waits out the fade into RacketSelect as well, so the first call in each test is not
        // lost.
        Settle();
        return Find<RacketSelectManager>();
    }

    /// <summary>Runs until the scene change's fade has ended (a tap during it is dropped).</summary>
    internal static void Settle() => Engine.RunUntil(() => !SceneLoader.IsActive, 60);

    static RacketSelectNode Node(int racketId)
    {
        // Single throws when no node or more than one node has the id, so a missing or duplicated
        // node fails right here.
        return UnityEngine.Object.FindObjectsOfType<RacketSelectNode>().Single(n => n.GetRacketData.id == racketId);
    }

    static string Text(object owner, string field) => ((Text)Scenes.Get(owner, field)).text;
    /// <summary>
    /// The field may hold a GameObject or any Component, whose gameObject is then used. activeSelf
    /// ignores parents, so an object under a hidden parent still counts as shown.
    /// </summary>
    internal static bool Shown(object owner, string field)
    {
        object v = Scenes.Get(owner, field);
        return (v as GameObject ?? ((Component)v).gameObject).activeSelf;
    }

    [Fact]
    public void EquipKeepsTheRacketAndTheNextMatchUsesIt()
    {
        // Level 3 for racket 2 gives the match a power value other than the base.
        Open(racket2Level: 3);
        Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<RacketSelectNode>().Length);

        Node(2).NodeSelect();
        Program.Call("RacketSelectManager", "RacketSet");

        // Choosing racket id 2 leaves SelectRacketNumber at 1, one less than the id.
        Assert.Equal(1, SaveData.SelectRacketNumber);
        Assert.True(Shown(Node(2), "setFrame"));
        Assert.False(Shown(Node(1), "setFrame"));

        // Loading Game directly and running half a second is enough for the controller to create
        // player1 with the equipped racket.
        SceneManager.LoadScene("Game");
        Engine.Run(0.5f);
        var player = (Racket)Scenes.Get(Find<GameController>(), "player1");
        // Expected defaultPower is 40 + 0.6 × 2 = 41.2, compared to three decimal places.
        Assert.Equal(40f + 0.6f * 2, (float)Scenes.Get(player, "defaultPower"), 3);
    }

    [Fact]
    public void HoldingANodeOpensItsDetailsAndCloseHidesThem()
    {
        Open();
        // The details dialog belongs to the node's racketStatusCheck, so it is reached through two
        // private fields.
        var details = (RacketDetails)Scenes.Get(Scenes.Get(Node(2), "racketStatusCheck"), "racketDetailsDialog");

        Node(2).DownCheckStart();
        Engine.Run(0.5f);
        // A 0.5 s hold released early must not open the details, even after a further second.
        Node(2).DownCheckEnd();
        Engine.Run(1);
        Assert.False(details.gameObject.activeSelf);

        Node(2).DownCheckStart();
        // A 1.1 s hold opens them without any release, so the hold threshold lies between 0.5 and
        // 1.1 seconds.
        Engine.Run(1.1f);
        Assert.True(details.gameObject.activeSelf);
        // Racket 2 sits at index 1 of RacketMsts, and the name expected depends on the current
        // language.
        RacketMst mst = MstData.RacketMsts[1];
        Assert.Equal(Language.NowLanguage == Language.LANGUAGE.Japanese ? mst.nameJp : mst.nameEn, Text(details, "racketNameText"));
        Assert.Equal("1/10", Text(details, "skillLevelText"));
        // Skill level is shown out of 10, and racket 2 at level 1 is expected to show a power of
        // 400.
        Assert.Equal("400", Text(details, "powerStatusText"));

        Program.Call("RacketDetails", "Close");
        Assert.False(details.gameObject.activeSelf);
    }

    [Fact]
    public void LevelUpSpendsCoinsAndTooFewCoinsGoToTheMarkedCoinShop()
    {
        Open();
        // 250 coins pays for the first level-up at 100 but not for the second at 200, which leads
        // to the shop branch below.
        SaveData.Coin = 250;
        Program.Call("RacketSelectManager", "RacketStrengthen");
        var dialog = Find<StrengthenDialog>();
        Assert.Equal("100", Text(dialog, "priceText"));

        // One level-up takes 100 coins, raises racket 1 to level 2, and adds to the daily coin
        // spend and the daily level-up count.
        Program.Call("StrengthenDialog", "LevelUp");
        Assert.Equal(150, SaveData.Coin);
        Assert.Equal(2, SaveData.GetRacketLevel(1));
        Assert.Equal(100, SaveData.DailyUseCoin);
        Assert.Equal(1, SaveData.DailyRacketLevelUpCount);
        Assert.Equal("Lv.2", Text(dialog, "levelText"));
        Assert.Equal("Lv.3", Text(dialog, "nextLevelText"));
        // After the level-up the dialog quotes 200 for the next level.
        Assert.Equal("200", Text(dialog, "priceText"));

        Program.Call("RacketSelectManager", "CloseRacketStrengthen");
        // Closing the dialog refreshes racket 1's node to the new level.
        Assert.Equal("Lv.2", Text(Node(1), "levelText"));

        Program.Call("RacketSelectManager", "RacketStrengthen");
        Program.Call("StrengthenDialog", "LevelUp");
        // With 150 coins against a 200 price nothing is spent, and the game moves on to Shop
        // instead.
        Assert.Equal(150, SaveData.Coin);
        RunUntilScene("Shop");
        Engine.Run(0.5f);
        // Exactly one coin slot carries its marker, and it must be coin_1. InitializeCoinShop is
        // expected to be false after arrival.
        var marked = UnityEngine.Object.FindObjectsOfType<CoinShop>().Where(c => Shown(c, "marker")).ToList();
        Assert.Single(marked);
        Assert.Equal(CoinShopManager.CoinProductId.coin_1, Scenes.Get(marked[0], "billingProductId"));
        Assert.False(ShopManager.InitializeCoinShop);
    }

    [Fact]
    public void AtLevel100ThereIsNoLevelUpAndNoVideo()
    {
        Open();
        // The cap is set after Open, so the dialog opens with racket 1 already at 100.
        SaveData.SetRacketLevel(1, 100);
        Program.Call("RacketSelectManager", "RacketStrengthen");
        int coin = SaveData.Coin;

        Program.Call("StrengthenDialog", "LevelUp");

        // At the cap LevelUp changes neither the level nor the coins, the price reads "-", and the
        // video button is hidden.
        Assert.Equal(100, SaveData.GetRacketLevel(1));
        Assert.Equal(coin, SaveData.Coin);
        Assert.Equal("-", Text(Find<StrengthenDialog>(), "priceText"));
        Assert.False(Shown(Find<RacketSelectManager>(), "levelUpVideoImage"));
    }

    [Fact]
    public void VideoAddsFiveLevelsAndKeepsTheOneHourCooldown()
    {
        var manager = Open();
        Program.Call("RacketSelectManager", "RacketStrengthen");
        var button = (Button)Scenes.Get(manager, "levelUpVideoImage");
        // Before any video has been watched, the button starts enabled.
        Assert.True(button.enabled);

        Program.Call("RacketSelectManager", "LevelUpVideoConfirm");
        Program.Call("RacketSelectManager", "LevelUpVideoShow");
        // One second is enough for the reward and the server call to complete.
        Engine.Run(1);

        // The video raises racket 1 from level 1 to 1 + 5 = 6.
        Assert.Equal(6, SaveData.GetRacketLevel(1));
        Assert.Equal("Lv.6", Text(Find<StrengthenDialog>(), "levelText"));
        Assert.Equal(1, Sent("/GameHistory/InsertVideo"));
        // The recorded InsertVideo request carries videoType "2"; the history is read under
        // Server.Gate.
        lock (Server.Gate) Assert.Equal("2", Server.History["InsertVideo"][0]["videoType"]);
        // The watch time is stored, and the cooldown image replaces the enabled button.
        Assert.False(string.IsNullOrEmpty(SaveData.RacketLevelUpVideoTime));
        Assert.False(Shown(manager, "racketLevelUpVideoConfirm"));
        Assert.False(button.enabled);
        Assert.True(Shown(manager, "videoCoolTimeImage"));

        Program.Call("RacketSelectManager", "CloseRacketStrengthen");
        Program.Call("RacketSelectManager", "RacketStrengthen");
        Engine.Run(0.5f);
        Assert.False(button.enabled);
        // After a reopen the button stays disabled, and timeCount is expected between 3500 and
        // 3600, close to a full hour right after the watch.
        Assert.InRange(manager.timeCount, 3500f, 3600f);

        // A watch over an hour ago, by the server's clock, no longer holds the video back.
        SaveData.RacketLevelUpVideoTime = Server.Now.AddHours(-2).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        Program.Call("RacketSelectManager", "CloseRacketStrengthen");
        Program.Call("RacketSelectManager", "RacketStrengthen");
        Engine.Run(0.5f);
        // Reopening the dialog recomputes the cooldown from the stored time, which is now two
        // hours old.
        Assert.True(button.enabled);
        Assert.False(Shown(manager, "videoCoolTimeImage"));

        // Only the server's clock counts: on it, a watch just now by the device's is two hours old.
        SaveData.RacketLevelUpVideoTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        // ClockOffset moves only the server's clock. Both strings use the invariant culture and
        // one format, so the result does not depend on the device locale.
        Server.ClockOffset = TimeSpan.FromHours(2);
        Program.Call("RacketSelectManager", "CloseRacketStrengthen");
        Program.Call("RacketSelectManager", "RacketStrengthen");
        Engine.Run(0.5f);
        Assert.True(button.enabled);
    }

    [Fact]
    public void DebugRaisesTheSkillLevelUpTo10AndResetsTheVideo()
    {
        var manager = Open();
        // ForceSkillLevelUp raises racket 1 from 1 to 2, and its node shows one star per skill
        // level.
        Program.Call("RacketSelectManager", "ForceSkillLevelUp");
        Assert.Equal(2, SaveData.GetRacketSkillLevel(1));
        Assert.Equal("★★", Text(Node(1), "starText"));
        SaveData.SetRacketSkillLevel(1, 10);
        // At 10 the debug raise has no effect, so 10 is the ceiling.
        Program.Call("RacketSelectManager", "ForceSkillLevelUp");
        Assert.Equal(10, SaveData.GetRacketSkillLevel(1));

        Program.Call("RacketSelectManager", "RacketStrengthen");
        // LevelUpVideoShow starts the cooldown even without the confirm step.
        Program.Call("RacketSelectManager", "LevelUpVideoShow");
        Engine.Run(1);
        var button = (Button)Scenes.Get(manager, "levelUpVideoImage");
        Assert.False(button.enabled);

        // RacketLevelUpVideoReset stores an empty time, and half a second later the button is
        // enabled again.
        Program.Call("RacketSelectManager", "RacketLevelUpVideoReset");
        Engine.Run(0.5f);
        Assert.Equal("", SaveData.RacketLevelUpVideoTime);
        Assert.True(button.enabled);
    }

    [Fact]
    public void BackMoveReturnsToTheSceneThatOpenedIt()
    {
        Open();
        // Title opened RacketSelect in Open, so going back must land on Title.
        Program.Call("RacketSelectManager", "BackMove");
        RunUntilScene("Title");
        Assert.NotNull(Find<TitleManager>());
    }
}
