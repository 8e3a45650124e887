// Stand-in for the game's server: one handler per endpoint the game calls. Each answer is built
// from the fields sent and the state stored; the Handle loop adds serverDateTime to every reply.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServerStandIn {

public sealed partial class GameServer {

    void RegisterHandlers() {
        var h = _handlers;
        h["/User/Register"] = UserRegister;
        h["/User/Login"] = UserLogin;
        h["/UserData/Login"] = r => UserDataLogin(r, false);
        h["/UserData/LoginGetSend"] = r => UserDataLogin(r, true);
        h["/Referrer/SendReferrerTypeUser"] = ReferrerSend;
        h["/BadmintonUser/DataBaseTime"] = r => Ok();
        h["/BadmintonUser/UpdateUserData"] = UpdateUserData;
        h["/General/Get"] = r => new Reply((JsonObject)General.DeepClone());
        h["/Incentive/Judge"] = IncentiveJudge;
        h["/FeedBack/Send"] = r => { FeedBacks.Add(new Dictionary<string, string>(r.Fields)); return Result(1); };
        h["/Ad/GetAdList"] = r => Ok(("adList", AdList.DeepClone()));
        h["/Ad/InsertAdvertisingId"] = InsertAdvertisingId;
        h["/Present/LoadPresentList"] = r => PresentList(r, false);
        h["/Present/LoadPresentHistoryList"] = r => PresentList(r, true);
        h["/Present/GetPresent"] = GetPresent;
        h["/Takeover/LoadFromUid"] = TakeoverLoadFromUid;
        h["/Takeover/InsertData"] = TakeoverInsert;
        h["/Takeover/LoadFromNameAndPassword"] = TakeoverLoadFromNameAndPassword;
        h["/Takeover/CheckName"] = r => TakeoverReply(null, exists: TakeoverByName(r.Field("name")) != null);
        h["/Takeover/CheckPassword"] = TakeoverCheckPassword;
        h["/Takeover/UpdateData"] = TakeoverUpdateData;
        h["/Takeover/UpdateName"] = TakeoverUpdateName;
        h["/Takeover/UpdatePassword"] = TakeoverUpdatePassword;
    }

    // ---- helpers ----

    static Reply Ok(params (string key, JsonNode value)[] items) {
        var o = new JsonObject();
        foreach (var (key, value) in items) o[key] = value;
        return new Reply(o);
    }

    static Reply Result(int result) { return Ok(("result", result)); }

    static Reply Error(int status, string message) { return new Reply(new JsonObject { ["error"] = message }, status); }

    /// <summary>The user named by generateId (or generate_id, as the UserData and FeedBack calls spell it).</summary>
    UserRecord UserOf(Request r) {
        var id = r.Field("generateId") ?? r.Field("generate_id");
        return string.IsNullOrEmpty(id) ? null : Users.FirstOrDefault(u => u.GenerateId == id);
    }

    static string NewHex() { return Guid.NewGuid().ToString("N"); }

    static int Int(string s) { return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0; }

    // ---- User / UserData / Referrer / BadmintonUser ----

    static JsonObject UserJson(UserRecord u, bool withLoginBonus) {
        var o = new JsonObject { ["id"] = u.Id, ["generateId"] = u.GenerateId, ["insertDate"] = u.InsertDate };
        if (withLoginBonus) {
            o["diamond"] = u.Diamond;
            o["login_bonus_get_time"] = u.LoginBonusGetTime;
        }
        return o;
    }

    Reply UserRegister(Request r) {
        var u = new UserRecord { Id = Users.Count + 1, GenerateId = NewHex(), InsertDate = NowText };
        Users.Add(u);
        foreach (var p in RegistrationPresents.OfType<JsonObject>())
            AddPresent(u.GenerateId, (int?)p["itemId"] ?? 0, (int?)p["count"] ?? 0, (string)p["description"] ?? "");
        return Ok(("user", UserJson(u, false)));
    }

