/*
 * Sends a feedback entry by creating a JsonController for the FeedBack 'Send' URL, with the user
 * id, type, comment and app version given as name and value pairs. The controller is handed the
 * optional success and failure callbacks and returned, and its reply type FeedBackJson holds an
 * integer result.
 */
namespace JALNEDOR.FeedBack
{
    using System;
    using UnityEngine;

    #region Json

    [Serializable]
    public class FeedBackJson : Json.JsonBase
    {
        public int result;
        public FeedBackJson(int result)
        {
            this.result = result;
        }
    }
    #endregion

    public static class FeedBackManager
    {
        public static Json.JsonController<FeedBackJson> Send(
            string generate_id,
            int type,
            string comment,
            string app_ver,
            Action<FeedBackJson> success = null,
            Action failure = null
        )
        {
            return new Json.JsonController<FeedBackJson>(Url.FeedBack("Send"), success, failure,
                "generate_id", generate_id,
                "type", type,
                "comment", comment,
                "app_ver", app_ver
            );
        }
    }
}
