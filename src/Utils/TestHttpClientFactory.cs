/*
 * Hands out one lazily created HttpClient and ignores the requested name, so every caller shares
 * the same instance.
 */
using System.Net.Http;

namespace Prireto.Common.Core.Utils
{
    public class TestHttpClientFactory : IHttpClientFactory
    {
        private HttpClient _httpClient;

        public HttpClient CreateClient(string name)
        {
            if (_httpClient != null)
            {
                return _httpClient;
            }

            _httpClient = new HttpClient();
            return _httpClient;
        }
    }
}
