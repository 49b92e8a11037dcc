// Stand-in for UnityEngine.WWW (Unity is not here): an HTTP GET through HttpClient on a background task; a
// coroutine may yield it until isDone; error is null on success, else the reason.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        volatile bool done;

        public WWW(string url)
        {
            Task.Run(() => Get(url));
        }

        public bool isDone
        {
            get { return done; }
        }

        public string error { get; private set; }

        async Task Get(string url)
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(url))
                {
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            done = true;
        }
    }
}
