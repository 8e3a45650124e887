/*
 * Data types for user requests, plus two login calls. Both calls send generate_id and diamond from
 * SaveData as alternating name and value arguments to a JsonController for the UserData endpoint,
 * using Login and LoginGetSend as suffixes.
 */
using System;
using UnityEngine;
namespace JALNEDOR {

[System.Serializable]
public class UserDataDto {
    public int id { get; set; }

    public string generate_id { get; set; }

    public DateTime insert_datetime { get; set; }
    public DateTime insert_date { get; set; }
    public DateTime update_datetime { get; set; }
    public DateTime update_date { get; set; }
    public DateTime login_bonus_get_time { get; set; }
}

/// <summary>
/// jsonで通信するとき、通信用に用意しているもの
/// </summary>
[System.Serializable]
public class UserDataJson : JALNEDOR.Json.JsonBase {

    public UserDto user;

    public UserDataJson(UserDto user) {
        this.user = user;
        this.user.id = 0;
    }
}

public class UserDataManager {
    /// <summary>
    /// Both callbacks default to null, and the controller is not kept. The URL resolves to the base
    /// plus /UserData/Login.
    /// </summary>
    public static void Login(System.Action<UserDataJson> success = null, System.Action failure = null) {
        var jsonController = new JALNEDOR.Json.JsonController<UserDataJson>(Url.UserData("Login"), success, failure,
        "generate_id", SaveData.GenerateId
        , "diamond", SaveData.Diamond
        );
    }
    public static void LoginGetSend(System.Action<UserDataJson> success = null, System.Action failure = null) {
        var jsonController = new JALNEDOR.Json.JsonController<UserDataJson>(Url.UserData("LoginGetSend"), success, failure,
        "generate_id", SaveData.GenerateId
        , "diamond", SaveData.Diamond
        );
    }
}
}
