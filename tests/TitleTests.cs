/*
 * Exercises the services that run on the Title scene after start: the login bonus, notifications
 * scheduled on pause, the server-judged incentive, the rating prompt, the back-key exit dialog,
 * help pages, badges and the debug panel. Restart simulates a later app start: it saves
 * PlayerPrefs, resets the engine, moves the server's clock by whole days and clears
 * ReviewManager.TitleRateShownFlg, so the rules for a new day or a new session run again. Field
 * and Obj read private fields by name, Obj accepting either a GameObject or a Component. Tests
 * that change server settings or debug mode restore them in finally.
 */
using System;
using System.Linq;
using System.Reflection;
using Unity.Notifications.Android;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Title's services: login bonus, reminders, incentive, rate prompt, exit dialog, help, badges, debug panel.</summary>
public class TitleTests : GameTest
{
    static object Field(object owner, string name) => Scenes.Get(owner, name);
    static GameObject Obj(object owner, string name) => Field(owner, name) as GameObject ?? ((Component)Field(owner, name)).gameObject;

    /// <summary>A later start of the app on the same device (the save kept), the server's clock moved on by days.</summary>
    static void Restart(int days = 0)
    {
        PlayerPrefs.Save();
        Engine.Reset();
        Server.ClockOffset = TimeSpan.FromDays(days);
        // TitleRateShownFlg is set on the type, so without this it would carry a shown prompt into
        // the next start.
        ReviewManager.TitleRateShownFlg = false;
        StartGame();
        Engine.Run(1);
    }

    /// <summary>
    /// Icons are numbered from day 1, so day n sits at index n - 1.
    /// </summary>
    static LoginBonusIcon Day(int n) => ((LoginBonusIcon[])Field(Find<LoginBonusManager>(), "loginBonusIcons"))[n - 1];

    [Fact]
    public void TheFirstTitleOfTheDayGrantsTheLoginBonusOnceTheTutorialIsSkipped()
    {
        StartGame();
        Engine.Run(1);
        // No login call is made while the tutorial is still pending.
        Assert.Equal(0, Sent("/UserData/Login"));
        int coin = SaveData.Coin;

        Program.Call("TitleManager", "TutorialSkip");
        Engine.Run(1);
        // Skipping the tutorial grants day 1's reward of 500 coins and opens the bonus dialog.
        Assert.Equal(coin + 500, SaveData.Coin);
        Assert.Equal((1, 1, 1), (SaveData.TotalLogin, SaveData.ContinuousLogin, SaveData.LoginBonusGetCheck));
        Assert.True(Obj(Find<LoginBonusManager>(), "loginBonusDialog").activeSelf);
        Assert.False(Obj(Find<TitleManager>(), "tutorialDialog").activeSelf);
        Assert.True(Day(1).objectToday.activeSelf);
        Assert.Equal("500", Day(1).numText.text);
        Assert.False(string.IsNullOrEmpty(Server.FindUser(SaveData.GenerateId).LoginBonusGetTime));
        // LoginRestTimer is expected between 1 and 86400, at most one day in seconds.
        Assert.InRange(LoginBonusManager.LoginRestTimer, 1, 86400);

        Restart();
        // A restart on the same server day grants nothing more and keeps the dialog closed.
        Assert.Equal(coin + 500, SaveData.Coin);
        Assert.Equal(1, SaveData.TotalLogin);
        Assert.False(Obj(Find<LoginBonusManager>(), "loginBonusDialog").activeSelf);
    }

