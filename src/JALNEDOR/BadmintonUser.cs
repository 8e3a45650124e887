using System;
using JALNEDOR.Json;

namespace JALNEDOR {
    /// <summary>
    /// The game's own user calls: the server clock, and the selected racket's state.
    /// </summary>
    public static class BadmintonUser {
        public static JsonController<JsonBase> DataBaseTime(Action<JsonBase> success, Action failure) {
            return new JsonController<JsonBase>(Url.BadmintonUser("DataBaseTime"), success, failure,
                "generateId", SaveData.GenerateId);
        }

        /// <param name="data">"racketId_level_skillLevel"</param>
        public static JsonController<JsonBase> UpdateUserData(string data, Action<JsonBase> success, Action failure) {
            return new JsonController<JsonBase>(Url.BadmintonUser("UpdateUserData"), success, failure,
                "generateId", SaveData.GenerateId,
                "data", data);
        }
    }
}
