using System;
using System.IO;
using System.Linq;
using GameServerStandIn;
using JALNEDOR;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>The present box on Title, and data transfer by name and password through TakeoverSample.</summary>
public class GiftTakeoverTests : GameTest
{
    /// <summary>
    /// Collects everything written to Console during the test; Tap slices out only what one handler
    /// call appended.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    /// <summary>
    /// Kept so Dispose can restore the real Console.Out; otherwise later tests would keep writing
    /// into this test's log.
    /// </summary>
    readonly TextWriter console = Console.Out;

    public GiftTakeoverTests() { Console.SetOut(log); }

    public override void Dispose() { Console.SetOut(console); }

    /// <summary>
    /// Label texts of every GiftIndex row in the order FindObjectsOfType gives them; the array
    /// comparisons below depend on that order.
    /// </summary>
    static string[] Rows() => UnityEngine.Object.FindObjectsOfType<GiftIndex>().Select(r => r.textLabel.text).ToArray();

    [Fact]
    public void TheGiftBoxListsUnclaimedPresentsAndAClaimAddsThemOnce()
    {
        StartGame();
        string id = SaveData.GenerateId;
        Server.AddPresent(id, 1, 100, "Sorry for the wait");
        Server.AddPresent(id, 2, 500, "Welcome coins");
        // The first StartGame made the save's id that the presents are filed under; Reset plus a
        // second start makes Title ask the server for the list again, now with both presents.
        Engine.Reset();
        StartGame();
        Engine.Run(1);
        Assert.Equal(new[] { "Sorry for the wait", "Welcome coins" }, Rows());
        (int diamond, int coin) = (SaveData.Diamond, SaveData.Coin);

        // Claiming the first row (type 1, 100) raises only diamonds by 100; the server marks that
        // present claimed and the row leaves the unclaimed list.
        UnityEngine.Object.FindObjectsOfType<GiftIndex>()[0].OnClick();
        Engine.Run(1);
        Assert.Equal((diamond + 100, coin), (SaveData.Diamond, SaveData.Coin));
        Assert.Equal(new[] { true, false }, Server.Presents.Where(p => p.GenerateId == id).Select(p => p.Claimed));
        Assert.Equal(new[] { "Welcome coins" }, Rows());

        // GetHistory switches the box to claimed presents, whose row has no getButton; GetList
        // switches back to the unclaimed one.
        Program.Call("GiftWinodw", "GetHistory");
        Engine.Run(1);
        Assert.Equal(new[] { "Sorry for the wait" }, Rows());
        Assert.True(UnityEngine.Object.FindObjectOfType<GiftIndex>().getButton == null);
        Program.Call("GiftWinodw", "GetList");
        Engine.Run(1);
        Assert.Equal(new[] { "Welcome coins" }, Rows());
    }

    [Fact]
    public void AClaimTheServerDoesNotTakeIsTakenBack()
    {
        StartGame();
        Server.AddPresent(SaveData.GenerateId, 2, 500, "Welcome coins");
        Engine.Reset();
        StartGame();
        Engine.Run(1);
        int coin = SaveData.Coin;
        // With the server stopped the claim request fails, and the coin total must stay where it
        // was.
        ServerDown();
        try
        {
            UnityEngine.Object.FindObjectOfType<GiftIndex>().OnClick();
            Engine.Run(1);
            Assert.Equal(coin, SaveData.Coin);
        }
        finally
        {
            // The server is static and shared by all tests, so it is started again even when an
            // assertion throws.
            ServerUp();
        }
    }

    [Fact]
    public void WithoutAnIdTheGiftBoxAsksNothing()
    {
        // Loading Title directly skips StartGame, and the constructor emptied PlayerPrefs, so
        // there is no id and the box must not request the list.
        SceneManager.LoadScene("Title");
        Engine.Run(1);
        Assert.NotNull(Find<GiftWinodw>());
        Assert.Equal(0, Sent("/Present/LoadPresentList"));
        Assert.Empty(Rows());
    }

    /// <summary>TakeoverSample as an inspector sets it up, started (registered on the server).</summary>
    static TakeoverSample Sample(string name, string password, string data = "", string newName = "", string newPassword = "")
    {
        // The fields are set right after AddComponent, before any frame runs, so the sample's
        // start-up reads these values; the wait then lasts until a User id exists, at most 10 s.
        var sample = new GameObject("TakeoverSample").AddComponent<TakeoverSample>();
        Scenes.Set(sample, "_name", name);
        Scenes.Set(sample, "_password", password);
        Scenes.Set(sample, "_data", data);
        Scenes.Set(sample, "_newName", newName);
        Scenes.Set(sample, "_newPassword", newPassword);
        Assert.True(Engine.RunUntil(() => !string.IsNullOrEmpty(new User().GenerateId), 10));
        return sample;
    }