    [Fact]
    public void TheNextDayContinuesTheStreakAndASkippedDayStartsItAgain()
    {
        // With the tutorial already ended, the bonus is granted at start without a skip.
        SaveData.TutorialEnd = 1;
        StartGame();
        Engine.Run(1);
        Assert.Equal(1, SaveData.ContinuousLogin);

        Restart(1);
        // The next day gives total 2 and a streak of 2, with day 2's reward of 10 diamonds.
        Assert.Equal((2, 1, 2), (SaveData.TotalLogin, SaveData.ContinuousLoginSub, SaveData.ContinuousLogin));
        Assert.Equal(10, SaveData.Diamond);
        Assert.True(Day(1).objectReceived.activeSelf);
        Assert.True(Day(2).objectToday.activeSelf);
        Assert.True(Day(3).objectNext.activeSelf);
        var got = Server.History["InsertDiamondGet"].Last(h => h["generateId"] == SaveData.GenerateId);
        // The gain is logged with getType "1", 10 gained and 10 held.
        Assert.Equal(("1", "10", "10"), (got["getType"], got["getDiamond"], got["haveDiamond"]));

        Restart(3);
        // Three days later the streak is broken: total 3, streak 1, and day 1 is today again.
        Assert.Equal((3, 0, 1), (SaveData.TotalLogin, SaveData.ContinuousLoginSub, SaveData.ContinuousLogin));
        Assert.True(Day(1).objectToday.activeSelf);
    }

    [Fact]
    public void PauseSchedulesTheLoginBonusAndPlayAgainRemindersAndResumeCancelsThem()
    {
        SaveData.TutorialEnd = 1;
        StartGame();
        Engine.Run(1);
        float rest = LoginBonusManager.LoginRestTimer;

        Engine.ApplicationPause(true);
        var scheduled = AndroidNotificationCenter.Scheduled;
        // Pausing schedules exactly two notifications, in this order.
        Assert.Equal(new[] { "Reward recovery", "Recommendation" }, scheduled.Select(n => n.Title));
        // The first fires when the login bonus timer runs out, from 5 s before to 1 s after the
        // remaining time.
        Assert.InRange((scheduled[0].FireTime - DateTime.Now).TotalSeconds, rest - 5, rest + 1);
        // The second fires about 48 hours after the pause.
        Assert.InRange((scheduled[1].FireTime - DateTime.Now).TotalHours, 47.9, 48);

        Engine.ApplicationPause(false);
        // Resuming empties the same scheduled list.
        Assert.Empty(scheduled);
    }

    [Fact]
    public void AJudgedTrueIncentiveGrantsItsRewardOnce()
    {
        // The server judges the incentive true with a reward of 300 diamonds.
        Server.Incentive["judge"] = true;
        Server.Incentive["rewardType"] = (int)RewardType.Diamond;
        Server.Incentive["rewardValue"] = 300;
        try
        {
            StartGame();
            Engine.Run(1);
            Assert.Equal(300, SaveData.Diamond);
            var dialog = (PurchaseSuccessDialog)Field(Find<IncentiveManager>(), "rewardDialog");
            Assert.True(dialog.gameObject.activeSelf);
            Assert.Equal("300", ((Text)Field(dialog, "numText")).text);

            Restart();
            // A restart does not grant the reward a second time.
            Assert.Equal(300, SaveData.Diamond);
        }
        finally
        {
            Server.Incentive["judge"] = false;
            Server.Incentive["rewardType"] = 0;
            Server.Incentive["rewardValue"] = 0;
        }
    }

