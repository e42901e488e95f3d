// Stand-in for Unity's UnityEngine.WWW and WWWForm (engine stand-in): real HTTP requests over HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    // Runs the request on a worker thread; the result is published on the game thread between frames
    // (through EngineHost.Post), so isDone never flips in the middle of a frame.
    public class WWW : IDisposable
    {
        // Requests not answered yet (EngineHost.RequestsInFlight).
        internal static int s_inFlight;
        private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        private readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        private byte[] m_bytes = Array.Empty<byte>();
        private Texture2D m_texture;
        private AssetBundle m_assetBundle;

        public string url { get; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        /// <summary>
        /// Unity's WWW reports fractional progress while downloading; here it stays 0 until the
        /// posted result sets isDone, then jumps to 1.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public byte[] bytes => m_bytes;
        public string text => Encoding.UTF8.GetString(m_bytes);

        // The downloaded image as a blank texture of the image's size (there is no renderer to decode into).
        public Texture2D texture
        {
            get
            {
                if (m_texture == null)
                {
                    m_texture = ImageSize.TryRead(m_bytes, out int w, out int h) ? new Texture2D(w, h) : new Texture2D(8, 8);
                    m_texture.name = Path.GetFileNameWithoutExtension(url);
                }
                return m_texture;
            }
        }

        // A stand-in bundle; it holds no assets.
        public AssetBundle assetBundle => isDone && error == null ? (m_assetBundle ??= new AssetBundle()) : null;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var token = m_cancel.Token;
            Interlocked.Increment(ref s_inFlight);
            Task.Run(async () =>
            {
                byte[] body = null;
                string err = null;
                try
                {
                    body = await Fetch(url, postData, headers, token).ConfigureAwait(false);
                }
                catch (HttpFailure e) { body = e.Body; err = e.Message; }
                catch (OperationCanceledException) when (token.IsCancellationRequested) { Interlocked.Decrement(ref s_inFlight); return; }
                catch (Exception e) { err = e is TaskCanceledException ? "Request timeout" : e.Message; }
                Interlocked.Decrement(ref s_inFlight);
                EngineHost.Post(() =>
                {
                    if (token.IsCancellationRequested) return;
                    m_bytes = body ?? Array.Empty<byte>();
                    error = err;
                    isDone = true;
                });
            });
        }

        private static async Task<byte[]> Fetch(string url, byte[] postData, Dictionary<string, string> headers, CancellationToken token)
        {
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                string path = url.Substring(5);
                while (path.StartsWith("//")) path = path.Substring(1);
                if (!File.Exists(path)) throw new HttpFailure("Couldn't open file " + path, null);
                return await File.ReadAllBytesAsync(path, token).ConfigureAwait(false);
            }
            using var req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null) req.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (var kv in headers)
                {
                    if (!req.Headers.TryAddWithoutValidation(kv.Key, kv.Value) && req.Content != null)
                        req.Content.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                }
            using var resp = await s_client.SendAsync(req, token).ConfigureAwait(false);
            byte[] body = await resp.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
            if (!resp.IsSuccessStatusCode)
                throw new HttpFailure((int)resp.StatusCode + " " + resp.ReasonPhrase, body);
            return body;
        }

        private sealed class HttpFailure : Exception
        {
            public byte[] Body { get; }
            public HttpFailure(string message, byte[] body) : base(message) { Body = body; }
        }

        // Abandons a request still running; its result is dropped.
        public void Dispose()
        {
            if (!isDone) m_cancel.Cancel();
        }
    }

    // Form fields sent url-encoded, as Unity does for a form without binary data.
    public class WWWForm
    {
        private readonly StringBuilder m_body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (m_body.Length > 0) m_body.Append('&');
            m_body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? string.Empty));
        }

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));

        public byte[] data => Encoding.UTF8.GetBytes(m_body.ToString());

        public Dictionary<string, string> headers =>
            new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };
    }
}
