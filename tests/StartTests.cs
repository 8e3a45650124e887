/*
 * Checks the Main scene's hand-off to Title: registration on the first start, login on later ones,
 * retry after a failed connection, the data sent on pause and quit, and how SceneChange handles
 * overlapping and canvas-group transitions. A later start is simulated by Engine.Reset followed by
 * StartGame with the save kept, and requests are counted through Sent.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The start: Main registers or logs in on the server and hands on to Title.</summary>
public class StartTests : GameTest
{
    [Fact]
    public void FirstStartRegistersAndReachesTitle()
    {
        StartGame();

        Assert.False(string.IsNullOrEmpty(SaveData.GenerateId));
        // The generated id is saved, held by MainManager.User and known to the server.
        Assert.Equal(SaveData.GenerateId, MainManager.User.GenerateId);
        Assert.NotNull(Server.FindUser(SaveData.GenerateId));
        Assert.Equal(1, Sent("/User/Register"));
        Assert.Equal(1, SaveData.GetRacketLevel(1));
        Assert.False(string.IsNullOrEmpty(SaveData.InstallLimitedSaleStartTime));
        Assert.NotNull(Find<TitleManager>());
    }

    [Fact]
    public void LaterStartLogsInAndResetsTheDailyCountersOnANewServerDay()
    {
        StartGame();
        string id = SaveData.GenerateId;
        SaveData.DailyGachaCount = 3;
        // PlayerPrefs.Save keeps the raised counter across Engine.Reset.
        PlayerPrefs.Save();

        Engine.Reset();
        Server.ClockOffset = TimeSpan.FromDays(1);
        StartGame();

        Assert.Equal(id, SaveData.GenerateId);
        // A later start logs in instead of registering again, and a new server day clears the
        // daily counter.
        Assert.Equal(1, Sent("/User/Register"));
        Assert.Equal(1, Sent("/User/Login"));
        Assert.Equal(0, SaveData.DailyGachaCount);
    }

    [Fact]
    public void FirstStartWithTheServerDownShowsTheFailureDialogAndRetries()
    {
        ServerDown();
        SceneManager.LoadScene(0);
        Engine.Run(3);
        var main = Find<MainManager>();
        var dialog = (GameObject)Scenes.Get(main, "communicationFailureDialog");
        Assert.True(dialog.activeSelf);
        // After three seconds with the server down, the failure dialog is shown and the game stays
        // in Main.
        Assert.Equal("Main", SceneName);

        ServerUp();
        Program.Call("MainManager", "RetryCommunicationButton");
        RunUntilScene("Title");
        Assert.False(string.IsNullOrEmpty(SaveData.GenerateId));

        Program.Call("MainManager", "GameEndButton");
        Assert.True(Engine.QuitCalled);
    }

    [Fact]
    public void PauseAfterPlayAndQuitSendTheUserDataAndTheDailyHistory()
    {
        StartGame();
        Engine.Run(6);

        Engine.ApplicationPause(true);
        Assert.Equal(1, Sent("/BadmintonUser/UpdateUserData"));
        Assert.Equal(1, Sent("/GameHistory/DailyUserData"));
        // After six seconds of play, a pause sends the user data, which the server stores as
        // "1_1_1".
        Assert.Equal("1_1_1", Server.FindUser(SaveData.GenerateId).Data);

        Engine.ApplicationQuit();
        // Quitting sends both requests once more.
        Assert.Equal(2, Sent("/BadmintonUser/UpdateUserData"));
        Assert.Equal(2, Sent("/GameHistory/DailyUserData"));
    }

    [Fact]
    public void ASceneChangeAskedForDuringATransitionIsDropped()
    {
        StartGame();
        Assert.True(Engine.RunUntil(() => !SceneLoader.IsActive, 120));
        SceneChange.FadeInOut(global::SceneName.Shop);
        Engine.Step();
        Assert.True(SceneLoader.IsActive);

        // Asked for while the Shop fade is running, the Setting change is dropped, so the game
        // ends up in Shop.
        SceneChange.FadeInOut(global::SceneName.Setting);
        Assert.True(Engine.RunUntil(() => !SceneLoader.IsActive, 120));
        Assert.Equal("Shop", SceneName);
    }

    [Fact]
    public void AnAsyncCanvasGroupChangeShowsTheCanvasGroupFade()
    {
        StartGame();
        Assert.True(Engine.RunUntil(() => !SceneLoader.IsActive, 120));
        SceneChange.FadeCanvasGroupAsync(global::SceneName.Setting.ToString());
        Engine.Step();
        // The async change uses the canvas-group fade, not the fade in and out.
        Assert.NotNull(Find<SceneChangeEffect.FadeCanvasGroup>());
        Assert.Null(Find<SceneChangeEffect.FadeInOut>());
        RunUntilScene("Setting");
    }
}