    [Fact]
    public void TheThirdTitleAfterTheTutorialAsksForARatingAndSendsTheWrittenFeedback()
    {
        SaveData.TutorialEnd = 1;
        // A count of 2 makes this start the third Title after the tutorial.
        SaveData.TitleAppRateCount = 2;
        ReviewManager.TitleRateShownFlg = false;
        StartGame();
        Engine.Run(1);
        var review = Find<ReviewManager>();
        Assert.True(Obj(review, "dialog1").activeSelf);
        Assert.Equal("Do you enjoy bowling?", ((Text)Field(review, "secondRateMeesageText")).text);

        Program.Call("ReviewManager", "Dialognegative1");
        Assert.True(Obj(review, "dialog2").activeSelf);
        Program.Call("ReviewManager", "DialogPositive2");
        // A positive answer with an empty input leaves the second dialog open.
        Assert.True(Obj(review, "dialog2").activeSelf);
        ((InputField)Field(review, "inputField")).text = "CPU is too strong";
        Program.Call("ReviewManager", "DialogPositive2");
        Engine.Run(1);
        Assert.True(Obj(review, "dialog3").activeSelf);
        var sent = Server.FeedBacks.Last();
        // Feedback is sent with the user's id, type "1", the typed comment and app_ver "1.0".
        Assert.Equal((SaveData.GenerateId, "1", "CPU is too strong", "1.0"), (sent["generate_id"], sent["type"], sent["comment"], sent["app_ver"]));

        Program.Call("ReviewManager", "DialogPositive3");
        Assert.False(Obj(review, "dialog3").activeSelf);
    }

    [Fact]
    public void TheRatePromptFollowsTheServerSwitchAndShowsOncePerSave()
    {
        SaveData.TutorialEnd = 1;
        SaveData.TitleAppRateCount = 2;
        // Setting titleRateDialogUse to 0 on the server suppresses the prompt.
        Server.General["titleRateDialogUse"] = 0;
        try
        {
            Restart();
            Assert.False(Obj(Find<ReviewManager>(), "dialog1").activeSelf);
        }
        finally
        {
            Server.General["titleRateDialogUse"] = 1;
        }

        Restart();
        var review = Find<ReviewManager>();
        Assert.True(Obj(review, "dialog1").activeSelf);
        Program.Call("ReviewManager", "Dialognegative1");
        Program.Call("ReviewManager", "Dialognegative2");
        // Two negative answers close the prompt.
        Assert.False(Obj(review, "dialog2").activeSelf);

        Restart();
        review = Find<ReviewManager>();
        // Once answered, the prompt does not show on a later start.
        Assert.False(Obj(review, "dialog1").activeSelf);
        // The debug button shows the prompt again; a positive answer opens rateDialog and sends no
        // feedback.
        Program.Call("ReviewManager", "DialogDebugButton");
        Program.Call("ReviewManager", "DialogPositive1");
        Assert.True(Obj(review, "rateDialog").activeSelf);
        Assert.False(Obj(review, "dialog1").activeSelf);
        Assert.Empty(Server.FeedBacks.Where(f => f["generate_id"] == SaveData.GenerateId));
    }

    /// <summary>The Android back key, pressed for one frame.</summary>
    static void BackKey()
    {
        Engine.PressKey(KeyCode.Escape);
        // One Step lets the frame see the key while it is pressed.
        Engine.Step();
    }

    [Fact]
    public void TheBackKeyTogglesTheExitDialogWhichOpensTheServerLinkOrQuits()
    {
        StartGame();
        Engine.Run(1);
        // Before the back key is pressed, no exit dialog exists.
        Assert.Null(Find<ExitDialog>());

        BackKey();
        var exit = Find<ExitDialog>();
        Assert.True(Obj(exit, "urlButton").activeSelf);
        Assert.Equal("Official site", ((Text)Field(exit, "buttonText")).text);
        // UrlButtonOpen opens exactly one link.
        Program.Call("ExitDialog", "UrlButtonOpen");
        Assert.Equal(new[] { "http://127.0.0.1/" }, Engine.OpenedUrls);
        Program.Call("ExitDialog", "GameEscape");
        // The quit takes effect after a step.
        Engine.Step();
        Assert.True(Engine.QuitCalled);

        BackKey();
        // Another back key press closes the dialog.
        Assert.Null(Find<ExitDialog>());
    }

