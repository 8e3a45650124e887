using System;

namespace JALNEDOR.Json
{
    /// <summary>
    /// The envelope every server reply shares: the server's clock, "yyyy-MM-dd HH:mm:ss".
    /// </summary>
    [Serializable]
    public class JsonBase
    {
        public string serverDateTime;
    }
}
