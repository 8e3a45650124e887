using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Free battle: the FreeBattle scene's choices, a match played to its result, the player's swipe, the
/// pause and result buttons, diamond rings, the coin video, the debug panel; the score and result rules.</summary>
public class MatchTests : GameTest
{
    /// <summary>
    /// Reads a private member by name through Scenes.Get; the helpers below build on it.
    /// </summary>
    internal static object Field(object owner, string name) => Scenes.Get(owner, name);
    /// <summary>
    /// Accepts a field holding either a GameObject or any Component, taking the component's
    /// gameObject; a field of another type makes the cast throw.
    /// </summary>
    internal static GameObject Obj(object owner, string name) => Field(owner, name) as GameObject ?? ((Component)Field(owner, name)).gameObject;
    internal static string Label(object owner, string name) => ((Text)Field(owner, name)).text;
    internal static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

    /// <summary>This test's user's game-history calls on the server stand-in, once count of them came (or a minute).</summary>
    internal static Dictionary<string, string>[] History(string action, int count = 0)
    {
        // Keeps only calls whose generateId is the current save's, because the shared server also
        // holds other tests' users; an action never called gives an empty array.
        Dictionary<string, string>[] Calls()
        {
            lock (Server.Gate)
                return Server.History.TryGetValue(action, out var calls) ? calls.Where(c => c["generateId"] == SaveData.GenerateId).ToArray() : new Dictionary<string, string>[0];
        }
        // Waits up to 60 s for at least count calls; with the default 0 it returns at once, and
        // callers check the length themselves, for example through Single.
        Engine.RunUntil(() => Calls().Length >= count, 60);
        return Calls();
    }

    /// <summary>A tap on a button, once a scene change under way has finished (as the player waits for the fade).</summary>
    internal static void Tap(string target, string method, params string[] args)
    {
        // Waits up to 60 s for SceneLoader to go idle, so the call reaches the new scene's
        // objects; one Step afterwards lets the call take effect in a frame.
        Engine.RunUntil(() => !SceneLoader.IsActive, 60);
        Program.Call(target, method, args);
        Engine.Step();
    }

    /// <summary>From the first start to the Game scene: FreeBattle, the CPU (by list number) and the length chosen, start.</summary>
    static GameController StartFreeBattle(int cpu = 0, int length = 0)
    {
        // Set before StartGame, so the value is already saved when Title first starts.
        SaveData.TutorialEnd = 1;
        StartGame();
        // Title has taken the server's General values (the ring offer, the result boost, the interstitial rate).
        Engine.RunUntil(() => ServerSave.DiamondRingParcentReward == (int)Server.General["diamondRingParcentReward"], 60);
        Tap("FreeBattleButton", "Change");
        RunUntilScene("FreeBattle");
        // Program.Call takes only strings, so list numbers are passed as text; GameTimeSelect also
        // takes a label argument.
        Tap("FreeBattleManager", "CpuSelect", cpu.ToString());
        Tap("FreeBattleManager", "GameTimeSelect", length.ToString(), "label");
        Tap("FreeBattleManager", "GameStart");
        RunUntilScene("Game");
        return Find<GameController>();
    }

    /// <summary>
    /// True only when it is player 1's turn, the shuttle is in reach and hittable, the rally is
    /// still on and the match is not paused.
    /// </summary>
    internal static bool CanHit(GameController game) => game.hitIsPlayer1 && game.reachCheck && game.hitCheck && !game.rallyEnd && !game.pause;

    /// <summary>The player's stroke: press where the camera shows the shuttle (or from pixels beside it), hold a frame,
    /// drag by (dx, dy) pixels and lift. True when the racket sent the shuttle back.</summary>
    internal static bool Swipe(GameController game, float dx = 0, float dy = 0, float from = 0)
    {
        // The stroke counts as a return only when the rally count rose and the last hit was player
        // 1's.
        int rally = game.GetRallyCount;
        // from shifts the press sideways in pixels; 400 puts it beside the shuttle.
        Vector3 p = Find<CameraMove>().GetComponent<Camera>().WorldToScreenPoint(Find<Shuttle>().transform.position);
        // Two presses at the same point, a frame each, make the hold; the third press is the
        // dragged point, for example dx 192 and dy 0 ends 192 px to the right, and Release ends
        // the stroke.
        foreach (var (x, y) in new[] { (p.x + from, p.y), (p.x + from, p.y), (p.x + from + dx, p.y + dy) })
        {
            Engine.Press(x, y);
            Engine.Step();
        }
        Engine.Release();
        Engine.Step();
        return game.GetRallyCount > rally && game.nowHitIsPlayer1;
    }