    [Fact]
    public void HelpPagesStepThroughTheHelpTextsAndWrapAround()
    {
        StartGame();
        var help = (HelpCheck)Field(Find<TitleManager>(), "helpCheck");
        Assert.False(help.gameObject.activeSelf);
        // Joins the title text and the page counter, for example "How to play 1/6".
        string Page() => ((Text)Field(help, "dialogTitle")).text + " " + ((Text)Field(help, "helpCountText")).text;

        Program.Call("TitleManager", "HelpCheck");
        Assert.Equal("How to play 1/6", Page());
        Assert.Equal("Swipe the shuttle to hit it back", ((Text)Field(help, "desText")).text);
        // Going back from page 1 wraps to page 6, and two steps forward from 6 wrap to 1 and then
        // 2.
        Program.Call("HelpCheck", "HelpChange", "false");
        Assert.Equal("Medals 6/6", Page());
        Program.Call("HelpCheck", "HelpChange", "true");
        Program.Call("HelpCheck", "HelpChange", "true");
        Assert.Equal("Matches 2/6", Page());
    }

    [Fact]
    public void TheTitleBadgesShowTheInstallSaleAndAWaitingAchievement()
    {
        StartGame();
        Engine.Run(1);
        var title = Find<TitleManager>();
        Assert.True(Obj(title, "specialSaleFlag").activeSelf);
        Assert.False(Obj(title, "achieveCheck").activeSelf);

        SaveData.RallyCountMax = 10;
        // Two days later the install sale's window has ended, and a RallyCountMax of 10 leaves an
        // achievement waiting.
        Restart(2);
        title = Find<TitleManager>();
        Assert.False(Obj(title, "specialSaleFlag").activeSelf);
        Assert.True(Obj(title, "achieveCheck").activeSelf);
    }

    [Fact]
    public void TheDebugPanelAddsAndResetsCoinsDiamondsRacketsAndTheSave()
    {
        StartGame();
        var title = Find<TitleManager>();
        try
        {
            Program.Call("TitleManager", "DebugModeChange");
            Assert.True(GameController.IsDebug);
            Assert.True(Obj(title, "debugActiveChangeButton").activeSelf);
            Assert.False(Obj(title, "debugUis").activeSelf);
            Program.Call("TitleManager", "DebugActiveChange");
            Assert.True(Obj(title, "debugUis").activeSelf);

            int coin = SaveData.Coin;
            Program.Call("TitleManager", "CoinAdd");
            Assert.Equal(coin + 1000, SaveData.Coin);
            Program.Call("TitleManager", "CoinReset");
            Program.Call("TitleManager", "DiamondAdd");
            // CoinReset zeroes coins before DiamondAdd adds 1000.
            Assert.Equal((0, 1000), (SaveData.Coin, SaveData.Diamond));
            Program.Call("TitleManager", "DiamondReset");
            Assert.Equal(0, SaveData.Diamond);

            Program.Call("TitleManager", "AllRacketOpen");
            // AllRacketOpen gives every racket skill level 1, and AllRacketReset leaves only
            // racket 1 with a level.
            Assert.All(MstData.RacketMsts, r => Assert.Equal(1, SaveData.GetRacketSkillLevel(r.id)));
            Program.Call("TitleManager", "AllRacketReset");
            Assert.Equal(new[] { 1 }, MstData.RacketMsts.Where(r => SaveData.GetRacketLevel(r.id) > 0).Select(r => r.id));

            string id = SaveData.GenerateId;
            SaveData.RallyCountMax = 12;
            Program.Call("TitleManager", "GameReset");
            // GameReset keeps the generated id, clears RallyCountMax, keeps racket 1 at level 1
            // and empties the user's id.
            Assert.Equal((id, 0, 1), (SaveData.GenerateId, SaveData.RallyCountMax, SaveData.GetRacketLevel(1)));
            Assert.True(string.IsNullOrEmpty(MainManager.User.GenerateId));
        }
        finally
        {
            Program.Call("TitleManager", "DebugActiveChange");
            // The finally block hides the debug UI again and clears IsDebug, so later tests start
            // outside debug mode.
            GameController.IsDebug = false;
        }
    }
}
