// Stand-in for the Unity engine: WWW and WWWForm, with real HTTP.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, byte[]>> fields = new List<KeyValuePair<string, byte[]>>();
        readonly List<string[]> files = new List<string[]>();   // file name and mime type, null for plain fields
        readonly string boundary = "----UnityForm" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e) { fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? ""))); files.Add(null); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents));
            files.Add(new[] { fileName ?? "file.dat", mimeType ?? "application/octet-stream" });
        }

        bool Multipart { get { return files.Exists(f => f != null); } }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string> { { "Content-Type", Multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" } };
            }
        }

        public byte[] data
        {
            get
            {
                if (!Multipart)
                {
                    var sb = new StringBuilder();
                    for (int i = 0; i < fields.Count; i++)
                    {
                        if (i > 0) sb.Append('&');
                        sb.Append(Uri.EscapeDataString(fields[i].Key)).Append('=').Append(Uri.EscapeDataString(Encoding.UTF8.GetString(fields[i].Value)));
                    }
                    return Encoding.UTF8.GetBytes(sb.ToString());
                }
                var ms = new MemoryStream();
                for (int i = 0; i < fields.Count; i++)
                {
                    var head = "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + fields[i].Key + "\"";
                    if (files[i] != null) head += "; filename=\"" + files[i][0] + "\"\r\nContent-Type: " + files[i][1];
                    var hb = Encoding.UTF8.GetBytes(head + "\r\n\r\n");
                    ms.Write(hb, 0, hb.Length);
                    ms.Write(fields[i].Value, 0, fields[i].Value.Length);
                    ms.Write(new byte[] { 13, 10 }, 0, 2);
                }
                var end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
                ms.Write(end, 0, end.Length);
                return ms.ToArray();
            }
        }
    }

    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpJob job;

        public WWW(string url) { job = new HttpJob(url, "GET", null, null, 0); }
        public WWW(string url, WWWForm form) { job = new HttpJob(url, "POST", form.data, form.headers, 0); }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) { job = new HttpJob(url, postData == null ? "GET" : "POST", postData, headers, 0); }

        public string url { get { return job.url; } }
        public bool isDone { get { return job.done; } }
        /// <summary>
        /// Both progress values are only 0 or 1 here, while Unity reports the fraction transferred
        /// so far.
        /// </summary>
        public float progress { get { return job.done ? 1f : 0f; } }
        public float uploadProgress { get { return job.done ? 1f : 0f; } }
        public override bool keepWaiting { get { return !job.done; } }

        public string error
        {
            get
            {
                if (!job.done) return null;
                if (job.Error != null) return job.Error;
                return job.Status >= 400 ? job.Status + " " + job.statusText : null;
            }
        }
        public byte[] bytes { get { return job.done ? job.Body : new byte[0]; } }
        public int bytesDownloaded { get { return bytes.Length; } }
        public string text
        {
            get
            {
                if (!job.done) return "";
                var b = job.Body;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }
        public Dictionary<string, string> responseHeaders { get { return job.done ? job.responseHeaders : new Dictionary<string, string>(); } }
        public AssetBundle assetBundle { get { return job.done && error == null ? AssetBundle.LoadFromMemory(job.Body) : null; } }
        /// <summary>
        /// Always a new empty texture in this stub, whatever was downloaded, while Unity decodes
        /// the response body as an image.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(); } }

        /// <summary>
        /// Spaces come out as %20 in this stub, while Unity's EscapeURL writes them as +, so "a b"
        /// gives "a%20b" here and "a+b" in Unity.
        /// </summary>
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
        public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

        public void Dispose() { job.Abort(); }
    }
}