    /// <summary>Plays until done or the time runs out: the player serves and returns up to returns shots a rally.
    /// Gives the number of the player's hits.</summary>
    internal static int Play(GameController game, Func<bool> done, float seconds, int returns = 3)
    {
        int hits = 0;
        Engine.RunUntil(() =>
        {
            // The predicate runs every frame; the player swipes only while the rally count is at
            // most 2 × returns, so with returns 3 it stops striking after count 6 and lets the
            // point end, and with 0 it only serves.
            if (CanHit(game) && game.GetRallyCount <= 2 * returns && Swipe(game)) hits++;
            return done();
        }, seconds);
        return hits;
    }

    /// <summary>
    /// The match is over once the result's resultDialog is active.
    /// </summary>
    static bool ResultShown(GameController game) => Obj(Field(game, "result"), "resultDialog").activeSelf;

    [Fact]
    public void AShuttleTakenLowNearTheNetGoesBackLowerOnlyWhenTheRacketLacksControl()
    {
        var game = StartFreeBattle();
        Tap("GameController", "RingVideoCancel");
        // Calls the private PlayerAimCheck directly with a low shuttle near the net and an unmoved
        // tap, so only the control value decides where the passing point goes.
        var player = (Racket)Field(game, "player1");
        var pass = (Transform)Field(player, "shuttlePassingPoint");
        float low = (float)Field(player, "passingPointLow");
        Scenes.Set(player, "tapDownPos", new Vector3(540, 400, 0));
        Scenes.Set(player, "tapUpPos", new Vector3(540, 400, 0));
        Find<Shuttle>().transform.position = new Vector3(0, 0.8f, -2.5f);
        foreach ((float control, bool lower) in new[] { (100f, false), (50f, true) })
        {
            Scenes.Set(player, "control", control);
            typeof(Racket).GetMethod("PlayerAimCheck", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(player, null);
            // At control 100 the passing point must not sit at passingPointLow − 0.5; at 50 it
            // must.
            Assert.Equal(lower, Mathf.Approximately(low - 0.5f, pass.position.y));
        }
    }

    [Fact]
    public void AFreeBattleIsPlayedToItsResultAndTheResultIsSaved()
    {
        var game = StartFreeBattle(cpu: 2, length: 0);
        // Each match opens with the ring offer; cancelling it unpauses the game without any rings.
        Assert.True(Obj(game, "diamondRingAdDialog").activeSelf);
        Tap("GameController", "RingVideoCancel");
        Assert.False(game.pause);
        Assert.Empty(All<DiamondRing>());
        // The list number is zero-based: choice 2 is shown as LV.3 and is sent as cpuId "3".
        Assert.Equal("CPU LV.3", Label(Field(game, "playEffect"), "cpuLevelText"));
        int coin = SaveData.Coin;

        int hits = Play(game, () => ResultShown(game), 600);
        Assert.True(ResultShown(game));
        var score = (ScoreManager)Field(game, "scoreManager");
        bool won = score.GetPlayerGameCount(true) == 1;
        var (mine, theirs) = (score.Player1GameScores[0], score.Player2GameScores[0]);
        // The winner must have at least 5 points and either lead by 2 or have reached 30.
        Assert.True(won ? mine >= 5 && (mine - theirs >= 2 || mine == 30) : theirs >= 5 && (theirs - mine >= 2 || theirs == 30));
        var panel = ((ResultScore[])Field(Field(game, "result"), "resultScores"))[won ? 0 : 1];
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal((mine.ToString(), theirs.ToString()), (((Text[])Field(panel, "player1ScoreTexts"))[0].text, ((Text[])Field(panel, "player2ScoreTexts"))[0].text));
        Assert.False(((CanvasGroup[])Field(panel, "scores"))[1].gameObject.activeSelf);
        // (int)(3 × 0.15) is 0, so each player 1 point is worth 8 coins; 11 points give 88.
        int getCoin = (8 + (int)(3 * 0.15f)) * score.Player1AllPoint();
        Assert.Equal(coin + getCoin, SaveData.Coin);
        Assert.Equal(getCoin.ToString(), Label(Field(game, "result"), "oldHaveCoin"));
        int lost = score.Player2AllPoint();
        // A win pays 3 medals when at most 1 point was conceded, 2 when at most 3, otherwise 1; a
        // loss stores 0 under CPU 3.
        Assert.Equal(won ? (lost <= 1 ? 3 : lost <= 3 ? 2 : 1) : 0, SaveData.GetFreeBattleMedal(3));
        Assert.Equal(hits, SaveData.ShuttleHitCount);
        Assert.InRange(SaveData.RallyCountMax, 1, 1000);
        // Each counter is 1 because the constructor emptied PlayerPrefs.
        Assert.Equal((1, 1, 1), (SaveData.FreeBattleCount, SaveData.DailyFreeBattleCount, SaveData.BattleAllCount));

        // result is "0" for a win and "1" for a loss; gameTime "0" is the length chosen.
        var sent = History("InsertBattleFree", 1).Single();
        Assert.Equal(("3", won ? "0" : "1", "0", getCoin.ToString(), SaveData.Coin.ToString()),
            (sent["cpuId"], sent["result"], sent["gameTime"], sent["getCoin"], sent["haveCoin"]));
        Assert.Equal(SaveData.GetFreeBattleMedal(3).ToString(), sent["getMedal"]);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TheFreeBattleSceneListsTheChosenLevelGroupAndKeepsTheChoices()
    {
        SaveData.SetFreeBattleMedal(2, 2);
        StartGame();
        Tap("FreeBattleButton", "Change");
        RunUntilScene("FreeBattle");
        var manager = Find<FreeBattleManager>();
        string[] Levels() => All<FreeEnemySelectNode>().Select(n => Label(n, "levelText")).ToArray();
        Assert.Equal(Enumerable.Range(1, 10).Select(i => i.ToString()), Levels());
        Assert.Equal((2, 3), (All<FreeLevelGroupNode>().Length, All<FreeGameTimeNode>().Length));
        Assert.Equal("11 points, 1 games", Label(manager, "gameTimeText"));
        Assert.Equal(2, ((Image[])Field(All<FreeEnemySelectNode>()[1], "medals")).Count(m => m.gameObject.activeSelf));

        Tap("FreeBattleManager", "LevelGroupSelect", "1", "Lv.11～Lv.20");
        Assert.Equal(Enumerable.Range(11, 10).Select(i => i.ToString()), Levels());
        Assert.Equal("Lv.11～Lv.20", Label(manager, "levelGroupText"));
        All<FreeEnemySelectNode>()[2].CpuSelect();
        All<FreeGameTimeNode>()[2].GameTimeSelect();
        Assert.Equal((12, 2), (SaveData.FreeLastSelectNumber, SaveData.FreeLastSelectGameTime));
        Assert.Equal("frame_select", ((Image)Field(All<FreeEnemySelectNode>()[2], "frame")).sprite.name);
        Assert.Equal("21 points, 3 games", Label(manager, "gameTimeText"));

        Tap("FreeBattleManager", "GameStart");
        RunUntilScene("Game");
        Assert.Equal(GameController.BattleType.FreeBattle, GameController.BattleTypeSet);
        var game = Find<GameController>();
        Assert.Equal((13, 21, 3), (((Racket)Field(game, "player2")).cpuId, game.pointCount, game.maxGameCount));
    }

    [Fact]
    public void ASwipeOverTheShuttleInReachSendsItBackAndOneBesideItDoesNot()
    {
        var game = StartFreeBattle();
        Tap("GameController", "RingVideoCancel");
        Play(game, () => CanHit(game) && game.serveHit, 300, returns: 0);
        Assert.True(CanHit(game) && game.serveHit && !game.nowHitIsPlayer1);

        int hits = SaveData.ShuttleHitCount;
        Assert.False(Swipe(game, from: 400));
        Assert.Equal(hits, SaveData.ShuttleHitCount);
        float z = Find<Shuttle>().transform.position.z;
        Assert.True(Swipe(game));
        Assert.Equal(hits + 1, SaveData.ShuttleHitCount);
        Assert.False(game.hitCheck);
        Engine.Run(0.3f);
        Assert.True(Find<Shuttle>().transform.position.z > z + 1);
    }

    [Fact]
    public void ThePauseMenuAndTheResultButtonsReachTheirScenesThroughTheInterstitial()
    {
        var game = StartFreeBattle();
        Tap("GameController", "RingVideoCancel");
        Tap("GameController", "PauseAction", "true");
        Assert.True(game.pause && Obj(game, "pauseDialog").activeSelf);
        Tap("GameController", "PauseReset");
        RunUntilScene("Game");
        // PauseReset reloads Game as a new match, so each counter rises to 2.
        Assert.Equal((2, 2, 2), (SaveData.FreeBattleCount, SaveData.DailyFreeBattleCount, SaveData.BattleAllCount));
        Tap("GameController", "RingVideoCancel");
        Tap("GameController", "PauseFreeMove");
        RunUntilScene("FreeBattle");
        Tap("FreeBattleManager", "GameStart");
        RunUntilScene("Game");
        Tap("GameController", "RingVideoCancel");
        Tap("GameController", "PauseTitle");
        RunUntilScene("Title");
        // Each of the three matches left from the pause menu was sent with result "2".
        Assert.Equal(new[] { "2", "2", "2" }, History("InsertBattleFree", 3).Select(h => h["result"]));

        // Each pass returns to Game from wherever the previous button led (Title through
        // FreeBattleButton, FreeBattle through GameStart), plays to the result and taps the next
        // button.
        foreach (var (button, scene) in new[] { ("RetryButton", "Game"), ("NextLevel", "Game"), ("BackButton", "FreeBattle"), ("TitleButton", "Title") })
        {
            if (SceneName == "Title") Tap("FreeBattleButton", "Change");
            if (SceneName != "Game") Tap("FreeBattleManager", "GameStart");
            RunUntilScene("Game");
            game = Find<GameController>();
            Tap("GameController", "RingVideoCancel");
            Play(game, () => ResultShown(game), 600);
            Tap("GameController", button);
            // Through the interstitial when one is shown: a retry has loaded once the old match is gone.
            Assert.True(Engine.RunUntil(() => SceneName == scene && !ReferenceEquals(Find<GameController>(), game), 120), button);
            Engine.Step();
        }
        // 3 matches left from the pause menu plus 4 played to their result make 7.
        Assert.Equal((7, 7, 7), (SaveData.FreeBattleCount, SaveData.DailyFreeBattleCount, SaveData.BattleAllCount));
        Assert.Equal(1, SaveData.FreeLastSelectNumber);
        // The interstitial counts each tap while an ad is loaded and shows from the third on.
        Assert.InRange(SaveData.InterstitialCount, 3, 7);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>A return aimed through a ring over the net: 192 px aside aim 3.5 m aside; a flat swipe passes at 2 m and
    /// lands 4.5 m deep, one 192 px up at 2.5 m and 4 m (less 1.5 times the height over 1.55 m).</summary>
    static void AimShuttle(GameController game, Vector3 ring)
    {
        // Worked example: shuttle at (1, 2.05, −3), flat swipe: aimZ = 4.5 − 1.5 × 0.5 = 3.75.
        Vector3 s = Find<Shuttle>().transform.position;
        bool high = ring.y > 2.25f;
        float aimZ = Mathf.Max(1, (high ? 4 : 4.5f) - 1.5f * Mathf.Max(0, s.y - 1.55f));
        // Extends the line from the shuttle through the ring, which sits at z 0, to the aimed
        // depth: a ring at x 0 with aimZ 3.75 gives 1 − 6.75 / 3 = −1.25.
        float aimX = s.x + (ring.x - s.x) * (aimZ - s.z) / -s.z;
        // The offset −2.25 m becomes −2.25 / 3.5 × 192 ≈ −123 px; offsets beyond ±3.5 m are
        // clamped to ±192 px.
        Swipe(game, Mathf.Clamp(aimX - s.x, -3.5f, 3.5f) / 3.5f * 192, high ? 192 : 0);
    }

    [Fact]
    public void TheRingVideoSpawnsDiamondRingsAndAShotThroughOneAddsItsDiamonds()
    {
        var game = StartFreeBattle();
        // The match starts paused behind the ring offer; taking the video closes the dialog,
        // unpauses, reports videoType "3" and spawns 5 rings within 2 m of the centre on z 0.
        Assert.True(game.pause);
        Tap("GameController", "RingVideoShow");
        Engine.Run(2);
        var rings = All<DiamondRing>();
        Assert.Equal(5, rings.Length);
        Assert.False(game.pause || Obj(game, "diamondRingAdDialog").activeSelf);
        Assert.Equal("3", History("InsertVideo", 1).Single()["videoType"]);
        Assert.True(rings.All(r => Mathf.Abs(r.transform.position.x) <= 2 && r.transform.position.z == 0));

        int diamond = SaveData.Diamond;
        // Aims at the ring nearest the centre; Unity's overloaded == makes a destroyed ring
        // compare equal to null, which is how a shot through it is detected.
        var target = rings.OrderBy(r => Mathf.Abs(r.transform.position.x)).First();
        Engine.RunUntil(() =>
        {
            // The serve is always a plain swipe; only returns are aimed at the ring.
            if (CanHit(game) && !game.serveHit) Swipe(game);
            else if (CanHit(game) && target != null) AimShuttle(game, target.transform.position);
            return target == null;
        }, 600);
        Assert.True(target == null, "no shot went through the ring");
        Assert.InRange(SaveData.Diamond - diamond, 5, 10 * 5);

        Tap("GameController", "PauseAction", "true");
        Tap("GameController", "PauseTitle");
        RunUntilScene("Title");
        var got = History("InsertDiamondGet", 1).Single();
        // Leaving the match sends the diamonds won with getType "6", plus the new total.
        Assert.Equal(("6", (SaveData.Diamond - diamond).ToString(), SaveData.Diamond.ToString()), (got["getType"], got["getDiamond"], got["haveDiamond"]));
    }

    [Fact]
    public void TheResultVideoPaysTheMatchCoinsAgainAndCountsTheBoost()
    {
        var game = StartFreeBattle();
        Tap("GameController", "RingVideoCancel");
        Play(game, () => ResultShown(game), 600);
        var result = (Result)Field(game, "result");
        // oldHaveCoin shows this match's coins, and the video pays that amount once more.
        int getCoin = int.Parse(Label(result, "oldHaveCoin"));
        int coin = SaveData.Coin;
        Assert.True(Obj(result, "rewardButton").activeSelf);

        Tap("Result", "VideoShow");
        Engine.Run(2);
        Assert.Equal(coin + getCoin, SaveData.Coin);
        // The day's result-boost count goes to 1, and the reward button hides so it can't be taken
        // twice.
        Assert.Equal(1, ServerSave.ResultBoostTodayCount);
        Assert.False(Obj(result, "rewardButton").activeSelf);
        Assert.True(Obj(result, "rewardGetDialog").activeSelf);
        Assert.Equal(getCoin.ToString(), Label(result, "rewardGetNumText"));
        Assert.Equal("1", History("InsertVideo", 1).Single()["videoType"]);
        Assert.False(SoundManager.Mute.Bgm);
    }

    [Fact]
    public void TheDebugPanelAddsPointsSwapsTheCpuAndForcesTheResult()
    {
        // IsDebug is static, so it is cleared in finally; otherwise the debug panel would stay on
        // for later tests.
        GameController.IsDebug = true;
        try
        {
            var game = StartFreeBattle();
            ServerSave.DiamondRingParcentReward = 0;
            Assert.True(Obj(game, "debugParent").activeSelf);
            Tap("GameController", "RingVideoCancel");
            var score = (ScoreManager)Field(game, "scoreManager");
            Tap("GameController", "Player1PointAdd");
            Tap("GameController", "Player2PointAdd");
            Tap("GameController", "Player2PointAdd");
            Assert.Equal((1, 2), (score.GetPlayer1Score, score.GetPlayer2Score));

            var player1 = (Racket)Field(game, "player1");
            var player2 = (Racket)Field(game, "player2");
            ((Dropdown)Field(player2, "cpuDropdown")).value = 9;
            Tap("player2", "CpuChange");
            Assert.Equal(10, player2.cpuId);
            ((Toggle)Field(player1, "cpuModeChangeToggle")).isOn = true;
            Tap("player1", "CpuModeChange");
            Assert.True(player1.isCpu);
            int hits = SaveData.ShuttleHitCount;
            // Player 1, now CPU-driven, must hit the shuttle within 60 s without any swipe.
            Engine.RunUntil(() => SaveData.ShuttleHitCount > hits, 60);
            Assert.True(SaveData.ShuttleHitCount > hits, "player 1 did not play by itself");

            Tap("GameController", "ForcedLose");
            Engine.Run(1);
            Assert.True(ResultShown(game));
            // A forced loss stores 0 medals for CPU 10.
            Assert.Equal(0, SaveData.GetFreeBattleMedal(10));
            Tap("GameController", "RetryButton");
            RunUntilScene("Game");
            int coin = SaveData.Coin;
            Tap("GameController", "ForcedWin");
            Engine.Run(1);
            // The retry reloads with the stored CPU 1 rather than the debug-swapped 10; a forced
            // win pays 8 coins for each of 5 points and 3 medals.
            Assert.Equal(coin + 8 * 5, SaveData.Coin);
            Assert.Equal(3, SaveData.GetFreeBattleMedal(1));
        }
        finally
        {
            GameController.IsDebug = false;
        }
    }

    [Fact]
    public void AGameNeedsTwoClearPointsOrThirtyAndTheMatchAMajorityOfGames()
    {
        // Length 2 is 21 points and 3 games.
        var game = StartFreeBattle(length: 2);
        var score = (ScoreManager)Field(game, "scoreManager");
        bool Point(bool player1)
        {
            score.AddScoreCheck(player1, 1);
            return score.GameGetCheck();
        }
        // Alternating points reach 20–20 without ending the game; at 21–20 it goes on, and 22–20
        // ends it with a two-point lead.
        for (int i = 0; i < 20; i++) Assert.False(Point(true) || Point(false));
        Assert.False(Point(true));
        Assert.True(Point(true));
        Assert.Equal((2, 0, 0), (score.GameEndNumber(), score.GetPlayer1Score, score.GetPlayer2Score));
        Assert.Equal(("1", "0", "0"), (Label(score, "player1GameText"), Label(score, "player2GameText"), Label(score, "player1ScoreText")));

        // 29 alternating pairs make 29–29; player 2's next point ends the game at 30–29, with no
        // two-point lead needed.
        for (int i = 0; i < 29; i++) Assert.False(Point(false) || Point(true));
        Assert.True(Point(false));
        Assert.Equal(2, score.GameEndNumber());
        // 21 straight points to player 2 end the third game 0–21, giving player 2 the match by 2
        // games to 1.
        for (int i = 0; i < 20; i++) Assert.False(Point(false));
        Assert.True(Point(false));
        Assert.Equal(1, score.GameEndNumber());
        Assert.Equal(new[] { 22, 29, 0 }, score.Player1GameScores);
        Assert.Equal(new[] { 20, 30, 21 }, score.Player2GameScores);
        Assert.Equal((1, 2), (score.GetPlayerGameCount(true), score.GetPlayerGameCount(false)));
    }

    [Fact]
    public void TheResultPaysCoinsPerPointByCpuAndAWinAMedalByThePointsConceded()
    {
        var game = StartFreeBattle(length: 0);
        var score = (ScoreManager)Field(game, "scoreManager");
        var result = (Result)Field(game, "result");
        int coin = SaveData.Coin;
        void Won(int cpuId, int coins)
        {
            // A first argument of 0 is used for a win; player 1 keeps 5 points throughout, so
            // coins are 5 × the rate shown for each CPU: 9 for 7 and 8, 11 for 20.
            result.ResultSet(0, 1, cpuId, () => { });
            Assert.Equal(coin += coins, SaveData.Coin);
        }
        score.AddScoreCheck(true, 5);
        score.AddScoreCheck(false, 1);
        Won(7, 9 * 5);
        // Conceding 1 point gives 3 medals; after 2.1 s the medal dialog and the next-level button
        // show.
        Assert.Equal(3, SaveData.GetFreeBattleMedal(7));
        Engine.Run(2.1f);
        Assert.True(Obj(result, "medalDialog").activeSelf);
        Assert.True(Obj(result, "nextLevelButton").activeSelf);

        // Conceded points add up: 3 gives 2 medals for CPU 8, and 4 gives 1 for CPU 20.
        score.AddScoreCheck(false, 2);
        Won(8, 9 * 5);
        Assert.Equal(2, SaveData.GetFreeBattleMedal(8));
        result.FreeBattleWin(7);
        // A further win over CPU 7 leaves its stored 3 as it is.
        Assert.Equal(3, SaveData.GetFreeBattleMedal(7));
        score.AddScoreCheck(false, 1);
        Won(20, 11 * 5);
        Assert.Equal(1, SaveData.GetFreeBattleMedal(20));
        Assert.False(Obj(result, "nextLevelButton").activeSelf);

        // A first argument of 1 stores no medal, yet the 5 points still pay 8 coins each for CPU
        // 6.
        result.ResultSet(1, 1, 6, () => { });
        Assert.Equal(coin + 8 * 5, SaveData.Coin);
        Assert.Equal(0, SaveData.GetFreeBattleMedal(6));
    }
}
