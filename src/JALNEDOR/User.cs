/*
 * Keeps the server-issued generateId in PlayerPrefs and offers Register and Login, each building a
 * JsonController for a User endpoint. Both success handlers store the returned generateId and
 * InsertDate before forwarding the response, and Login sends the stored id, so Register must
 * succeed first.
 */
using System;
using JALNEDOR.Json;
using UnityEngine;

namespace JALNEDOR {
    public partial class User {
        /// <summary>
        /// ユーザー情報同期用のクラス
        /// </summary>
        public User() {}

        private const string GenerateIdKey = "JALNEDOR.User.GenerateId";

        /// <summary>
        /// 発行されたIDを返す。空だったら未登録
        /// </summary>
        public string GenerateId {
            // Without a default, PlayerPrefs.GetString returns an empty string, so an unregistered
            // device reads "" rather than null.
            get { return PlayerPrefs.GetString(GenerateIdKey); }

            set {
                if (string.IsNullOrEmpty(value)) {
                    PlayerPrefs.DeleteKey(GenerateIdKey);
                }
                else {
                    PlayerPrefs.SetString(GenerateIdKey, value);
                    PlayerPrefs.Save();
                }
            }
        }

        /// <summary>
        /// ユーザーの情報を登録する
        /// </summary>
        /// <param name="success">成功したら</param>
        /// <param name="failure"></param>
        public JsonController<UserJson> Register(Action<UserJson> success = null,
            Action failure = null) {
            Action<UserJson> _success = json => {
                GenerateId = json.user.generateId;
                InsertDate = json.user.insertDate;
                if (success != null) success(json);
            };

            // No field pairs are passed, unlike Login.
            return new JsonController<UserJson>(Url.User("Register"), _success,
                failure);
        }

        /// <summary>
        /// ユーザーの情報をログインする
        /// </summary>
        /// <param name="success">成功したら</param>
        /// <param name="failure"></param>
        public JsonController<UserJson> Login(Action<UserJson> success = null,
            Action failure = null) {
            Action<UserJson> _success = json => {
                GenerateId = json.user.generateId;
                InsertDate = json.user.insertDate;
                if (success != null) success(json);
            };

            // On an unregistered device this passes an empty generateId.
            return new JsonController<UserJson>(Url.User("Login"), _success,
                failure, "generateId", GenerateId);
        }
    }

    [Serializable]
    public class UserJson : JsonBase {
        public UserDto user;
    }
}
