using JALNEDOR.Json;

namespace JALNEDOR {
    /// <summary>
    /// Tells the server that this user came through a referral.
    /// </summary>
    public class Referrer {
        public JsonController<JsonBase> SendReferrerTypeUser(string generateId) {
            return new JsonController<JsonBase>(Url.Referrer("SendReferrerTypeUser"), null, null,
                "generateId", generateId);
        }
    }
}
