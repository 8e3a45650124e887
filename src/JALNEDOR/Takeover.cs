/*
 * Manages a takeover account for the single player of this device: the uid and name live in
 * PlayerPrefs, and every call builds a JsonController for one Takeover endpoint with alternating
 * field name/value arguments. Construction checks right away whether a uid is stored and, if so,
 * loads it from the server. Responses that report the stored uid as unknown are routed by
 * MismatchUid to the mismatch callback given to the constructor, which LoadData, UpdateData,
 * UpdateName and UpdatePassword also share. Successful insert, transfer and constructor loads
 * rewrite the stored uid and name, so later requests send the server's values.
 */
using System;
using JALNEDOR.Json;
using UnityEngine;

namespace JALNEDOR {
    public class Takeover {
        //Uidが異なる時のコールバック
        private Action<TakeoverJson> _mismatchUid;

        /// <summary>
        /// 引継ぎ用のクラス
        /// </summary>
        /// <param name="noUid">Takeoverクラス作成時に端末にUidが存在しなかったとき、「Uidがまだない」という意味で呼ばれるコールバック</param>
        /// <param name="matchUid">Takeoverクラス作成時に端末にUidが存在して、サーバーにそのUidが存在するとき呼ばれるコールバック</param>
        /// <param name="mismatchUid">Takeoverクラス作成時に端末にUidが存在して、サーバーにそのUidが存在しないとき呼ばれるコールバック</param>
        /// <param name="failure">Takeoverクラス作成時のAPIの通信に失敗したときに呼ばれるコールバック</param>
        public Takeover(Action noUid, Action<TakeoverJson> matchUid,
            Action<TakeoverJson> mismatchUid, Action failure = null) {
            // Stored before any request is built, since the success handler below calls
            // MismatchUid, which reads this field.
            _mismatchUid = mismatchUid;

            // A null or empty stored uid means no account yet; noUid runs synchronously and no
            // request is built.
            if (string.IsNullOrEmpty(Uid)) {
                if (noUid != null) noUid();
            }
            else {
                Action<TakeoverJson> success = json => {
                    // When the response says the uid is unknown and a mismatch callback is set,
                    // matchUid is skipped and the stored uid stays as it was.
                    if (MismatchUid(json)) return;
                    // The response's uid and name overwrite the stored ones before matchUid sees
                    // the response.
                    Uid = json.takeover.uid;
                    Name = json.takeover.name;
                    if (matchUid != null) matchUid(json);
                };
                new JsonController<TakeoverJson>(Url.Takeover("LoadFromUid"),
                    success, failure, "uid", Uid);
            }
        }

        //1端末1人の前提なので一回保存したらUidを保持し続ける
        private const string UidKey = "JALNEDOR.Takeover.Uid";

        /// <summary>
        /// Read from PlayerPrefs on every access, so all Takeover instances on the device share one
        /// value; null when never stored.
        /// </summary>
        public string Uid {
            get {
                return PlayerPrefs.GetString(UidKey, null);
            }

            set {
                // Null or empty clears the key instead of storing an empty string, so the getter
                // falls back to its null default.
                if (string.IsNullOrEmpty(value)) {
                    PlayerPrefs.DeleteKey(UidKey);
                }
                else {
                    PlayerPrefs.SetString(UidKey, value);
                    // Save writes the preferences out immediately so the uid survives an abrupt
                    // exit.
                    PlayerPrefs.Save();
                }
            }
        }

        //存在しなくても見映えがいいからここに保存
        private const string NameKey = "JALNEDOR.Takeover.Name";

        /// <summary>
        /// Same storage rules as Uid; UpdateData, UpdateName and UpdatePassword send this stored
        /// name along with the uid.
        /// </summary>
        public string Name {
            get { return PlayerPrefs.GetString(NameKey, null); }

            set {
                if (string.IsNullOrEmpty(value)) {
                    PlayerPrefs.DeleteKey(NameKey);
                }
                else {
                    PlayerPrefs.SetString(NameKey, value);
                    PlayerPrefs.Save();
                }
            }
        }
        /// <summary>
        /// Uidがサーバーに存在しないか調べる
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private bool MismatchUid(TakeoverJson json) {
            try {
                // Returns true only when a response is present, reports isUid as false and a
                // mismatch callback exists; in every other case the caller carries on with its
                // normal success path.
                if (json == null) return false;
                if (json.isUid) return false;
                if (_mismatchUid != null) {
                    Debug.Log("サーバーにUidが存在しませんでした");
                    _mismatchUid(json);
                    return true;
                }
            }
            catch {}
            // Also reached when the mismatch callback throws: the exception is swallowed and the
            // caller continues as if the uid matched.
            return false;
        }

        /// <summary>
        /// 引継ぎデータを新規に挿入する
        /// </summary>
        /// <param name="generateId"></param>
        /// <param name="name"></param>
        /// <param name="password"></param>
        /// <param name="data"></param>
        /// <param name="success"></param>
        /// <param name="failure"></param>
        /// <param name="exists">サーバーにすでにデータが存在した時に呼ばれるコールバック</param>
        /// <returns></returns>
        public JsonController<TakeoverJson> InsertData(string generateId,
            string name, string password, string data,
            Action<TakeoverJson> success = null, Action failure = null,
            Action<TakeoverJson> exists = null) {
            Action<TakeoverJson> _success = json => {
                // exists is set when the name is already taken; the stored uid and name are left
                // unchanged.
                if (json.exists) {
                    Debug.LogError("InsertData : 同じ名前のデータが既に存在します");
                    // exists runs before failure, each inside its own try, so an exception in one
                    // does not stop the other.
                    try { if (exists != null)exists(json); } catch {}
                    try { if (failure != null)failure(); } catch {}
                }
                else {
                    // The new record's uid and name are stored so later calls identify this
                    // device's account.
                    Uid = json.takeover.uid;
                    Name = json.takeover.name;
                    if (success != null) success(json);
                }
            };

            // Arguments after the callbacks are field name/value pairs in order.
            return new JsonController<TakeoverJson>(
                Url.Takeover("InsertData"), _success, failure,
                "generateId", generateId,
                "name", name,
                "password", password,
                "data", data);
        }