    Reply UserLogin(Request r) {
        var u = UserOf(r);
        if (u == null) return Error(404, "unknown user");
        u.LastLogin = NowText;
        return Ok(("user", UserJson(u, false)));
    }

    Reply UserDataLogin(Request r, bool bonusTaken) {
        var u = UserOf(r);
        if (u == null) return Error(404, "unknown user");
        u.LastLogin = NowText;
        if (r.Fields.ContainsKey("diamond")) u.Diamond = Int(r.Field("diamond"));
        if (bonusTaken) u.LoginBonusGetTime = NowText;
        return Ok(("user", UserJson(u, true)));
    }

    Reply ReferrerSend(Request r) {
        var u = UserOf(r);
        if (u == null) return Error(404, "unknown user");
        u.ReferrerSent = true;
        return Result(1);
    }

    Reply UpdateUserData(Request r) {
        var u = UserOf(r);
        if (u == null) return Error(404, "unknown user");
        u.Data = r.Field("data");
        return Result(1);
    }

    // ---- GameHistory (any action), Incentive, Ad ----

    Reply GameHistory(Request r) {
        var action = r.Path.Substring(r.Path.LastIndexOf('/') + 1);
        if (!History.TryGetValue(action, out var list)) History[action] = list = new List<Dictionary<string, string>>();
        list.Add(new Dictionary<string, string>(r.Fields));
        return Result(1);
    }

    Reply IncentiveJudge(Request r) {
        var body = (JsonObject)Incentive.DeepClone();
        var id = r.Field("generateId") ?? r.Field("generate_id") ?? "";
        bool judge = (bool?)body["judge"] ?? false;
        if (judge && !IncentiveGiven.Add(id)) {
            body["judge"] = false;
            body["rewardType"] = 0;
            body["rewardValue"] = 0;
        }
        return new Reply(body);
    }

    Reply InsertAdvertisingId(Request r) {
        var id = r.Field("advertisingId");
        if (string.IsNullOrEmpty(id)) return Error(400, "no advertisingId");
        AdvertisingIds.Add(id);
        return Result(1);
    }

    // ---- Present ----

    Reply PresentList(Request r, bool claimed) {
        var id = r.Field("generateId") ?? r.Field("generate_id");
        var list = new JsonArray();
        foreach (var p in Presents.Where(p => p.GenerateId == id && p.Claimed == claimed)) {
            var o = new JsonObject { ["id"] = p.Id, ["itemId"] = p.ItemId, ["count"] = p.Count, ["description"] = p.Description, ["start"] = p.Start };
            if (claimed) o["getDate"] = p.ClaimedAt;
            list.Add(o);
        }
        return Ok(("presentList", list));
    }

    Reply GetPresent(Request r) {
        var id = r.Field("generateId") ?? r.Field("generate_id");
        // "3,5", "[3,5]" or a single id: every run of digits is an id.
        var raw = r.Field("presentIds") ?? r.Field("presentId") ?? r.Field("ids") ?? "";
        var ids = System.Text.RegularExpressions.Regex.Matches(raw, "[0-9]+").Select(m => Int(m.Value)).ToHashSet();
        int claimed = 0;
        foreach (var p in Presents.Where(p => p.GenerateId == id && !p.Claimed && ids.Contains(p.Id))) {
            p.Claimed = true;
            p.ClaimedAt = NowText;
            claimed++;
        }
        return Ok(("result", claimed > 0 ? 1 : 0), ("count", claimed));
    }

    // ---- Takeover ----

    TakeoverRecord TakeoverByUid(string uid) {
        return string.IsNullOrEmpty(uid) ? null : Takeovers.FirstOrDefault(t => t.Uid == uid);
    }

    TakeoverRecord TakeoverByName(string name) {
        return string.IsNullOrEmpty(name) ? null : Takeovers.FirstOrDefault(t => t.Name == name);
    }

