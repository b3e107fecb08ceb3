// Stand-in for the Unity engine: the real HTTP transfer behind WWW and UnityWebRequest. It runs on a thread of its own;
// the frame loop sees the result through `done`.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace UnityEngine
{
    internal sealed class HttpJob
    {
        public readonly string url, method;
        readonly byte[] body;
        readonly Dictionary<string, string> headers;
        readonly int timeoutMs;
        HttpWebRequest request;
        volatile bool finished, aborted;

        long status;                        // 0 when no HTTP answer came
        string error;                       // transport error (no answer), else null
        byte[] response = new byte[0];
        public string statusText = "";
        public Dictionary<string, string> responseHeaders = new Dictionary<string, string>();

        public long Status { get { return aborted ? 0 : status; } }
        public string Error { get { return aborted ? "Request aborted" : error; } }
        public byte[] Body { get { return aborted ? new byte[0] : response; } }
        // Done when the transfer ended or was aborted (an aborted job reports the error at once, like Unity).
        public bool done { get { return finished || aborted; } }

        internal static int pending;   // transfers under way, for EngineLoop.PendingRequests
        static HttpJob() { ServicePointManager.Expect100Continue = false; }

        public HttpJob(string url, string method, byte[] body, Dictionary<string, string> headers, int timeoutSeconds)
        {
            this.url = url;
            this.method = method;
            this.body = body;
            this.headers = headers ?? new Dictionary<string, string>();
            timeoutMs = timeoutSeconds > 0 ? timeoutSeconds * 1000 : Timeout.Infinite;
            Interlocked.Increment(ref pending);
            // A thread of its own: the game caps the pool (AssetLoader.InitializeThreadPool), as Unity's transfers don't use it.
            new Thread(Run) { IsBackground = true }.Start();
        }

        void Run()
        {
            try
            {
                var req = (HttpWebRequest)WebRequest.Create(url);
                request = req;
                if (aborted) return;
                req.Method = method;
                req.Timeout = timeoutMs;
                req.ReadWriteTimeout = timeoutMs;
                if (req.RequestUri.IsLoopback) req.Proxy = null;
                foreach (var h in headers)
                {
                    if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) req.ContentType = h.Value;
                    else if (string.Equals(h.Key, "User-Agent", StringComparison.OrdinalIgnoreCase)) req.UserAgent = h.Value;
                    else if (string.Equals(h.Key, "Accept", StringComparison.OrdinalIgnoreCase)) req.Accept = h.Value;
                    else req.Headers[h.Key] = h.Value;
                }
                if (body != null)
                {
                    req.ContentLength = body.Length;
                    using (var s = req.GetRequestStream()) s.Write(body, 0, body.Length);
                }
                HttpWebResponse resp;
                try { resp = (HttpWebResponse)req.GetResponse(); }
                catch (WebException we) when (we.Response is HttpWebResponse r) { resp = r; }
                using (resp)
                {
                    status = (long)resp.StatusCode;
                    statusText = resp.StatusDescription;
                    foreach (string k in resp.Headers.AllKeys) responseHeaders[k.ToUpperInvariant()] = resp.Headers[k];
                    using (var s = resp.GetResponseStream())
                    using (var ms = new MemoryStream())
                    {
                        s.CopyTo(ms);
                        response = ms.ToArray();
                    }
                }
            }
            catch (WebException e)
            {
                error = e.Status == WebExceptionStatus.RequestCanceled ? "Request aborted" : e.Status == WebExceptionStatus.Timeout ? "Request timeout" : e.Message;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            finally
            {
                // Every ended transfer, including failed and aborted ones, writes one line with
                // method, URL and error or status code to standard output, which Unity's own web
                // requests do not do.
                Console.Out.WriteLine("[HTTP] " + method + " " + url + " -> " + (Error ?? status.ToString()));
                finished = true;
                Interlocked.Decrement(ref pending);
            }
        }

        public void Abort()
        {
            if (finished) return;
            aborted = true;
            try { request?.Abort(); } catch (Exception) { }
        }

    }
}
