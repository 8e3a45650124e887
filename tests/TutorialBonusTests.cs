/*
 * Drives the real game with scripted taps, swipes and engine time to check the tutorial and the
 * bonus stage end to end. Each test seeds SaveData, calls StartGame, then moves between scenes
 * with Tap and RunUntilScene, and reads results back from SaveData, UI labels and the request
 * history kept by the fake server. The tutorial tests share PlayLesson, which plays one lesson
 * until its next button shows. The bonus tests shift Server.ClockOffset so that saved start times
 * and the cooldown follow the server's clock rather than the local one.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static MatchTests;

/// <summary>The tutorial (from Title's prompt, skipped, one lesson from Settings) and the bonus stage with its
/// cooldown on the server's clock.</summary>
public class TutorialBonusTests : GameTest
{
    /// <summary>Plays the lesson shown until its next button: after the description is tapped away, each shot in
    /// reach is played the lesson's way (sides and depths by turns, smashes swiped down).</summary>
    static void PlayLesson(GameController game, TutorialManager tutorial)
    {
        // StartTap dismisses the lesson description, and the short run lets the unpause take
        // effect before game.pause is checked.
        Tap("TutorialManager", "StartTap");
        Engine.Run(0.1f);
        Assert.False(game.pause);
        // Counts the swipes made so far, and its parity alternates the swipe shape in SideHit and
        // AroundHit.
        int shots = 0;
        Engine.RunUntil(() =>
        {
            if (CanHit(game))
            {
                float x = Find<Shuttle>().transform.position.x;
                switch (tutorial.NowTutorialType)
                {
                    // Even shots swipe straight, and odd shots swipe 120 toward the side away from
                    // the shuttle, so a shuttle at x = 1.5 gets -120.
                    case TutorialManager.TutorialType.SideHit: Swipe(game, shots % 2 == 0 ? 0 : x >= 0 ? -120 : 120); break;
                    // Alternates a straight swipe with one offset -100 vertically, which changes
                    // the depth of the shot.
                    case TutorialManager.TutorialType.AroundHit: Swipe(game, 0, shots % 2 == 0 ? 0 : -100); break;
                    // Every smash is a swipe straight down by 192.
                    case TutorialManager.TutorialType.Smash: Swipe(game, 0, -192); break;
                    default: Swipe(game); break;
                }
                shots++;
            }
            // Stops as soon as the next button appears or when RunUntil's limit of 300 runs out;
            // the assert below names any lesson that did not clear.
            return Obj(tutorial, "nextButton").activeSelf;
        }, 300);
        Assert.True(Obj(tutorial, "nextButton").activeSelf, tutorial.NowTutorialType + " not cleared");
    }

    [Fact]
    public void TheFullTutorialFromTheTitlesPromptStepsThroughTheLessonsAndRewardsOnce()
    {
        StartGame();
        Assert.True(Obj(Find<TitleManager>(), "tutorialDialog").activeSelf);
        int diamond = SaveData.Diamond;
        Tap("TitleManager", "TutorialStart");
        RunUntilScene("Game");
        var game = Find<GameController>();
        var tutorial = Find<TutorialManager>();
        // Each tuple holds the lesson expected, the TutorialStatusNum saved on entering it and the
        // counter text once cleared, in the order the game runs them.
        var lessons = new[] { ("Hit", 1, "3/3"), ("SideHit", 11, "2/2"), ("AroundHit", 21, "2/2"), ("Serve", 31, "3/3"), ("Smash", 41, "5/5") };
        foreach (var (lesson, status, count) in lessons)
        {
            Assert.Equal(lesson, tutorial.NowTutorialType.ToString());
            Assert.Equal(status, SaveData.TutorialStatusNum);
            Assert.True(game.pause);
            PlayLesson(game, tutorial);
            Assert.Equal(count, Label(tutorial, "countText"));
            Tap("TutorialManager", "NextTutortial");
        }
        // Finishing all five lessons opens the end dialog without the ad dialog, sets TutorialEnd,
        // moves the status to 100 and grants 1000 diamonds.
        Assert.True(Obj(tutorial, "tutorialEndDialog").activeSelf && !Obj(game, "diamondRingAdDialog").activeSelf);
        Assert.Equal((1, 100, diamond + 1000), (SaveData.TutorialEnd, SaveData.TutorialStatusNum, SaveData.Diamond));
        // Hits made during the tutorial must not add to ShuttleHitCount.
        Assert.Equal(0, SaveData.ShuttleHitCount);

        Tap("TutorialManager", "TutorialEndButton");
        RunUntilScene("Title");
        Assert.False(Obj(Find<TitleManager>(), "tutorialDialog").activeSelf);
        // Distinct folds repeated sends together, so the history must step exactly through 0, each
        // lesson's status, then 100, in that order.
        Assert.Equal(new[] { "0", "1", "11", "21", "31", "41", "100" }, History("SendHstTutorial", 7).Select(h => h["tutorialStatusNum"]).Distinct());
        // The end history is sent asynchronously, so the test waits for its flag before checking
        // the single diamond record.
        Assert.True(Engine.RunUntil(() => SaveData.TutorialEndHistorySend == 1, 60));
        var got = History("InsertDiamondGet", 1).Single();
        Assert.Equal(("3", "1000"), (got["getType"], got["getDiamond"]));
    }

    [Fact]
    public void SkippingTheTutorialRecordsItAndSetsTheLoginBonusUp()
    {
        StartGame();
        Tap("TitleManager", "TutorialSkip");
        // A skip is recorded as status 101, not the 100 written by a completed tutorial.
        Assert.Equal("101", History("SendHstTutorial", 2).Last()["tutorialStatusNum"]);
        // The skip also fires a login request, and both sends must finish before the saved state
        // is checked.
        Assert.True(Engine.RunUntil(() => SaveData.TutorialEndHistorySend == 1 && Sent("/UserData/Login") == 1, 60));
        Assert.Equal((1, 101), (SaveData.TutorialEnd, SaveData.TutorialStatusNum));
        Assert.False(Obj(Find<TitleManager>(), "tutorialDialog").activeSelf);
        Assert.Equal("Title", SceneName);
    }

    [Fact]
    public void OneLessonFromTheSettingsPlaysThatLessonOnlyAndGivesNoSecondReward()
    {
        // Marking the tutorial as done means the lesson below plays as a replay.
        SaveData.TutorialEnd = 1;
        SaveData.TutorialStatusNum = 100;
        StartGame();
        Tap("SettingButton", "Change");
        RunUntilScene("Setting");
        int diamond = SaveData.Diamond;
        // Selection "3" opens the Serve lesson alone, as the assert below checks.
        Tap("SettingManager", "TutorialSelect", "3");
        RunUntilScene("Game");
        var tutorial = Find<TutorialManager>();
        Assert.Equal(TutorialManager.TutorialType.Serve, tutorial.NowTutorialType);
        // In single-lesson mode the next button carries localized text "5".
        Assert.Equal(Localization.GetText("5"), Label(tutorial, "nextText"));
        PlayLesson(Find<GameController>(), tutorial);
        Tap("TutorialManager", "NextTutortial");
        RunUntilScene("Setting");
        // The replay leaves diamonds and status at 100 untouched and records no reward.
        Assert.Equal((diamond, 100), (SaveData.Diamond, SaveData.TutorialStatusNum));
        Assert.Empty(History("InsertDiamondGet"));
    }

    /// <summary>
    /// Parses the saved bonus start time, which uses this fixed format in the invariant culture;
    /// the tests write times in the same format.
    /// </summary>
    static DateTime ServerTime(string text) => DateTime.ParseExact(text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

    [Fact]
    public void TheBonusStageStartsOnTheServersClockAndPaysTenDiamondsPerTargetHit()
    {
        SaveData.TutorialEnd = 1;
        StartGame();
        var bonus = Find<BonusModeManager>();
        Assert.True(Obj(bonus, "playButton").activeSelf);
        // With the server clock three hours ahead, a start time read from the server must land 2.9
        // to 3.1 hours after local now.
        Server.ClockOffset = TimeSpan.FromHours(3);
        Tap("BonusModeManager", "PlayBonusMode");
        RunUntilScene("Game");
        Assert.InRange((ServerTime(SaveData.BonusModeTime) - DateTime.Now).TotalHours, 2.9, 3.1);
        Assert.Equal(GameController.BattleType.BonusMode, GameController.BattleTypeSet);
        var game = Find<GameController>();
        Assert.True(Obj(game, "targetStage").activeSelf && !Obj(game, "normalStage").activeSelf);
        var manager = (BonusModePlayManager)Field(game, "bonusModeManager");
        // One frame lets the stage spawn its targets, of which two are shown at a time.
        Engine.Step();
        var first = All<BonusTargetParent>();
        Assert.Equal(2, first.Length);

        int diamond = SaveData.Diamond;
        Engine.RunUntil(() =>
        {
            if (CanHit(game)) Swipe(game);
            return manager.nowScore > 0;
        }, 30);
        Assert.Equal(1, manager.nowScore);
        // After the first hit the struck target is replaced, so two remain and exactly one is new.
        Engine.Run(0.5f);
        var now = All<BonusTargetParent>();
        Assert.Equal(2, now.Length);
        Assert.Single(now, t => !first.Contains(t));

        var result = (BonusResult)Field(game, "bonusResult");
        Engine.RunUntil(() =>
        {
            if (CanHit(game)) Swipe(game);
            return result.gameObject.activeSelf;
        }, 120);
        Assert.True(result.gameObject.activeSelf);
        Assert.True(game.battleEnd);
        int score = manager.nowScore;
        // The payout is 10 diamonds per point, so a score of 4 shows "4" and "40" and adds 40 to
        // the balance.
        Assert.Equal((score.ToString(), (score * 10).ToString()), (Label(result, "scoreText"), Label(result, "rewardNumText")));
        Assert.Equal(diamond + score * 10, SaveData.Diamond);
        var got = History("InsertDiamondGet", 1).Single();
        Assert.Equal(("7", (score * 10).ToString()), (got["getType"], got["getDiamond"]));
        Tap("GameController", "TitleMove");
        RunUntilScene("Title");
    }

    [Fact]
    public void WithinTheEightHourCooldownOnlyOneVideoPlayIsOfferedAndTheCountdownReopensTheStage()
    {
        SaveData.TutorialEnd = 1;
        // A start 7 hours ago leaves about one hour of the 8-hour cooldown, so the countdown must
        // sit between 3500 and 3601 seconds.
        SaveData.BonusModeTime = DateTime.Now.AddHours(-7).ToString("yyyy-MM-dd HH:mm:ss");
        StartGame();
        var bonus = Find<BonusModeManager>();
        Assert.True(Engine.RunUntil(() => !Obj(bonus, "playButton").activeSelf, 60));
        Assert.True(Obj(bonus, "coolTime").activeSelf && Obj(bonus, "videoCheckButton").activeSelf);
        Assert.InRange(bonus.bonusStageTimeCount, 3500, 3601);
        string shown = Label(bonus, "coolTimeCountText");
        // Two seconds later the label must have ticked.
        Engine.Run(2);
        Assert.NotEqual(shown, Label(bonus, "coolTimeCountText"));

        string started = SaveData.BonusModeTime;
        // The video play enters the stage without moving the start time and marks the video as
        // used.
        Tap("BonusModeManager", "BonusModeVideoShow");
        RunUntilScene("Game");
        Assert.Equal(GameController.BattleType.BonusMode, GameController.BattleTypeSet);
        Assert.Equal((1, started), (SaveData.BonusModeTimeVideoCheck, SaveData.BonusModeTime));
        Assert.Single(History("InsertVideo", 1));
        // Seven hours plus this offset is 30 seconds short of eight, so back on Title the video
        // button is gone, play is still hidden and the bonus button is disabled.
        Server.ClockOffset = TimeSpan.FromHours(1) - TimeSpan.FromSeconds(30);
        Tap("GameController", "TitleMove");
        RunUntilScene("Title");
        bonus = Find<BonusModeManager>();
        Assert.True(Engine.RunUntil(() => !Obj(bonus, "videoCheckButton").activeSelf, 60));
        Assert.False(Obj(bonus, "playButton").activeSelf);
        Assert.False(((Button)Field(bonus, "bonusModeButton")).enabled);

        // Within 40 more the countdown runs out, play reappears and the video flag is cleared.
        Assert.True(Engine.RunUntil(() => Obj(bonus, "playButton").activeSelf, 40));
        Assert.False(Obj(bonus, "coolTime").activeSelf);
        Assert.Equal(0, SaveData.BonusModeTimeVideoCheck);
    }

    [Fact]
    public void TheDebugBonusButtonsResetTheCooldownAndGoStraightToTheStage()
    {
        SaveData.TutorialEnd = 1;
        // A cooldown that has just started, with its video already used.
        SaveData.BonusModeTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        SaveData.BonusModeTimeVideoCheck = 1;
        StartGame();
        var bonus = Find<BonusModeManager>();
        Assert.True(Engine.RunUntil(() => !Obj(bonus, "playButton").activeSelf, 60));
        // The reset clears the start time and the video flag and shows play at once.
        Tap("BonusModeManager", "BonusTimeReset");
        Assert.True(Obj(bonus, "playButton").activeSelf);
        Assert.Equal(("", 0), (SaveData.BonusModeTime, SaveData.BonusModeTimeVideoCheck));

        // BonusStageMove enters the stage without writing a new start time, so it stays empty.
        Tap("TitleManager", "BonusStageMove");
        RunUntilScene("Game");
        Assert.Equal(GameController.BattleType.BonusMode, GameController.BattleTypeSet);
        Assert.Equal("", SaveData.BonusModeTime);
    }
}