        /// <summary>
        /// 引継ぎデータを読み込む
        /// </summary>
        /// <param name="success"></param>
        /// <param name="failure"></param>
        /// <returns></returns>
        public JsonController<TakeoverJson> LoadData(
            Action<TakeoverJson> success = null,
            Action failure = null) {
            Action<TakeoverJson> _success = json => {
                if (MismatchUid(json)) return;
                if (success != null) success(json);
            };

            // Uses the stored uid; with no uid stored the value passed is null.
            return new JsonController<TakeoverJson>(
                Url.Takeover("LoadFromUid"), _success, failure,
                "uid", Uid);
        }

        /// <summary>
        /// 引継ぎデータを名前とパスワードから読み込む
        /// </summary>
        /// <param name="generateId"></param>
        /// <param name="name"></param>
        /// <param name="password"></param>
        /// <param name="success"></param>
        /// <param name="failure"></param>
        /// <returns></returns>
        public JsonController<TakeoverJson> TransferData(string generateId,
            string name, string password,
            Action<TakeoverJson> success = null,
            Action failure = null) {
            Action<TakeoverJson> _success = json => {
                // No mismatch check here: the account found by name and password replaces whatever
                // uid and name this device held, moving that account onto this device.
                Uid = json.takeover.uid;
                Name = json.takeover.name;
                if (success != null) success(json);
            };

            return new JsonController<TakeoverJson>(
                Url.Takeover("LoadFromNameAndPassword"), _success, failure,
                "generateId", generateId,
                "name", name,
                "password", password);
        }

        /// <summary>
        /// 名前がサーバーで使われているかどうか調べる
        /// </summary>
        /// <param name="name"></param>
        /// <param name="success">使われていたらtrue</param>
        /// <param name="failure"></param>
        /// <returns></returns>
        public JsonController<TakeoverJson> CheckName(string name,
            Action<bool> success, Action failure = null) {
            Action<TakeoverJson> _success =
                json => {
                    // success gets true only when a response arrived with exists set; a null
                    // response counts as unused.
                    if (success != null)
                        success(json != null && json.exists);
                };

            return new JsonController<TakeoverJson>(
                Url.Takeover("CheckName"), _success, failure,
                "name", name);
        }

        /// <summary>
        /// パスワードがサーバーで使われているかどうか調べる
        /// </summary>
        /// <param name="password"></param>
        /// <param name="success">使われていたらtrue</param>
        /// <param name="failure"></param>
        /// <returns></returns>
        public JsonController<TakeoverJson> CheckPassword(string password,
            Action<bool> success, Action failure = null) {
            Action<TakeoverJson> _success =
                json => {
                    if (success != null)
                        success(json != null && json.isPassword);
                };

            // The stored uid goes with the password, unlike CheckName, which passes only the name.
            return new JsonController<TakeoverJson>(
                Url.Takeover("CheckPassword"), _success, failure,
                "uid", Uid,
                "password", password);
        }

        /// <summary>
        /// 引継ぎデータを更新する
        /// </summary>
        /// <param name="data"></param>
        /// <param name="success"></param>
        /// <param name="failure"></param>
        /// <returns></returns>
        public JsonController<TakeoverJson> UpdateData(string data,
            Action<TakeoverJson> success = null, Action failure = null) {
            Action<TakeoverJson> _success = json => {
                if (MismatchUid(json)) return;
                if (success != null) success(json);
            };

            // Both the stored uid and the stored name are passed alongside the new data.
            return new JsonController<TakeoverJson>(
                Url.Takeover("UpdateData"), _success, failure,
                "uid", Uid,
                "name", Name,
                "data", data);
        }

        /// <summary>
        /// 引継ぎデータの名前を更新する
        /// </summary>
        /// <param name="password"></param>
        /// <param name="newName"></param>
        /// <param name="success"></param>
        /// <param name="failure"></param>
        /// <returns></returns>
        public JsonController<TakeoverJson> UpdateName(string password,
            string newName, Action<TakeoverJson> success = null,
            Action failure = null) {
            Action<TakeoverJson> _success = json => {
                if (MismatchUid(json)) return;
                // The name from the response is stored so the next UpdateData or UpdatePassword
                // sends the new name.
                Name = json.takeover.name;
                if (success != null) success(json);
            };

            return new JsonController<TakeoverJson>(
                Url.Takeover("UpdateName"), _success, failure,
                "uid", Uid,
                "name", Name,
                "password", password,
                "newName", newName);
        }

        /// <summary>
        /// 引継ぎデータのパスワードを更新する
        /// </summary>
        /// <param name="password"></param>
        /// <param name="newPassword"></param>
        /// <param name="success"></param>
        /// <param name="failure"></param>
        /// <returns></returns>
        public JsonController<TakeoverJson> UpdatePassword(string password,
            string newPassword, Action<TakeoverJson> success = null,
            Action failure = null) {
            Action<TakeoverJson> _success = json => {
                if (MismatchUid(json)) return;
                // No local state changes on success, since no password is kept in PlayerPrefs.
                if (success != null) success(json);
            };

            return new JsonController<TakeoverJson>(
                Url.Takeover("UpdatePassword"), _success, failure,
                "uid", Uid,
                "name", Name,
                "password", password,
                "newPassword", newPassword);
        }
    }
}
