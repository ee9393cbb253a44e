// Stand-in for WordPressPCL: client of a site's WordPress REST API (wp/v2) with application-password auth.
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace WordPressPCL
{
    public class WordPressClient
    {
        private static readonly HttpClient Http = new HttpClient();

        /// <param name="wordPressUri">REST root of the site, e.g. https://site.example/wp-json/</param>
        public WordPressClient(string wordPressUri)
        {
            WordPressUri = wordPressUri.EndsWith("/") ? wordPressUri : wordPressUri + "/";
            Auth = new Auth();
            Media = new Media(this);
        }

        public string WordPressUri { get; }

        public Auth Auth { get; }

        public Media Media { get; }

        internal async Task<string> SendAsync(HttpMethod method, string route, string json)
        {
            using (var request = new HttpRequestMessage(method, WordPressUri + route))
            {
                if (Auth.BasicAuthHeader != null)
                {
                    request.Headers.Authorization = Auth.BasicAuthHeader;
                }
                if (json != null)
                {
                    request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                }
                using (var response = await Http.SendAsync(request).ConfigureAwait(false))
                {
                    string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        // This stub throws a plain Exception with the status and body text;
                        // WordPressPCL throws its own WPException carrying the site's error.
                        throw new Exception($"{(int)response.StatusCode} {response.ReasonPhrase}: {text}");
                    }
                    return text;
                }
            }
        }
    }

    public class Auth
    {
        internal AuthenticationHeaderValue BasicAuthHeader { get; private set; }

        /// <summary>Basic auth with a user name and an application password.</summary>
        public void UseBasicAuth(string username, string password)
        {
            BasicAuthHeader = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password)));
        }
    }
}
