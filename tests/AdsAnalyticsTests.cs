using System;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Firebase.Analytics;
using JALNEDOR.Ad;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Ads (list, lottery, rewarded video, interstitial, banner, sample) and analytics.</summary>
public class AdsAnalyticsTests : GameTest
{
    /// <summary>A new launch of the app: AdManager's list is process state, as on a phone.</summary>
    static void NewLaunch()
    {
        typeof(AdManager).GetProperty("AdView").SetValue(null, null);
        typeof(AdManager).GetProperty("AdStatus").SetValue(null, AdStatus.Loading);
    }

    static AdfurikunMovieNativeAdViewUtility Utility => Find<AdfurikunMovieNativeAdViewUtility>();

    [Fact]
    public void TheAdListComesFromTheServerThenTheCachedCopyThenTheAssetDefaults()
    {
        Server.AdList[0]["percent"] = 40;
        NewLaunch();
        StartGame();
        Assert.Equal(1, Sent("/Ad/GetAdList"));
        Assert.Equal(40f, AdManager.AdParameter[0].percent);

        ServerDown();
        Engine.Reset();
        NewLaunch();
        StartGame();
        Assert.Equal(AdStatus.Loaded, AdManager.AdStatus);
        Assert.Equal(40f, AdManager.AdParameter[0].percent);

        PlayerPrefs.DeleteKey("AdManager.LastData");
        Engine.Reset();
        NewLaunch();
        StartGame();
        Assert.Equal(100f, AdManager.AdParameter[0].percent);
    }

    [Fact]
    public void TheLotteryDrawsOnlyActiveEntriesOfTheSpotByPercent()
    {
        Server.AdList.Add(new JsonObject { ["type"] = 5, ["active"] = false, ["spot"] = 9, ["percent"] = 100, ["language"] = -1 });
        Server.AdList.Add(new JsonObject { ["type"] = 6, ["active"] = true, ["spot"] = 9, ["percent"] = 50, ["language"] = -1 });
        Server.AdList.Add(new JsonObject { ["type"] = 7, ["active"] = true, ["spot"] = 9, ["percent"] = 50, ["language"] = -1 });
        try
        {
            NewLaunch();
            StartGame();
            var types = Enumerable.Range(0, 400).Select(_ => AdManager.Judge(9).type).ToList();
            Assert.DoesNotContain(5, types);
            Assert.InRange(types.Count(t => t == 6), 140, 260);
            Assert.Equal(400, types.Count(t => t == 6 || t == 7));
            Assert.Null(AdManager.Judge(8));
        }
        finally
        {
            while (Server.AdList.Count > 4) Server.AdList.RemoveAt(4);
        }
    }

    [Fact]
    public void ARewardedVideoRunsTheRewardOnceTheAdFinishes()
    {
        StartGame();
        Engine.Run(1.5f);
        int rewarded = 0, muted = 0, unmuted = 0;
        AdReward.Instance.RewardStart(() => rewarded++, () => muted++, () => unmuted++);
        Engine.Run(1);

        Assert.Equal(1, Utility.PlayCount);
        Assert.Equal((1, 1, 1), (rewarded, muted, unmuted));
        Engine.Run(1);
        Assert.Equal(1, rewarded);
    }

    [Fact]
    public void TheInterstitialShowsOnlyOnceTheCountReachesTheServerValueAndRunsTheActionEitherWay()
    {
        StartGame();
        Engine.Run(1);
        Assert.Equal(3, ServerSave.AdInterstitialPlayCount);
        int done = 0;
        AdInterstitial.Instance.Show(() => done++);
        AdInterstitial.Instance.Show(() => done++);
        Assert.Equal((2, 0), (done, Utility.PlayCount));

        AdInterstitial.Instance.Show(() => done++);
        Engine.Run(1.5f);
        Assert.Equal((3, 1), (done, Utility.PlayCount));
        Assert.Equal(3, SaveData.InterstitialCount);
    }

    [Fact]
    public void TheBannerShowsOnStartAndCloseHidesIt()
    {
        StartGame();
        var view = Find<AdMobMediationBannerView>();
        var banner = (GoogleMobileAds.Api.BannerView)Scenes.Get(view, "_bannerView");
        Assert.Equal(AdStatus.Show, view.AdStatus);
        Assert.True(banner.Visible);

        Program.Call("AdBanner", "Close");
        Assert.Equal(AdStatus.None, view.AdStatus);
        Assert.False(banner.Visible);
    }

    [Fact]
    public void TheAdSampleLoadsShowsAndSwitchesAsItsButtonsWould()
    {
        StartGame();
        var sample = UnityEngine.Object.Instantiate(Resources.Load<AdMainSample>("AdMainSample"));
        Scenes.Ads(sample, 0, typeof(AdfurikunMovieNativeAdView), "_adLauncher");
        Engine.Step();

        sample.Load();
        Engine.Step();
        sample.Show();
        Engine.Step();
        string log = ((Text)Scenes.Get(sample, "_log")).text;
        Assert.Contains("AdfurikunMovieNativeAdView : OnAdLoaded", log);
        Assert.Contains("AdfurikunMovieNativeAdView : OnAdRewarded", log);

        var panel = new GameObject("panel");
        sample.SwitchActive(panel);
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void FirebaseLogsTheLoginAndTheUserAndContinuousMeasurementLogsOnceInItsWindow()
    {
        FirebaseAnalytics.LoggedEvents.Clear();
        StartGame();
        Assert.Equal(SaveData.GenerateId, FirebaseAnalytics.UserId);
        Assert.Contains(FirebaseAnalytics.EventLogin, FirebaseAnalytics.LoggedEvents);
        Assert.DoesNotContain("Login_8_24", FirebaseAnalytics.LoggedEvents);

        // The device clock has moved on 9 hours since the first launch.
        PlayerPrefs.SetString("Login_8_24.FirstTime", DateTime.Now.AddHours(-9).ToString());
        for (int i = 0; i < 2; i++)
        {
            Engine.Reset();
            StartGame();
        }
        Assert.Single(FirebaseAnalytics.LoggedEvents, e => e == "Login_8_24");
    }

    [Fact]
    public void EachSceneLoadLogsAScreenHitThatEndsInALoggedErrorOffThisMachine()
    {
        var output = new System.IO.StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            StartGame();
            Engine.Step();
        }
        finally
        {
            Console.SetOut(console);
        }
        string log = output.ToString();
        Assert.Contains("&cd=Title", log);
        Assert.DoesNotContain("&cd=Main", log);
        Assert.Contains("Cannot resolve destination host", log);
        Assert.Empty(Engine.Exceptions);
    }
}
