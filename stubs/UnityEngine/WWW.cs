// Stand-in for the Unity engine's WWW download: fetches the address over HTTP on construction and
// waits for it (up to 10 s), so that the download fits the simulated frames; a coroutine that
// yields it goes on once it is done.
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task<byte[]> download;

        public WWW(string url)
        {
            download = Task.Run(async () =>
            {
                using HttpResponseMessage response = await client.GetAsync(url, cancel.Token);
                if (!response.IsSuccessStatusCode) throw new Exception((int)response.StatusCode + " " + response.ReasonPhrase);
                return await response.Content.ReadAsByteArrayAsync(cancel.Token);
            });
            try { download.Wait(10000); } catch (AggregateException) { }
        }

        public bool isDone => download.IsCompleted;
        public bool keepWaiting => !isDone;

        // null while downloading and on success.
        public string error => download.IsFaulted ? download.Exception.GetBaseException().Message
            : download.IsCanceled ? "aborted" : null;

        public byte[] bytes => download.IsCompletedSuccessfully ? download.Result : new byte[0];

        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        public void Dispose() { cancel.Cancel(); }
    }
}
