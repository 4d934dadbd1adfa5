// Stand-in for Unity's web requests (UnityWebRequest, WWW): real HTTP with HttpClient. The environment variable GAME_HOSTS
// ("host=127.0.0.1:port,...") sends a named host to this machine (over plain http); any other host is tried as it is.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine.Networking
{
    public static class Http
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(10) };
        static int pending;

        /// <summary>
        /// This machine has no network: other HTTP clients in the process (the game server's client) that aim past it are
        /// sent to a closed port here, so they fail at once as offline instead of calling a fixed address.
        /// </summary>
        internal static void KeepLocal() { HttpClient.DefaultProxy = new LocalOnlyProxy(); }

        sealed class LocalOnlyProxy : System.Net.IWebProxy
        {
            public System.Net.ICredentials Credentials { get; set; }
            public Uri GetProxy(Uri destination) { return new Uri("http://127.0.0.1:9"); }
            public bool IsBypassed(Uri host) { return host.IsLoopback; }
        }

        /// <summary>Requests on their way (the start program's fast mode waits for them in real time).</summary>
        public static int Pending { get { return pending; } }

        internal static string Route(string url)
        {
            var uri = new Uri(url);
            string hosts = Environment.GetEnvironmentVariable("GAME_HOSTS") ?? "";
            foreach (string entry in hosts.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] kv = entry.Split('=', 2);
                if (kv.Length == 2 && kv[0].Trim().Equals(uri.Host, StringComparison.OrdinalIgnoreCase))
                    return "http://" + kv[1].Trim() + uri.PathAndQuery;
            }
            return url;
        }

        internal static async Task<(long code, byte[] body, string error)> Fetch(string method, string url)
        {
            System.Threading.Interlocked.Increment(ref pending);
            try
            {
                using (var request = new HttpRequestMessage(new HttpMethod(method), Route(url)))
                using (HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    return ((long)response.StatusCode, body, response.IsSuccessStatusCode ? null : "HTTP/1.1 " + (int)response.StatusCode);
                }
            }
            catch (Exception e)
            {
                return (0, new byte[0], e.GetBaseException().Message);
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref pending);
            }
        }
    }

    public class DownloadHandler
    {
        internal byte[] bytes = new byte[0];
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        public string url;
        public string method;
        public DownloadHandler downloadHandler = new DownloadHandler();
        long responseCode;
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get { return isDone && responseCode == 0; } }
        public bool isHttpError { get { return isDone && responseCode >= 400; } }

        public UnityWebRequest(string url) : this(url, "GET") { }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            // Fetch counts the request as pending before it returns.
            Http.Fetch(method, url).ContinueWith(t =>
            {
                var r = t.Result;
                responseCode = r.code;
                downloadHandler.bytes = r.body;
                error = r.error;
                isDone = true;
                op.Complete();
            });
            return op;
        }

        public void Dispose() { }
    }
}

namespace UnityEngine
{
    /// <summary>The old web request: starts at once, yields until done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        volatile bool done;
        byte[] body = new byte[0];

        public bool isDone { get { return done; } }
        public int bytesDownloaded { get { return done ? body.Length : 0; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(body); } }
        public override bool keepWaiting { get { return !done; } }

        public WWW(string url)
        {
            Http.Fetch("GET", url).ContinueWith(t =>
            {
                var r = t.Result;
                body = r.body;
                done = true;
            });
        }

        public void Dispose() { }
    }
}
