// Stand-in for the Unity engine: UnityEngine.Networking (UnityWebRequest 5.5 API), with real HTTP.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal Func<byte[]> source = () => null;
        public byte[] data { get { return source(); } }
        public string text
        {
            get
            {
                var b = data;
                if (b == null) return null;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public bool isDone { get { return source() != null; } }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public byte[] data { get { return payload; } }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data; }
    }

    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbDELETE = "DELETE", kHttpVerbHEAD = "HEAD";

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        HttpJob job;

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public int timeout { get; set; }
        /// <summary>
        /// The value is stored but never passed to the transfer, which sends any body with a
        /// Content-Length header; Unity uses chunked transfer encoding for the upload when this is
        /// true.
        /// </summary>
        public bool chunkedTransfer { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            foreach (var h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
            return r;
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var sb = new StringBuilder();
            foreach (var f in formFields)
            {
                if (sb.Length > 0) sb.Append('&');
                sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value ?? ""));
            }
            var up = new UploadHandlerRaw(Encoding.UTF8.GetBytes(sb.ToString())) { contentType = "application/x-www-form-urlencoded" };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
        }

        public void SetRequestHeader(string name, string value) { requestHeaders[name] = value; }
        public string GetRequestHeader(string name) { return requestHeaders.TryGetValue(name, out string v) ? v : null; }
        public string GetResponseHeader(string name)
        {
            return isDone && job.responseHeaders.TryGetValue(name.ToUpperInvariant(), out string v) ? v : null;
        }
        public Dictionary<string, string> GetResponseHeaders() { return isDone ? job.responseHeaders : null; }

        // Starts the transfer; the returned operation is done when the answer is in (or the request failed).
        public AsyncOperation Send()
        {
            if (job == null)
            {
                var headers = new Dictionary<string, string>(requestHeaders);
                if (uploadHandler != null && uploadHandler.contentType != null && !headers.ContainsKey("Content-Type")) headers["Content-Type"] = uploadHandler.contentType;
                var j = new HttpJob(url, method, uploadHandler?.data, headers, timeout);
                job = j;
                if (downloadHandler != null)
                {
                    var dh = downloadHandler;
                    dh.source = () => j.done ? j.Body : null;
                }
            }
            var jj = job;
            return new AsyncOperation { doneWhen = () => jj.done, progressOf = () => jj.done ? 1f : 0f };
        }

        public void Abort() { job?.Abort(); }

        public bool isDone { get { return job != null && job.done; } }
        public bool isError { get { return isDone && job.Error != null; } }
        public string error { get { return isDone ? job.Error : null; } }
        public long responseCode { get { return isDone ? job.Status : -1; } }
        /// <summary>
        /// Progress jumps from 0 straight to 1 when the job ends in this stub, while Unity reports
        /// fractions as bytes move.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1f : 0f; } }
        public float uploadProgress { get { return isDone ? 1f : 0f; } }
        /// <summary>
        /// Reads 0 until the transfer is over, unlike Unity, which counts bytes as they arrive.
        /// </summary>
        public ulong downloadedBytes { get { return isDone ? (ulong)job.Body.Length : 0UL; } }

        public void Dispose() { Abort(); }
    }
}
