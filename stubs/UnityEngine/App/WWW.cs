// Stand-in for Unity's engine (UnityEngine.dll): WWW loading http(s) through .NET, or file:// and plain paths from disk, on a worker thread
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        volatile bool done;
        byte[] data = new byte[0];
        string errorText;
        AssetBundle bundle;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Task.Run(() => Load(postData, headers));
        }

        public string url { get; private set; }

        public bool isDone { get { return done; } }

        public float progress { get { return done ? 1f : 0f; } }

        public string error { get { return done ? errorText : null; } }

        public byte[] bytes { get { return done ? data : new byte[0]; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        // A new texture each call; data that is no image gives Unity's 8x8 placeholder.
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                return tex.LoadImage(bytes) ? tex : new Texture2D(8, 8);
            }
        }

        // A blank clip named after the file (the stand-in plays no sound); null when the load failed.
        public AudioClip GetAudioClip(bool threeD)
        {
            return done && errorText == null ? new AudioClip { name = System.IO.Path.GetFileNameWithoutExtension(url) } : null;
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && done && errorText == null)
                    bundle = AssetBundle.LoadFromMemory(data);
                return bundle;
            }
        }

        public override bool keepWaiting { get { return !done; } }

        public void Dispose()
        {
            cancel.Cancel();
        }

        public static string EscapeURL(string s)
        {
            return Regex.Replace(Uri.EscapeDataString(s), "%[0-9A-F]{2}", m => m.Value.ToLowerInvariant()).Replace("%20", "+");
        }

        void Load(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                string path = LocalPath(url);
                if (path != null)
                {
                    if (File.Exists(path))
                        data = File.ReadAllBytes(path);
                    else
                        errorText = "Couldn't open file " + path;
                }
                else
                {
                    HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        foreach (KeyValuePair<string, string> header in headers)
                        {
                            if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value))
                                request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    using (HttpResponseMessage response = client.SendAsync(request, cancel.Token).Result)
                    {
                        data = response.Content.ReadAsByteArrayAsync().Result;
                        if (!response.IsSuccessStatusCode)
                            errorText = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                errorText = e.GetBaseException().Message;
            }
            done = true;
        }

        // file:// URLs and rooted paths are read from disk; null means the URL goes over HTTP.
        static string LocalPath(string url)
        {
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                string path = Uri.UnescapeDataString(url.Substring(5)).TrimStart('/');
                return Path.IsPathRooted(path) ? path : "/" + path;
            }
            return Path.IsPathRooted(url) ? url : null;
        }
    }
}
