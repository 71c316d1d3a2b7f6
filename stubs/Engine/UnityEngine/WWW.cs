// Stand-in for the engine's WWW and WWWForm: fetches http(s)://, file:// and jar:file:// (the app's own
// archive, whose assets/ is the StreamingAssets folder) on a background task; yield it to wait.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// This stub's WWWForm has no members. Unity's WWWForm has AddField and AddBinaryData to build
    /// a form, plus data and headers properties that WWW sends, so a form here can hold no fields.
    /// </summary>
    public sealed class WWWForm
    {
    }

    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();

        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private byte[] _bytes = new byte[0];
        private string _error;
        private long _received;
        private long _length = -1;
        private volatile bool _done;

        public WWW(string url) : this(url, null, null)
        {
        }

        // A form that nothing has added fields to: an empty url-encoded POST.
        public WWW(string url, WWWForm form)
            : this(url, new byte[0], new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } })
        {
        }

        // postData null: GET with the headers; otherwise POST.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            responseHeaders = new Dictionary<string, string>();
            Task.Run(() => Fetch(postData, headers));
        }

        public string url { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; }

        public bool isDone
        {
            get { return _done; }
        }

        public float progress
        {
            get { return _done ? 1f : _length > 0 ? (float)Interlocked.Read(ref _received) / _length : 0f; }
        }

        public string error
        {
            get { return _done ? _error : null; }
        }

        public byte[] bytes
        {
            get { return _done ? _bytes : new byte[0]; }
        }

        public string text
        {
            get
            {
                using (var reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
                    return reader.ReadToEnd();
            }
        }

        // A new texture made from the downloaded image on every read, as the engine does.
        public Texture2D texture
        {
            get { return new Texture2D(bytes) { name = url }; }
        }

        // Null unless the data is an asset bundle (it starts with the bundle signature).
        public AssetBundle assetBundle
        {
            get
            {
                var data = bytes;
                return data.Length >= 7 && Encoding.ASCII.GetString(data, 0, 7) == "UnityFS" ? new AssetBundle { name = url } : null;
            }
        }

        public override bool keepWaiting
        {
            get { return !_done; }
        }

        // The engine keeps bundles fetched this way in a cache by version; the stand-in fetches them.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        // Replaces the texture's contents with the downloaded image, as the engine does.
        public void LoadImageIntoTexture(Texture2D texture)
        {
            texture.LoadImage(bytes);
        }

        public void Dispose()
        {
            _cancel.Cancel();
            _bytes = new byte[0];
        }

        private async Task Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                    await FetchHttp(postData, headers);
                else if (url.StartsWith("jar:file://", StringComparison.OrdinalIgnoreCase))
                    ReadFile(ArchiveEntryPath(url.Substring("jar:file://".Length)));
                else if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                    ReadFile(url.Substring("file://".Length));
                else
                    _error = "Unsupported URL: " + url;
            }
            catch (OperationCanceledException)
            {
                _error = "Aborted";
            }
            catch (HttpRequestException)
            {
                _error = "Cannot connect to destination host";
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            _done = true;
        }

        private async Task FetchHttp(byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            if (postData != null)
                request.Content = new ByteArrayContent(postData);
            if (headers != null)
                foreach (var header in headers)
                    if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);

            using (var response = await Client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, _cancel.Token))
            {
                var received = new Dictionary<string, string>();
                received["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                foreach (var header in response.Headers)
                    received[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                foreach (var header in response.Content.Headers)
                    received[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                responseHeaders = received;
                _length = response.Content.Headers.ContentLength ?? -1;

                var body = new MemoryStream();
                using (var stream = await response.Content.ReadAsStreamAsync())
                {
                    var buffer = new byte[16384];
                    int read;
                    while ((read = await stream.ReadAsync(buffer, 0, buffer.Length, _cancel.Token)) > 0)
                    {
                        body.Write(buffer, 0, read);
                        Interlocked.Add(ref _received, read);
                    }
                }
                _bytes = body.ToArray();
                // The engine leaves redirects and 304 without an error; from 400 on, the error is the status.
                if ((int)response.StatusCode >= 400)
                    _error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
        }

        private void ReadFile(string path)
        {
            if (path == null || !File.Exists(path))
                _error = "Couldn't open file " + path;
            else
                _bytes = File.ReadAllBytes(path);
        }

        // "archive!/assets/entry": the app's own archive (Application.dataPath) holds StreamingAssets under assets/.
        private static string ArchiveEntryPath(string location)
        {
            int bang = location.IndexOf("!/", StringComparison.Ordinal);
            if (bang < 0 || location.Substring(0, bang) != Application.dataPath)
                return null;
            string entry = location.Substring(bang + 2);
            if (!entry.StartsWith("assets/", StringComparison.Ordinal))
                return null;
            return Path.Combine(EngineHost.StreamingAssetsFolder, entry.Substring("assets/".Length));
        }
    }
}
