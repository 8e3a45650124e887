// Part of the stand-in for the Unity engine: the legacy WWW / WWWForm. Real HTTP, performed
// synchronously when the WWW is built (so it is done at once), to this machine only: a request
// for any other host is not sent and ends with "Cannot resolve destination host", as on a phone
// with no network.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
        public byte[] data => Encoding.UTF8.GetBytes(Encode(fields));

        internal static string Encode(List<KeyValuePair<string, string>> f)
        {
            var sb = new StringBuilder();
            foreach (var p in f)
            {
                if (sb.Length > 0) sb.Append('&');
                sb.Append(WWW.EscapeURL(p.Key)).Append('=').Append(WWW.EscapeURL(p.Value));
            }
            return sb.ToString();
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = true })
        { Timeout = TimeSpan.FromSeconds(10) };

        public string url { get; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => bytes.Length == 0 ? "" : Encoding.UTF8.GetString(bytes);
        /// <summary>
        /// Progress is fixed at 1 in this stub, because the request has already ended inside the
        /// constructor; Unity's WWW reports a value that rises from 0 while the download runs.
        /// </summary>
        public float progress => 1f;
        public float uploadProgress => 1f;
        public int bytesDownloaded => bytes.Length;
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        public override bool keepWaiting => !isDone;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            try { Perform(postData, headers); }
            catch (Exception e) { error = e.Message; }
            isDone = true;
        }

        void Perform(byte[] postData, Dictionary<string, string> headers)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            {
                error = "<url> malformed";
                return;
            }
            if (!IsLocal(uri.Host))
            {
                error = "Cannot resolve destination host";
                return;
            }
            var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
            if (postData != null)
            {
                req.Content = new ByteArrayContent(postData);
                req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
                foreach (var h in headers)
                    if (!h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) req.Headers.TryAddWithoutValidation(h.Key, h.Value);
            HttpResponseMessage resp;
            try { resp = client.Send(req); }
            catch (TaskCanceledException) { error = "Request timeout"; return; }
            catch (HttpRequestException e) { error = "Cannot connect to destination host" + (e.Message.Length > 0 ? " (" + e.Message + ")" : ""); return; }
            using (resp)
            {
                using var ms = new MemoryStream();
                resp.Content.ReadAsStream().CopyTo(ms);
                bytes = ms.ToArray();
                responseHeaders["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                foreach (var h in resp.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                foreach (var h in resp.Content.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
            }
        }

        static bool IsLocal(string host)
        {
            host = host.Trim('[', ']');
            if (host.Equals("localhost", StringComparison.OrdinalIgnoreCase)) return true;
            return IPAddress.TryParse(host, out var ip) && IPAddress.IsLoopback(ip);
        }

        public static string EscapeURL(string s) => s == null ? null : WebUtility.UrlEncode(s);
        public static string UnEscapeURL(string s) => s == null ? null : WebUtility.UrlDecode(s);

        /// <summary>
        /// Dispose does nothing in this stub, unlike Unity's WWW, where it aborts a request still
        /// running and frees its resources.
        /// </summary>
        public void Dispose() { }
    }
}
