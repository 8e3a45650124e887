using System;
using System.Collections.Generic;
using JALNEDOR.Json;

namespace JALNEDOR {
    /// <summary>
    /// The present box on the server: the unclaimed list, the claimed list, and claiming.
    /// </summary>
    public class Present {
        public JsonController<PresentJson> LoadPresentList(string generateId, Action<PresentJson> success, Action failure) {
            return new JsonController<PresentJson>(Url.Present("LoadPresentList"), success, failure,
                "generateId", generateId);
        }

        public JsonController<PresentJson> LoadPresentHistoryList(string generateId, Action<PresentJson> success, Action failure) {
            return new JsonController<PresentJson>(Url.Present("LoadPresentHistoryList"), success, failure,
                "generateId", generateId);
        }

        /// <param name="presentIds">one or more ids, sent comma-separated</param>
        public JsonController<JsonBase> GetPresent(string generateId, int[] presentIds, Action<JsonBase> success, Action failure) {
            return new JsonController<JsonBase>(Url.Present("GetPresent"), success, failure,
                "generateId", generateId,
                "presentIds", string.Join(",", presentIds));
        }
    }

    [Serializable]
    public class PresentJson : JsonBase {
        public List<PresentDto> presentList;
    }

    /// <summary>
    /// One present: itemId 1 is diamonds, 2 coins; start is when it was given.
    /// </summary>
    [Serializable]
    public class PresentDto {
        public int id;
        public int itemId;
        public int count;
        public string description;
        public string start;

        public DateTime Start {
            get { return DateTime.Parse(start); }
        }
    }
}
