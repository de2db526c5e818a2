using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Installer.NET
{
    static class HttpClientHelper
    {
        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Tries the GET up to retryCount times and then calls back once: with the body, or with
        /// "" when every try failed. Nothing is thrown to the caller. The callback may run on a
        /// thread-pool thread, so a caller that touches the window goes through its Dispatcher.
        /// </summary>
        public static async Task Get(string url, Action<string> callback, int retryCount)
        {
            string result = "";
            for (int i = 0; i < retryCount; i++)
            {
                try
                {
                    result = await client.GetStringAsync(url).ConfigureAwait(false);
                    break;
                }
                catch (Exception)
                {
                    // Try again.
                }
            }
            callback.Invoke(result);
        }
    }
}