    /// <summary>A tap on the button wired to the handler; gives what the sample logged.</summary>
    string Tap(TakeoverSample sample, string handler)
    {
        // The log length before the call marks where this handler's output starts; half a second
        // of frames lets the server's reply arrive.
        int at = log.ToString().Length;
        // Looks up a public instance method with no parameters by name; a wrong name gives null
        // and the Invoke throws.
        typeof(TakeoverSample).GetMethod(handler).Invoke(sample, null);
        Engine.Run(0.5f);
        return log.ToString().Substring(at);
    }

    /// <summary>Another phone: its own empty save.</summary>
    static void OtherDevice()
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// "player" plus eight hex digits of a fresh Guid, so names never collide with records other
    /// tests left on the shared server.
    /// </summary>
    static string NewName() => "player" + Guid.NewGuid().ToString("N").Substring(0, 8);

    /// <summary>
    /// The one takeover record with this uid, read under the server's Gate lock; Single throws when
    /// there is none or more than one.
    /// </summary>
    static TakeoverRecord Record(string uid) { lock (Server.Gate) return Server.Takeovers.Single(t => t.Uid == uid); }

    [Fact]
    public void DataSavedUnderANameAndPasswordComesBackOnAnotherDevice()
    {
        string name = NewName();
        var first = Sample(name, "secret1", "coin=500");
        string firstUser = new User().GenerateId;
        Assert.Contains("False", Tap(first, "DataExists"));
        Assert.Contains("InsertDataSuccess : ", Tap(first, "InsertData"));
        // A Takeover built with nulls reads the uid that the insert left in the local save.
        string uid = new Takeover(null, null, null).Uid;
        Assert.Equal((name, "coin=500", Server.FindUser(firstUser).Id), (Record(uid).Name, Record(uid).Data, Record(uid).UserId));

        OtherDevice();
        var second = Sample(name, "secret1");
        // The second device registered as a new user, and DataExists stays False until
        // TransferData brings the stored record over under the same uid.
        Assert.NotEqual(firstUser, new User().GenerateId);
        Assert.Contains("False", Tap(second, "DataExists"));
        Assert.Contains("TransferDataSuccess : " + uid, Tap(second, "TransferData"));
        Assert.Contains("True", Tap(second, "DataExists"));
        Assert.Equal(name, new Takeover(null, null, null).Name);
        string data = null;
        new Takeover(null, null, null).LoadData(json => data = json.takeover.data);
        Engine.Run(0.5f);
        Assert.Equal("coin=500", data);
    }

    [Fact]
    public void ATakenNameOrAWrongPasswordIsRefused()
    {
        string name = NewName();
        var first = Sample(name, "secret1", "mine");
        Assert.Contains("CheckNameSuccess : False", Tap(first, "CheckName"));
        Tap(first, "InsertData");
        string uid = new Takeover(null, null, null).Uid;
        Assert.Contains("CheckNameSuccess : True", Tap(first, "CheckName"));
        Assert.Contains("CheckPasswordSuccess : True", Tap(first, "CheckPassword"));

        OtherDevice();
        var second = Sample(name, "guess", "theirs");
        // Under a taken name with a wrong password the insert and the transfer both fail, and the
        // stored record keeps the first device's data and password.
        Assert.Contains("InsertDataFailure", Tap(second, "InsertData"));
        Assert.Contains("TransferDataFailure", Tap(second, "TransferData"));
        Assert.Contains("False", Tap(second, "DataExists"));
        Assert.Equal(("mine", "secret1"), (Record(uid).Data, Record(uid).Password));
    }

    [Fact]
    public void UpdatesChangeTheStoredDataNameAndPassword()
    {
        string name = NewName(), newName = NewName();
        var sample = Sample(name, "secret1", "v1", newName, "secret2");
        Tap(sample, "InsertData");
        string uid = new Takeover(null, null, null).Uid;

        // _data is changed after start, so UpdateData sends the new value instead of the one set
        // at creation.
        Scenes.Set(sample, "_data", "v2");
        Assert.Contains("UpdateDataSuccess : " + uid, Tap(sample, "UpdateData"));
        Assert.Contains("UpdateNameSuccess : " + newName, Tap(sample, "UpdateName"));
        Assert.Contains("UpdatePasswordSuccess", Tap(sample, "UpdatePassword"));
        Assert.Equal(("v2", newName, "secret2"), (Record(uid).Data, Record(uid).Name, Record(uid).Password));
        Assert.Equal(newName, new Takeover(null, null, null).Name);
        // The sample's _password still holds secret1 while the server now holds secret2, so the
        // check reports False.
        Assert.Contains("CheckPasswordSuccess : False", Tap(sample, "CheckPassword"));
    }
}
