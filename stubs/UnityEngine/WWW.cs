// Stand-in for the Unity engine's legacy WWW: a real HTTP GET through HttpClient; WWW_HOST_MAP maps a URL's host to a local address.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool done;
        public string url { get; }
        public string text { get; private set; } = "";
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }
        public bool isDone => done;
        public override bool keepWaiting => !done;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try
                {
                    var resp = await client.GetAsync(MapHost(url));
                    bytes = await resp.Content.ReadAsByteArrayAsync();
                    text = System.Text.Encoding.UTF8.GetString(bytes);
                    if (!resp.IsSuccessStatusCode) error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
                catch (Exception e) { error = e.Message; }
                done = true;
            });
        }

        /// <summary>
        /// Not in Unity: each ';'-separated WWW_HOST_MAP entry host=target[:port] whose host
        /// matches the URL's, case-insensitively, redirects the request, and a port given there
        /// also turns https into http.
        /// </summary>
        static string MapHost(string url)
        {
            var b = new UriBuilder(url);
            foreach (var entry in (Environment.GetEnvironmentVariable("WWW_HOST_MAP") ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = entry.Split('=', 2);
                if (kv.Length != 2 || !string.Equals(kv[0].Trim(), b.Host, StringComparison.OrdinalIgnoreCase)) continue;
                var hp = kv[1].Trim().Split(':');
                b.Host = hp[0];
                if (hp.Length > 1) b.Port = int.Parse(hp[1]);
                if (b.Scheme == "https" && hp.Length > 1) b.Scheme = "http";
            }
            return b.Uri.ToString();
        }

        public static string EscapeURL(string s) => System.Net.WebUtility.UrlEncode(s);
    }
}
