// Stand-in for Unity's WWW and WWWForm: real HTTP (System.Net.Http) and real file reads
// (file:// URLs and plain paths). UnityHost waits for requests in flight before each frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        internal static readonly List<WWW> inFlight = new List<WWW>();

        readonly Task task;
        byte[] _bytes = new byte[0];
        string _error;

        public string url { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; }

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            responseHeaders = new Dictionary<string, string>();
            lock (inFlight) inFlight.Add(this);
            task = Task.Run(() => Fetch(postData, headers)).ContinueWith(t => { lock (inFlight) inFlight.Remove(this); });
        }

        void Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (!url.StartsWith("http://") && !url.StartsWith("https://"))
                {
                    string path = url.StartsWith("file://") ? new Uri(url).LocalPath : url;
                    _bytes = File.ReadAllBytes(path);
                    return;
                }
                var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (var kv in headers)
                        if (!req.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && req.Content != null)
                        {
                            req.Content.Headers.Remove(kv.Key);
                            req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                        }
                using (var resp = client.Send(req))
                {
                    _bytes = resp.Content.ReadAsByteArrayAsync().Result;
                    foreach (var h in resp.Headers.Concat(resp.Content.Headers))
                        responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                    responseHeaders["STATUS"] = "HTTP/1.1 " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    if (!resp.IsSuccessStatusCode) _error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                _error = (e.InnerException ?? e).Message;
            }
        }

        /// <summary>Stand-in API: blocks until every request in flight has answered.</summary>
        internal static void WaitAll()
        {
            Task[] tasks;
            lock (inFlight) tasks = inFlight.Select(w => w.task).ToArray();
            Task.WaitAll(tasks, TimeSpan.FromSeconds(60));
        }

        public bool isDone { get { return task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { task.Wait(); return _error; } }
        /// <summary>
        /// Waits here for the request to finish; Unity's WWW does not block and gives no data until
        /// isDone.
        /// </summary>
        public byte[] bytes { get { task.Wait(); return _bytes; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public AssetBundle assetBundle { get { return AssetBundle.LoadFromMemory(bytes); } }
        /// <summary>
        /// Does nothing, so the request still runs to its end, whereas Unity's Dispose stops it.
        /// </summary>
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        /// <summary>
        /// Fields are only collected; unlike Unity's WWWForm, this stub has no data or headers
        /// members, so nothing can read the form back to post it.
        /// </summary>
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }
}
