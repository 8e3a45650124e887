/*
 * Tests for the ad list's fetch and its fallbacks, the lottery that picks an ad for a spot,
 * rewarded and interstitial videos, ad launchers, the banner, the ad sample, Firebase events and
 * the screen hits sent on scene loads. AdManager keeps its list in static state that outlives
 * Engine.Reset, as a process would. NewLaunch clears that state through reflection, so the next
 * StartGame fetches the list again. Some tests change Server.AdList or stop the server, and
 * restore it in finally so later tests see the usual list.
 */
using System;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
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
        // With no view and the status set back to Loading, the next start fetches the list again
        // instead of keeping the one already loaded.
        typeof(AdManager).GetProperty("AdView").SetValue(null, null);
        ListStatus(AdStatus.Loading);
    }

    /// <summary>
    /// PlayCount on this component counts the video ads that have played.
    /// </summary>
    static AdfurikunMovieNativeAdViewUtility Utility => Find<AdfurikunMovieNativeAdViewUtility>();

    static void ListStatus(AdStatus status) => typeof(AdManager).GetProperty("AdStatus").SetValue(null, status);

    /// <summary>An ad object in a launcher's event list: counts what it is told.</summary>
    class Receiver : AdEventBase
    {
        /// <summary>
        /// Counts how often the launcher reports a finished or a refused load to this receiver.
        /// </summary>
        public int Loaded, Failed;
        public override void OnAdLoaded(params object[] args) { Loaded++; }
        public override void OnAdFailedToLoad(params object[] args) { Failed++; }
        public override void OnAdOpening(params object[] args) { }
        public override void OnAdClosed(params object[] args) { }
        public override void OnAdLeavingApplication(params object[] args) { }
        public override void OnAdRewarded(params object[] args) { }
    }

    [Fact]
    public void TheAdListComesFromTheServerThenTheCachedCopyThenTheAssetDefaults()
    {
        Server.AdList[0]["percent"] = 40;
        NewLaunch();
        StartGame();
        // Exactly one fetch of the list is sent on start, and its 40 replaces the default value.
        Assert.Equal(1, Sent("/Ad/GetAdList"));
        Assert.Equal(40f, AdManager.AdParameter[0].percent);

        ServerDown();
        // With the server down, the list comes from the copy saved in PlayerPrefs, so the status
        // still ends as Loaded with 40.
        Engine.Reset();
        NewLaunch();
        StartGame();
        Assert.Equal(AdStatus.Loaded, AdManager.AdStatus);
        Assert.Equal(40f, AdManager.AdParameter[0].percent);

        // With the saved copy also gone, the list falls back to the defaults in the game's assets,
        // where the first entry has 100.
        PlayerPrefs.DeleteKey("AdManager.LastData");
        Engine.Reset();
        NewLaunch();
        StartGame();
        Assert.Equal(100f, AdManager.AdParameter[0].percent);
    }

    [Fact]
    public void AnUnreadableAdListIsNotKeptAndTheCachedCopyTakesOver()
    {
        Server.AdList[0]["percent"] = 40;
        NewLaunch();
        StartGame();
        string url = Server.BaseUrl + "/";
        ServerDown();
        // Something else answers on the server's address, with a page that is not JSON.
        var other = new HttpListener();
        other.Prefixes.Add(url);
        other.Start();
        // The loop answers every request until Close makes GetContext throw, which the empty catch
        // ends quietly.
        Task.Run(() =>
        {
            try
            {
                while (true)
                {
                    var context = other.GetContext();
                    context.Response.OutputStream.Write(Encoding.UTF8.GetBytes("<html>busy</html>"));
                    context.Response.Close();
                }
            }
            catch (Exception) { }
        });
        try
        {
            Engine.Reset();
            NewLaunch();
            // Initialize is called directly, and one second lets the fetch and its failed parse
            // finish.
            AdManager.Initialize();
            Engine.Run(1);
            Assert.Equal(AdStatus.Loaded, AdManager.AdStatus);
            // The HTML reply is not parsed into a list and is not saved over the copy, so the
            // cached 40 stays in use.
            Assert.Equal(40f, AdManager.AdParameter[0].percent);
        }
        finally
        {
            other.Close();
            ServerUp();
        }
    }

    [Fact]
    public void TheLotteryDrawsOnlyActiveEntriesOfTheSpotByPercent()
    {
        // Spot 9 gets one inactive entry at 100 and two active ones at 50 each.
        Server.AdList.Add(new JsonObject { ["type"] = 5, ["active"] = false, ["spot"] = 9, ["percent"] = 100, ["language"] = -1 });
        Server.AdList.Add(new JsonObject { ["type"] = 6, ["active"] = true, ["spot"] = 9, ["percent"] = 50, ["language"] = -1 });
        Server.AdList.Add(new JsonObject { ["type"] = 7, ["active"] = true, ["spot"] = 9, ["percent"] = 50, ["language"] = -1 });
        try
        {
            NewLaunch();
            StartGame();
            // With 400 draws, type 6 is expected about 200 times. The range of 140 to 260 leaves
            // about six standard deviations either side, so chance alone should not fail the test.
            var types = Enumerable.Range(0, 400).Select(_ => AdManager.Judge(9).type).ToList();
            Assert.DoesNotContain(5, types);
            Assert.InRange(types.Count(t => t == 6), 140, 260);
            Assert.Equal(400, types.Count(t => t == 6 || t == 7));
            // No active entry has spot 8, so the lottery gives null.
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
        // 1.5 seconds lets the rewarded video finish loading before it is asked to play.
        Engine.Run(1.5f);
        int rewarded = 0, muted = 0, unmuted = 0;
        AdReward.Instance.RewardStart(() => rewarded++, () => muted++, () => unmuted++);
        Engine.Run(1);

        Assert.Equal(1, Utility.PlayCount);
        // The callbacks mute the sound before the video and unmute it after, and the reward runs
        // once; another second shows that it does not run again.
        Assert.Equal((1, 1, 1), (rewarded, muted, unmuted));
        Engine.Run(1);
        Assert.Equal(1, rewarded);
    }

    [Fact]
    public void TheInterstitialShowsOnlyOnceTheCountReachesTheServerValueAndRunsTheActionEitherWay()
    {
        StartGame();
        Engine.Run(1);
        // The threshold of 3 comes from the server's save data.
        Assert.Equal(3, ServerSave.AdInterstitialPlayCount);
        int done = 0;
        AdInterstitial.Instance.Show(() => done++);
        AdInterstitial.Instance.Show(() => done++);
        // Below the threshold, Show runs the action at once and plays no ad.
        Assert.Equal((2, 0), (done, Utility.PlayCount));

        AdInterstitial.Instance.Show(() => done++);
        Engine.Run(1.5f);
        Assert.Equal((3, 1), (done, Utility.PlayCount));
        Assert.Equal(3, SaveData.InterstitialCount);

        // The next ad was loaded when this one closed.
        AdInterstitial.Instance.Show(() => done++);
        Engine.Run(1.5f);
        Assert.Equal((4, 2), (done, Utility.PlayCount));
    }

    [Fact]
    public void AnInterstitialWhoseFirstLoadFailedIsLoadedAtTheNextShow()
    {
        // The ad list's fetch has not ended when the interstitial first loads, and ends later.
        NewLaunch();
        // Placing an AdThread in the private _thread field makes AdManager treat a fetch as
        // running, so the status stays Loading.
        var fetch = typeof(AdManager).GetField("_thread", BindingFlags.NonPublic | BindingFlags.Static);
        var fetching = new GameObject("Ad Thread");
        UnityEngine.Object.DontDestroyOnLoad(fetching);
        fetch.SetValue(null, fetching.AddComponent<AdThread>());
        StartGame();
        Engine.Run(1);
        Assert.Equal(AdStatus.Loading, AdManager.AdStatus);
        // Clearing the field and calling Initialize lets the fetch end, after the interstitial's
        // first load has already failed.
        fetch.SetValue(null, null);
        AdManager.Initialize();
        Engine.Run(1);

        int done = 0;
        for (int i = 0; i < 4; i++) AdInterstitial.Instance.Show(() => done++);
        Engine.Run(1.5f);
        // The first three calls only count, and the fourth loads the ad and plays it; all four
        // actions run.
        Assert.Equal((4, 1), (done, Utility.PlayCount));
    }

    [Fact]
    public void ALauncherThatOpensWhenEnabledLoadsWithoutAViewAndTellsEachReceiverOnce()
    {
        StartGame();
        var obj = new GameObject("launcher");
        obj.SetActive(false);
        var launcher = obj.AddComponent<AdLauncher>();
        var receiver = obj.AddComponent<Receiver>();
        // With _onEnableOpen set, enabling the object starts a load through the views in its list.
        Scenes.Set(launcher, "_onEnableOpen", true);
        ((System.Collections.Generic.List<AdViewBase>)Scenes.Get(launcher, "_adViewList")).Add(obj.AddComponent<AdfurikunMovieNativeAdView>());
        ((System.Collections.Generic.List<AdEventBase>)Scenes.Get(launcher, "_adEventList")).Add(receiver);

        // The list is not there yet: no view, and the load is refused.
        ListStatus(AdStatus.Loading);
        obj.SetActive(true);
        // While the list is still Loading, the load is refused and the receiver hears a single
        // failure.
        Assert.Equal((0, 1), (receiver.Loaded, receiver.Failed));

        ListStatus(AdStatus.Loaded);
        obj.SetActive(false);
        obj.SetActive(true);
        // Disabling and enabling again, after the list is loaded, brings one success and no
        // further failure.
        Assert.Equal((1, 1), (receiver.Loaded, receiver.Failed));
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
        // Hands the sample a launcher with a video view, and a step lets its setup run before the
        // buttons are used.
        Scenes.Ads(sample, 0, typeof(AdfurikunMovieNativeAdView), "_adLauncher");
        Engine.Step();

        sample.Load();
        // Each step lets the load or show complete, so its event reaches the sample's log.
        Engine.Step();
        sample.Show();
        Engine.Step();
        string log = ((Text)Scenes.Get(sample, "_log")).text;
        Assert.Contains("AdfurikunMovieNativeAdView : OnAdLoaded", log);
        Assert.Contains("AdfurikunMovieNativeAdView : OnAdRewarded", log);

        var panel = new GameObject("panel");
        // SwitchActive flips the panel, which starts active, to inactive.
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
        // Of the two starts inside the window, only the first logs the event.
        Assert.Single(FirebaseAnalytics.LoggedEvents, e => e == "Login_8_24");
    }

    [Fact]
    public void EachSceneLoadLogsAScreenHitThatEndsInALoggedErrorOffThisMachine()
    {
        var output = new System.IO.StringWriter();
        var console = Console.Out;
        // Console output is captured so the logged hits and errors can be searched, and finally
        // restores it even if the start throws.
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
        // Loading the Title scene sends a hit named after it, and the one step that follows loads
        // no Main scene.
        Assert.Contains("&cd=Title", log);
        Assert.DoesNotContain("&cd=Main", log);
        // The hit goes to a remote host, which WWW does not contact, so it ends in this error. The
        // error is only logged and no exception escapes.
        Assert.Contains("Cannot resolve destination host", log);
        Assert.Empty(Engine.Exceptions);
    }
}
