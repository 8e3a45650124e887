/*
 * Wraps the play-history endpoints. Each public method names an action and lists its fields as
 * alternating key and value arguments. It hands these to Send, which puts generateId first and
 * posts them through JsonController. Nothing here waits on the reply; the success and failure
 * callbacks are passed straight through, and most are optional. Every value is sent as its
 * ToString text, and a null value becomes an empty field.
 */
using System;
using System.Collections.Generic;
using JALNEDOR.Json;

namespace JALNEDOR {
    /// <summary>
    /// The play history sent to the server; every call posts and forgets, with the user's id.
    /// </summary>
    public static class GameHistory {
        /// <summary>
        /// Numbered from 1; VideoTitleArray[(int)type - 1] is its title.
        /// </summary>
        public enum VideoType {
            /// <summary>
            /// With RacketLevelUp = 2 and DiamondRingGenerate = 3, the title for
            /// DiamondRingGenerate is VideoTitleArray[2].
            /// </summary>
            ResultCoinBoost = 1,
            RacketLevelUp,
            DiamondRingGenerate,
        }

        /// <summary>
        /// Order must follow VideoType; a new type needs its title at the matching position.
        /// </summary>
        public static string[] VideoTitleArray = {
            "リザルトコインブースト",
            "ラケットレベルアップ",
            "ダイアモンドリング",
        };

        /// <summary>
        /// Sends the day's counters as they stand in SaveData; this call reads them but does not
        /// reset them.
        /// </summary>
        public static void DailyUserData(Action<JsonBase> success, Action failure) {
            Send("DailyUserData", success, failure,
                "dailyFreeBattleCount", SaveData.DailyFreeBattleCount,
                "dailyBattleBoardCount", SaveData.DailyBattleBoardCount,
                "dailyRacketLevelUpCount", SaveData.DailyRacketLevelUpCount,
                "dailyGachaCount", SaveData.DailyGachaCount,
                "dailyGetDiamond", SaveData.DailyGetDiamond,
                "dailyUseDiamond", SaveData.DailyUseDiamond,
                "dailyGetCoin", SaveData.DailyGetCoin,
                "dailyUseCoin", SaveData.DailyUseCoin);
        }

        public static void SendHstTutorial(Action<JsonBase> success, Action failure) {
            Send("SendHstTutorial", success, failure,
                "tutorialStatusNum", SaveData.TutorialStatusNum,
                "tutorialEnd", SaveData.TutorialEnd);
        }

        /// <summary>
        /// note defaults to an empty string, which goes out as an empty field, just as a null
        /// would.
        /// </summary>
        public static void InsertVideo(string title, int videoType, int value1, int value2, int value3, int value4, int value5,
            string note = "", Action<JsonBase> success = null, Action failure = null) {
            Send("InsertVideo", success, failure,
                "title", title, "videoType", videoType,
                "value1", value1, "value2", value2, "value3", value3, "value4", value4, "value5", value5,
                "note", note);
        }

        public static void InsertDiamondGet(string title, int getType, int getDiamond, int haveDiamond, int value = 0,
            string note = "", Action<JsonBase> success = null, Action failure = null) {
            Send("InsertDiamondGet", success, failure,
                "title", title, "getType", getType, "getDiamond", getDiamond, "haveDiamond", haveDiamond,
                "value", value, "note", note);
        }

        /// <summary>
        /// Unlike the other inserts every argument is required; CoinShopManager passes useType 2
        /// and the product id as value and note.
        /// </summary>
        public static void InsertDiamondUse(string title, int useType, int useDiamond, int haveDiamond, int value,
            string note, Action<JsonBase> success, Action failure) {
            Send("InsertDiamondUse", success, failure,
                "title", title, "useType", useType, "useDiamond", useDiamond, "haveDiamond", haveDiamond,
                "value", value, "note", note);
        }

        /// <summary>
        /// racketIds is sent as a single string field, so any list must already be joined.
        /// </summary>
        public static void InsertGacha(int gachaId, int racketId, int skillLevel, int gachaAllCount, int useDiamond,
            int haveDiamond, int value, string racketIds, Action<JsonBase> success, Action failure) {
            Send("InsertGacha", success, failure,
                "gachaId", gachaId, "racketId", racketId, "skillLevel", skillLevel, "gachaAllCount", gachaAllCount,
                "useDiamond", useDiamond, "haveDiamond", haveDiamond, "value", value, "racketIds", racketIds);
        }

        /// <param name="result">0 win, 1 loss, 2 abandoned</param>
        /// <param name="racket">"id_level_skill"</param>
        public static void InsertBattleFree(int cpuId, int result, int playTimeSec, int gameTimeIndex, int oldMedal,
            int getMedal, int allMedal, int getCoin, int haveCoin, string racket, Action<JsonBase> success, Action failure) {
            // playTimeSec goes out under the key playTime and gameTimeIndex under gameTime.
            Send("InsertBattleFree", success, failure,
                "cpuId", cpuId, "result", result, "playTime", playTimeSec, "gameTime", gameTimeIndex,
                "oldMedal", oldMedal, "getMedal", getMedal, "allMedal", allMedal,
                "getCoin", getCoin, "haveCoin", haveCoin, "racket", racket);
        }

        private static void Send(string action, Action<JsonBase> success, Action failure, params object[] keyValues) {
            // generateId always comes first; keyValues must stay in key and value pairs, or every
            // later pair shifts and a lone trailing key is dropped.
            var pairs = new List<object> { "generateId", SaveData.GenerateId };
            pairs.AddRange(keyValues);
            // The controller is not kept; it starts its request on construction.
            new JsonController<JsonBase>(Url.GameHistory(action), success, failure, pairs.ToArray());
        }
    }
}
