/*
 * Checks the Shop's purchases by the save values, server history and visible UI each one leaves:
 * gacha, coins for diamonds, the daily sale, diamond packs and the install-limited sale. Tests set
 * the diamond balance, open the Shop through Open or load it again through Reopen, then call
 * button handlers directly. Part walks a dotted path of private fields from the ShopManager, and
 * Slot picks a product slot by its billingProductId. Details and Opened build the same "name Lv.n
 * s/10" string, one from the save and one from the details dialog, so the two can be compared.
 * StoreStandIn.AnswerPaid(true) is only set inside try and reset in finally, so a failing
 * assertion does not leave later purchases paid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Shop: gacha, coin shop, daily sale, diamond purchase, install-limited sale, markings.</summary>
public class ShopTests : GameTest
{
    /// <summary>Starts the game and opens the Shop from Title's shop button.</summary>
    static ShopManager Open(int diamond)
    {
        StartGame();
        // Waits out the start fade so that the shop button's Change call is not dropped.
        RacketSelectTests.Settle();
        // The balance is set before the Shop loads, so every shop part sees it from the start.
        SaveData.Diamond = diamond;
        Program.Call("ShopButton", "Change");
        return Arrive();
    }

    static ShopManager Arrive()
    {
        RunUntilScene("Shop");
        // Half a second after the load lets the Shop finish its start-up before anything is
        // checked.
        Engine.Run(0.5f);
        return Find<ShopManager>();
    }

    /// <summary>Loads the Shop again, as on a later visit.</summary>
    static ShopManager Reopen()
    {
        SceneManager.LoadScene("Shop");
        return Arrive();
    }

    static bool Shown(object owner, string field) => RacketSelectTests.Shown(owner, field);
    /// <summary>
    /// Starts at the ShopManager and applies Scenes.Get once per dot-separated name. For example,
    /// "gachaManager.confirmUseDiamondText" reads confirmUseDiamondText from the manager's
    /// gachaManager field.
    /// </summary>
    static object Part(string path) => path.Split('.').Aggregate((object)Find<ShopManager>(), Scenes.Get);
    /// <summary>
    /// Returns the latest recorded request for an action, read under Server.Gate. Last throws if no
    /// such request was recorded.
    /// </summary>
    static Dictionary<string, string> Last(string action) { lock (Server.Gate) return Server.History[action].Last(); }

    static T Slot<T>(string id) where T : ItemShopBase
    {
        // Single requires exactly one slot of type T with that product id.
        return UnityEngine.Object.FindObjectsOfType<T>().Single(s => Scenes.Get(s, "billingProductId").ToString() == id);
    }

    /// <summary>What the racket details show of a racket: name, level and skill level.</summary>
    static string Details(int racketId)
    {
        // The value from RacketMstNumberFromId is used as the index into RacketMsts.
        RacketMst mst = MstData.RacketMsts[MstData.RacketMstNumberFromId(racketId)];
        string name = Language.NowLanguage == Language.LANGUAGE.Japanese ? mst.nameJp : mst.nameEn;
        // Levels below 1 are shown as 1, so a racket at level 0 and skill 0 reads "name Lv.1
        // 1/10".
        return name + " Lv." + Math.Max(SaveData.GetRacketLevel(racketId), 1) + " " + Math.Max(SaveData.GetRacketSkillLevel(racketId), 1) + "/10";
    }

    /// <summary>A tap on a result card's racket: what the details dialog then shows.</summary>
    static string Opened(RacketStatusCheck check)
    {
        // Invokes the tap on the result card, then joins the name, level and skill-level texts
        // with spaces in the same order Details uses.
        check.RacketStatusCheckAction();
        var details = (RacketDetails)Scenes.Get(check, "racketDetailsDialog");
        Assert.True(details.gameObject.activeSelf);
        return string.Join(" ", new[] { "racketNameText", "levelText", "skillLevelText" }.Select(f => ((Text)Scenes.Get(details, f)).text));
    }

    /// <summary>
    /// Collects skill levels in master order; comparing sums before and after a draw shows how many
    /// skill levels the draws added.
    /// </summary>
    static int[] Skills() => MstData.RacketMsts.Select(m => SaveData.GetRacketSkillLevel(m.id)).ToArray();

    [Fact]
    public void SingleGachaDrawsOneRacketForItsPriceAndOneMorePlayRepeats()
    {
        // 250 diamonds covers two single draws at 100 each, leaving 50.
        Open(250);
        var node = Find<GachaNode>();
        int[] before = Skills();

        node.GachaStartCheck(false);
        Assert.Equal("100", ((Text)Part("gachaManager.confirmUseDiamondText")).text);
        Program.Call("GachaManager", "GachaStart");

        Assert.Equal(150, SaveData.Diamond);
        Assert.Equal(100, SaveData.DailyUseDiamond);
        Assert.Equal(1, SaveData.GachaAllCount);
        Assert.Equal(1, SaveData.GetGachaEachCount(1));
        var gacha = Last("InsertGacha");
        int id = int.Parse(gacha["racketId"]);
        // before is indexed by id - 1; the drawn racket gains exactly one skill level and ends at
        // level 1.
        Assert.Equal(before[id - 1] + 1, SaveData.GetRacketSkillLevel(id));
        Assert.Equal(1, SaveData.GetRacketLevel(id));
        // The server record carries the new skill level as a string.
        Assert.Equal(gacha["skillLevel"], SaveData.GetRacketSkillLevel(id).ToString());
        Assert.Equal("100", Last("InsertDiamondUse")["useDiamond"]);
        Assert.True(Shown(Part("gachaManager"), "gachaPlayDialog"));
        Assert.True(Shown(Part("gachaManager"), "gachaPlayAnimation"));
        // The single-draw result card opens details that match the save for the drawn racket.
        Assert.Equal(Details(id), Opened((RacketStatusCheck)Part("gachaManager.gachaPlayAnimation.racketStatusCheck")));
        Program.Call("RacketDetails", "Close");

        // One more play leads back to a confirm, and a second start costs another 100, which
        // leaves 50.
        Program.Call("GachaManager", "GachaOneMorePlay");
        Program.Call("GachaManager", "GachaStart");
        Assert.Equal(50, SaveData.Diamond);
        Assert.Equal(2, SaveData.GachaAllCount);
        // Across both draws the skill levels total exactly two more.
        Assert.Equal(before.Sum() + 2, Skills().Sum());
    }

    [Fact]
    public void ElevenGachaDrawsElevenForTenTimesThePrice()
    {
        // 1000 diamonds is ten times the 100 price, and the eleven-draw takes it all.
        Open(1000);
        int[] before = Skills();

        Find<GachaNode>().GachaStartCheck(true);
        Program.Call("GachaManager", "GachaStart");

        Assert.Equal(0, SaveData.Diamond);
        Assert.Equal(11, SaveData.GachaAllCount);
        Assert.Equal(11, SaveData.DailyGachaCount);
        Assert.Equal(before.Sum() + 11, Skills().Sum());
        var gacha = Last("InsertGacha");
        // An eleven-draw record has racketId "0" and lists the draws in racketIds,
        // comma-separated, each entry's part before '_' being a racket id.
        Assert.Equal("0", gacha["racketId"]);
        int[] ids = gacha["racketIds"].Split(',').Select(e => int.Parse(e.Split('_')[0])).ToArray();
        Assert.Equal(11, ids.Length);
        Assert.True(Shown(Part("gachaManager"), "elevenGachaPlayAnimation"));
        var icons = (Image[])Part("gachaManager.elevenGachaPlayAnimation.resultRacketIcons");
        // Each result icon's sprite is named racketImage plus the drawn id, in draw order.
        Assert.Equal(ids.Select(i => "racketImage" + i), icons.Select(i => i.sprite.name));
        var checks = (RacketStatusCheck[])Part("gachaManager.elevenGachaPlayAnimation.racketStatusCheck");
        // Each of the eleven result cards opens details that match the save for its own racket.
        Assert.Equal(ids.Select(Details), checks.Select(Opened));
    }

    [Fact]
    public void TooFewDiamondsShowNotEnoughAndMarkTheDiamondShopUntilMarkingReset()
    {
        // 50 diamonds is below the 100 single-draw price.
        Open(50);
        Find<GachaNode>().GachaStartCheck(false);
        Program.Call("GachaManager", "GachaStart");

        Assert.Equal(50, SaveData.Diamond);
        Assert.Equal(0, SaveData.GachaAllCount);
        // A failed draw spends nothing, counts nothing and sends no InsertGacha request.
        Assert.Equal(0, Sent("/GameHistory/InsertGacha"));
        Assert.True(Shown(Part("gachaManager"), "notEnoughDialog"));
        // Only dia_1 is marked, not dia_2.
        Assert.True(Shown(Slot<PurchaseShop>("dia_1"), "marker"));
        Assert.False(Shown(Slot<PurchaseShop>("dia_2"), "marker"));

        Program.Call("ShopManager", "MarkingReset");
        Assert.False(Shown(Slot<PurchaseShop>("dia_1"), "marker"));
    }

    [Fact]
    public void ARacketStopsAtSkill10AndAGachaWithAllAt10IsSoldOut()
    {
        StartGame();
        // Rackets 1 to 7 are at skill 10 and racket 8 at 9, so racket 8 is the one draw left.
        for (int i = 1; i <= 7; i++) { SaveData.SetRacketLevel(i, 1); SaveData.SetRacketSkillLevel(i, 10); }
        SaveData.SetRacketLevel(8, 1);
        SaveData.SetRacketSkillLevel(8, 9);
        SaveData.Diamond = 1000;
        // Reopen builds the gacha node from this save.
        var node = Reopen().GetComponentInChildren<GachaNode>();
        Assert.True(Shown(node, "gachaButton"));
        // With a single draw left, the eleven-draw button is hidden.
        Assert.False(Shown(node, "gachaButton11"));

        node.GachaHelp();
        var rows = UnityEngine.Object.FindObjectsOfType<GachaPercentNode>();
        // The help lists a single row, at 100%.
        Assert.Equal("100%", ((Text)Scenes.Get(rows.Single(), "percentText")).text);

        node.GachaStartCheck(false);
        Program.Call("GachaManager", "GachaStart");
        // The last draw takes racket 8 to 10 and switches the node to sold out, and a freshly
        // loaded Shop shows the same.
        Assert.Equal(10, SaveData.GetRacketSkillLevel(8));
        Assert.False(Shown(node, "gachaButton"));
        Assert.True(Shown(node, "soldOut"));
        Assert.True(Shown(Reopen().GetComponentInChildren<GachaNode>(), "soldOut"));
    }

    [Fact]
    public void CoinsAreBoughtWithDiamondsAndTooFewMarkTheDiamondShop()
    {
        // 60 diamonds pays for one coin_2 at 50, leaving 10, which is too few for a second.
        Open(60);
        int coin = SaveData.Coin;

        Slot<CoinShop>("coin_2").BuyButton();
        Assert.Equal(10, SaveData.Diamond);
        // coin_2 adds 5500 coins and also counts toward the daily coin gain and the daily diamond
        // spend.
        Assert.Equal(coin + 5500, SaveData.Coin);
        Assert.Equal(5500, SaveData.DailyGetCoin);
        Assert.Equal(50, SaveData.DailyUseDiamond);
        Assert.Equal("50", Last("InsertDiamondUse")["useDiamond"]);

        Slot<CoinShop>("coin_2").BuyButton();
        // The second attempt changes neither balance and marks dia_1 instead.
        Assert.Equal(10, SaveData.Diamond);
        Assert.Equal(coin + 5500, SaveData.Coin);
        Assert.True(Shown(Slot<PurchaseShop>("dia_1"), "marker"));
    }

    [Fact]
    public void DailySaleGivesTheFreeRowOnceAndSellsForDiamonds()
    {
        Open(40);
        // Rows are sorted by nodeNum so that index 0 is the free row.
        var nodes = UnityEngine.Object.FindObjectsOfType<DailySaleNode>().OrderBy(n => (int)Scenes.Get(n, "nodeNum")).ToArray();
        Assert.Equal(3, nodes.Length);
        Assert.Equal(0, nodes[0].dailyInfo.price);
        Assert.True(Shown(nodes[0], "freeIcon"));

        nodes[0].PurchaseCheck();
        // The free row adds its count in diamonds, logs a DailySale gain and sells out.
        Assert.Equal(40 + nodes[0].dailyInfo.count, SaveData.Diamond);
        Assert.Equal(((int)DiamondGetType.DailySale).ToString(), Last("InsertDiamondGet")["getType"]);
        Assert.True(((GameObject[])Scenes.Get(nodes[0], "soldOutObjes"))[0].activeSelf);
        nodes[0].PurchaseCheck();
        // A second tap on the free row adds nothing, and the balance stays at 50, so that row gave
        // 10.
        Assert.Equal(50, SaveData.Diamond);

        int coin = SaveData.Coin;
        nodes[1].PurchaseCheck();
        // Row 1 takes 30 of the 50 diamonds and pays its count in coins.
        Assert.Equal(20, SaveData.Diamond);
        Assert.Equal(coin + nodes[1].dailyInfo.count, SaveData.Coin);

        int racket = nodes[2].dailyInfo.id;
        Assert.Equal(Details(racket), Opened((RacketStatusCheck)Scenes.Get(nodes[2], "racketStatusCheck")));
        // With 20 diamonds row 2 fails, and dia_2 is marked.
        nodes[2].PurchaseCheck();
        Assert.Equal(20, SaveData.Diamond);
        Assert.True(Shown(Slot<PurchaseShop>("dia_2"), "marker"));
        SaveData.Diamond = 300;
        // An unowned racket's skill level is counted as 0, so the purchase is expected to leave it
        // at 1.
        int skill = Math.Max(SaveData.GetRacketSkillLevel(racket), 0);
        nodes[2].PurchaseCheck();
        // The racket row costs all 300, and lineup 2's stored JSON then holds soldOut 1.
        Assert.Equal(0, SaveData.Diamond);
        Assert.Equal(skill + 1, SaveData.GetRacketSkillLevel(racket));
        Assert.Equal(1, JsonUtility.FromJson<DailyInfo>(SaveData.GetDailySaleLineup(2)).soldOut);
    }

    [Fact]
    public void DailySaleLineupStaysWithinTheServerDayAndRollsOnTheNext()
    {
        Open(0);
        // Taking the free row makes the stored lineup differ from a fresh one, so an unchanged
        // lineup after the reopen is meaningful.
        Find<DailySaleNode>().PurchaseCheck();
        string[] lineup = Enumerable.Range(0, 3).Select(SaveData.GetDailySaleLineup).ToArray();
        // DailyUpdateTime holds the server's date in yyyy-MM-dd form.
        Assert.Equal(Server.Now.ToString("yyyy-MM-dd"), SaveData.DailyUpdateTime);

        Reopen();
        Assert.Equal(lineup, Enumerable.Range(0, 3).Select(SaveData.GetDailySaleLineup).ToArray());

        // Moving the server's clock forward a day makes the reopen roll the date and leave every
        // row unsold.
        Server.ClockOffset = TimeSpan.FromDays(1);
        Reopen();
        Assert.Equal(Server.Now.ToString("yyyy-MM-dd"), SaveData.DailyUpdateTime);
        Assert.All(Enumerable.Range(0, 3), i => Assert.Equal(0, JsonUtility.FromJson<DailyInfo>(SaveData.GetDailySaleLineup(i)).soldOut));
    }

    [Fact]
    public void ADiamondPurchaseIsGrantedOnlyWhenTheStoreAnswersPaid()
    {
        Open(0);
        // Without a paid answer nothing is granted, no gain is logged and no success dialog
        // appears.
        Slot<PurchaseShop>("dia_2").BuyButton();
        Assert.Equal(0, SaveData.Diamond);
        Assert.Equal(0, Sent("/GameHistory/InsertDiamondGet"));
        Assert.False(Shown(Part("purchaseShopManager"), "purchaseSuccessDialog"));

        // Reset in finally so that a failing BuyButton cannot leave later purchases paid.
        StoreStandIn.AnswerPaid(true);
        try { Slot<PurchaseShop>("dia_2").BuyButton(); }
        finally { StoreStandIn.AnswerPaid(false); }
        // dia_2 grants 420 diamonds, logged as a Purchase gain and shown in the success dialog.
        Assert.Equal(420, SaveData.Diamond);
        Assert.Equal(((int)DiamondGetType.Purchase).ToString(), Last("InsertDiamondGet")["getType"]);
        Assert.True(Shown(Part("purchaseShopManager"), "purchaseSuccessDialog"));
        Assert.Equal("420", ((Text)Part("purchaseShopManager.purchaseSuccessDialog.numText")).text);
    }

    [Fact]
    public void InstallSaleIsBoughtOnlyWhenPaidAndThenHiddenForGood()
    {
        Open(0);
        var sale = (ShopSaleManager)Part("installSaleObje");
        Assert.True(sale.gameObject.activeSelf);

        // An unpaid sale purchase leaves the sale unbought and still visible.
        sale.BuyButton();
        Assert.Equal(0, SaveData.InstallLimitedSaleBuy);
        Assert.True(sale.gameObject.activeSelf);
        StoreStandIn.AnswerPaid(true);
        try
        {
            // The failed sale purchase leaves nothing behind for the next, paid one.
            Slot<PurchaseShop>("dia_1").BuyButton();
            // A paid dia_1 purchase must not count as buying the sale.
            Assert.Equal(0, SaveData.InstallLimitedSaleBuy);
            sale.BuyButton();
        }
        finally { StoreStandIn.AnswerPaid(false); }
        // The paid sale sets the bought flag to 1 and hides the sale; the 1100 includes the
        // diamonds from dia_1 as well.
        Assert.Equal(1, SaveData.InstallLimitedSaleBuy);
        Assert.Equal(1100, SaveData.Diamond);
        Assert.False(sale.gameObject.activeSelf);
        Assert.False(((ShopSaleManager)Part("installSaleObje")).gameObject.activeSelf);

        Reopen();
        Assert.False(((ShopSaleManager)Part("installSaleObje")).gameObject.activeSelf);
        // The sale object is inactive, so it is only found through GetComponentInChildren with
        // includeInactive true. Half a second after the reset it shows again.
        Find<ShopManager>().GetComponentInChildren<ShopSaleManager>(true).InstallSaleReset();
        Engine.Run(0.5f);
        Assert.Equal(0, SaveData.InstallLimitedSaleBuy);
        Assert.True(((ShopSaleManager)Part("installSaleObje")).gameObject.activeSelf);
    }

    [Fact]
    public void InstallSaleShowsFor24HoursFromRegistrationByTheServerClock()
    {
        Open(0);
        Assert.True(((ShopSaleManager)Part("installSaleObje")).gameObject.activeSelf);

        // Twenty-five hours on the server's clock puts the registration time more than a day back,
        // which hides the sale.
        Server.ClockOffset = TimeSpan.FromHours(25);
        Reopen();
        Assert.False(((ShopSaleManager)Part("installSaleObje")).gameObject.activeSelf);
    }
}
