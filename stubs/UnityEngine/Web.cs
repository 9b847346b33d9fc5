// Stand-in for the Unity engine: WWW and WWWForm over real HTTP; the setting GAME_SERVER sends every URL to this machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task task;
        readonly string method;
        readonly string fields;
        byte[] body;
        string errorText;
        bool reported;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            method = postData == null ? "GET" : "POST";
            fields = postData == null ? "" : Uri.UnescapeDataString(Encoding.UTF8.GetString(postData).TrimEnd('\0').Replace('+', ' '));
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            if (headers != null)
                foreach (var h in headers)
                {
                    if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
                    {
                        if (request.Content != null) { request.Content.Headers.Remove("Content-Type"); request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
                    }
                    else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
            task = Send(request);
        }

        static string Redirect(string url)
        {
            var server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server) || !Uri.TryCreate(url, UriKind.Absolute, out var uri)) return url;
            return server.TrimEnd('/') + uri.PathAndQuery;
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (var response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode) errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                body = new byte[0];
                errorText = "Cannot connect to destination host (" + e.GetType().Name + ")";
            }
        }

        /// <summary>
        /// Blocks until the request ends and prints one www: line per request, giving the method,
        /// the URL, the decoded form fields and either the error or 200. Unity's WWW neither blocks
        /// in these getters nor prints such a line.
        /// </summary>
        internal void Wait()
        {
            task.Wait();
            if (reported) return;
            reported = true;
            Engine.Print("www: {0} {1} {2} -> {3}".Replace("{0}", method).Replace("{1}", url).Replace("{2}", fields).Replace("{3}", errorText ?? "200"));
        }

        public string url { get; private set; }

        public bool isDone { get { return task.IsCompleted; } }

        public string error { get { Wait(); return errorText; } }

        public string text { get { Wait(); return Encoding.UTF8.GetString(body); } }

        public byte[] bytes { get { Wait(); return body; } }

        public Texture2D texture
        {
            get
            {
                Wait();
                var tex = new Texture2D(1, 1) { name = url.Substring(url.LastIndexOf('/') + 1) };
                tex.LoadImage(body);
                return tex;
            }
        }

        /// <summary>
        /// Does nothing here, whereas Unity's Dispose stops the download and frees its data.
        /// </summary>
        public void Dispose() { }
    }
}
