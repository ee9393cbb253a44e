// Stand-in for WooCommerceNET: the REST connection to a shop's wc/v3 API (Basic auth over https, OAuth 1.0a over http).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace WooCommerceNET
{
    public class RestAPI
    {
        private static readonly HttpClient Http = new HttpClient();

        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            Culture = CultureInfo.InvariantCulture,
        };

        /// <param name="url">API root, e.g. https://shop.example/wp-json/wc/v3/</param>
        public RestAPI(string url, string key, string secret)
        {
            Url = url.EndsWith("/") ? url : url + "/";
            Key = key;
            Secret = secret;
        }

        public string Url { get; }

        public string Key { get; }

        public string Secret { get; }

        internal string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, JsonSettings);
        }

        internal T Deserialize<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, JsonSettings);
        }

        /// <summary>
        /// Sends one request to endpoint (relative to the API root) and returns the response body;
        /// a non-success status throws with the shop's error text.
        /// </summary>
        internal async Task<string> SendAsync(HttpMethod method, string endpoint, Dictionary<string, string> parameters, object body)
        {
            var query = new SortedDictionary<string, string>(StringComparer.Ordinal);
            if (parameters != null)
            {
                foreach (var p in parameters) query[p.Key] = p.Value;
            }

            string baseUrl = Url + endpoint;
            bool https = baseUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
            if (!https)
            {
                AddOAuthParameters(method, baseUrl, query);
            }

            string uri = query.Count == 0 ? baseUrl : baseUrl + "?" + string.Join("&", query.Select(p => Encode(p.Key) + "=" + Encode(p.Value)));
            using (var request = new HttpRequestMessage(method, uri))
            {
                // This stub always sends the key and secret as Basic auth over https;
                // WooCommerceNET can also pass them in the query string instead.
                if (https)
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(Key + ":" + Secret)));
                }
                if (body != null)
                {
                    request.Content = new StringContent(Serialize(body), Encoding.UTF8, "application/json");
                }
                using (var response = await Http.SendAsync(request).ConfigureAwait(false))
                {
                    string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new Exception($"{(int)response.StatusCode} {response.ReasonPhrase}: {text}");
                    }
                    return text;
                }
            }
        }

        /// <summary>One-legged OAuth 1.0a (HMAC-SHA256), which WooCommerce requires over plain http.</summary>
        private void AddOAuthParameters(HttpMethod method, string baseUrl, SortedDictionary<string, string> query)
        {
            query["oauth_consumer_key"] = Key;
            query["oauth_nonce"] = Guid.NewGuid().ToString("N");
            query["oauth_signature_method"] = "HMAC-SHA256";
            query["oauth_timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString(CultureInfo.InvariantCulture);
            string parameterString = string.Join("&", query.Select(p => Encode(p.Key) + "=" + Encode(p.Value)));
            string baseString = method.Method.ToUpperInvariant() + "&" + Encode(baseUrl) + "&" + Encode(parameterString);
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(Secret + "&")))
            {
                query["oauth_signature"] = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(baseString)));
            }
        }

        private static string Encode(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }
    }
}
