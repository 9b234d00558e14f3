// Stands in for the Unity engine's WWW: file:// URLs are read at once, http(s) ones fetched in the background.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Only isDone, bytes and error exist; Unity's WWW also has text, texture, progress and
    /// Dispose.
    /// </summary>
    public class WWW : IStubYield
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<(byte[], string)> task;


        public WWW(string url)
        {
            task = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Task.FromResult(ReadFile(url)) : Task.Run(() => Fetch(url));
        }

        static (byte[], string) ReadFile(string url)
        {
            try { return (File.ReadAllBytes(new Uri(url).LocalPath), null); }
            catch (Exception e) { return (new byte[0], e.Message); }
        }

        static async Task<(byte[], string)> Fetch(string url)
        {
            try
            {
                using var response = await client.GetAsync(url);
                byte[] body = await response.Content.ReadAsByteArrayAsync();
                return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
            }
            catch (Exception e) { return (new byte[0], e.Message); }
        }

        public bool isDone => task.IsCompleted;
        bool IStubYield.Done => isDone;
        public byte[] bytes => isDone ? task.Result.Item1 : new byte[0];
        public string error => isDone ? task.Result.Item2 : null;
    }
}
