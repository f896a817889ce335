// Stand-in for the Unity engine: WWW, real HTTP through one shared HttpClient. The request starts in the
// constructor and EngineHost.TrackRequest makes the next frame wait for it; "file://" URLs read a local file.
// This machine reaches only itself: a URL on another host fails as an unreachable host does, unless a
// stand-in answers for that host through OffsiteUrl (the Facebook stand-in serves its users' pictures so).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        readonly Task task;
        byte[] data;
        string failure;
        Texture2D tex;

        /// <summary>For a URL on a host other than this machine: the URL on this machine that answers for it, or null.</summary>
        public static Func<Uri, string> OffsiteUrl;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            task = Task.Run(() => Fetch(url, postData, headers));
            EngineHost.TrackRequest(task);
        }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    data = File.ReadAllBytes(new Uri(url).LocalPath);
                    return;
                }
                Uri uri = new Uri(url);
                if (!uri.IsLoopback)
                {
                    string local = OffsiteUrl == null ? null : OffsiteUrl(uri);
                    if (local == null) throw new HttpRequestException("Could not resolve host: " + uri.Host);
                    url = local;
                }
                using HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (request.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            request.Content.Headers.Remove(h.Key);
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                        else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                using HttpResponseMessage response = await client.SendAsync(request).ConfigureAwait(false);
                data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                data = new byte[0];
                failure = e.Message;
            }
        }

        public string url { get; }

        public bool isDone { get { return task.IsCompleted; } }

        public override bool keepWaiting { get { return !isDone; } }

        public float progress { get { return isDone ? 1f : 0f; } }

        /// <summary>Null on success; the status line ("404 Not Found") or the connection failure's message otherwise.</summary>
        public string error { get { return isDone ? failure : null; } }

        public byte[] bytes { get { return isDone ? data ?? new byte[0] : new byte[0]; } }

        public string text
        {
            get
            {
                byte[] b = bytes;
                int skip = b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(b, skip, b.Length - skip);
            }
        }

        /// <summary>A blank texture named after the URL, sized (and filled) from the bytes when they are a PNG.</summary>
        public Texture2D texture
        {
            get
            {
                if (!isDone) return new Texture2D(8, 8) { name = url };
                if (tex == null)
                {
                    tex = new Texture2D(8, 8) { name = url };
                    tex.LoadImage(bytes);
                }
                return tex;
            }
        }

        public void Dispose() { }
    }
}