    /// <summary>The TakeoverJson shape: takeover (or null), exists, isUid, isPassword. The password is never sent back.</summary>
    static Reply TakeoverReply(TakeoverRecord t, bool exists = false, bool isUid = false, bool isPassword = false, int status = 200) {
        JsonObject dto = null;
        if (t != null) dto = new JsonObject {
            ["id"] = t.Id, ["uid"] = t.Uid, ["user_id"] = t.UserId, ["db_name"] = t.DbName, ["name"] = t.Name,
            ["password"] = "", ["data"] = t.Data,
            ["updateDate"] = t.UpdateDateTime.Substring(0, 10), ["updateDateTime"] = t.UpdateDateTime,
            ["insertDate"] = t.InsertDateTime.Substring(0, 10), ["insertDateTime"] = t.InsertDateTime,
        };
        return new Reply(new JsonObject { ["takeover"] = dto, ["exists"] = exists, ["isUid"] = isUid, ["isPassword"] = isPassword }, status);
    }

    Reply TakeoverLoadFromUid(Request r) {
        var t = TakeoverByUid(r.Field("uid"));
        return TakeoverReply(t, exists: t != null, isUid: t != null);
    }

    Reply TakeoverInsert(Request r) {
        var name = r.Field("name");
        var password = r.Field("password");
        if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password)) return Error(400, "name and password are required");
        if (TakeoverByName(name) != null) return TakeoverReply(null, exists: true);
        var user = UserOf(r);
        var t = new TakeoverRecord {
            Id = Takeovers.Count + 1, Uid = NewHex(), UserId = user != null ? user.Id : 0, Name = name,
            Password = password, Data = r.Field("data"), InsertDateTime = NowText, UpdateDateTime = NowText,
        };
        Takeovers.Add(t);
        return TakeoverReply(t, isUid: true, isPassword: true);
    }

    /// <summary>A wrong name or password answers 404: the client's TransferData adopts any uid it is sent, so only the failure path leaves the device's takeover as it was.</summary>
    Reply TakeoverLoadFromNameAndPassword(Request r) {
        var t = TakeoverByName(r.Field("name"));
        if (t == null || t.Password != r.Field("password"))
            return TakeoverReply(null, exists: t != null, status: 404);
        return TakeoverReply(t, exists: true, isUid: true, isPassword: true);
    }

    Reply TakeoverCheckPassword(Request r) {
        var t = TakeoverByUid(r.Field("uid"));
        return TakeoverReply(null, exists: t != null, isUid: t != null, isPassword: t != null && t.Password == r.Field("password"));
    }

    Reply TakeoverUpdateData(Request r) {
        var t = TakeoverByUid(r.Field("uid"));
        if (t == null) return TakeoverReply(null);
        t.Data = r.Field("data");
        t.UpdateDateTime = NowText;
        return TakeoverReply(t, exists: true, isUid: true);
    }

    /// <summary>Wrong password or a name taken by another record: isUid true and the record unchanged (the client then keeps the old name).</summary>
    Reply TakeoverUpdateName(Request r) {
        var t = TakeoverByUid(r.Field("uid"));
        if (t == null) return TakeoverReply(null);
        if (t.Password != r.Field("password")) return TakeoverReply(t, exists: true, isUid: true);
        var newName = r.Field("newName");
        var other = TakeoverByName(newName);
        if (string.IsNullOrEmpty(newName) || (other != null && other != t))
            return TakeoverReply(t, exists: other != null, isUid: true, isPassword: true);
        t.Name = newName;
        t.UpdateDateTime = NowText;
        return TakeoverReply(t, isUid: true, isPassword: true);
    }

    Reply TakeoverUpdatePassword(Request r) {
        var t = TakeoverByUid(r.Field("uid"));
        if (t == null) return TakeoverReply(null);
        var newPassword = r.Field("newPassword");
        if (t.Name != r.Field("name") || t.Password != r.Field("password") || string.IsNullOrEmpty(newPassword))
            return TakeoverReply(t, exists: true, isUid: true);
        t.Password = newPassword;
        t.UpdateDateTime = NowText;
        return TakeoverReply(t, exists: true, isUid: true, isPassword: true);
    }
}
}
