using System;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using RenreTra.LocalData.Exceptions;
using RenreTra.LocalData.Interfaces;

namespace IxriNo.DataWarehouse.Models.BelviDor
{
    /// <summary>
    /// Holds the token of one BelviDor connection in memory. The Refit clients take it as bearer
    /// for every call; a call may carry its own token as its BearerToken request option.
    /// </summary>
    public class BelvidorTokenProvider : ITokenProvider
    {
        public string Token { get; private set; }

        public Task<string> GetTokenAsync(HttpRequestMessage httpRequestMessage, CancellationToken cancellationToken)
        {
            if (httpRequestMessage != null && httpRequestMessage.Options.TryGetValue(new HttpRequestOptionsKey<string>("BearerToken"), out var token) && !string.IsNullOrEmpty(token))
            {
                return Task.FromResult(token);
            }
            return Task.FromResult(Token);
        }

        /// <summary>
        /// Throws LoginTokenRequiredException while nobody is signed in.
        /// </summary>
        public Task<string> GetTokenAsync()
        {
            if (string.IsNullOrEmpty(Token))
            {
                throw new LoginTokenRequiredException();
            }
            return Task.FromResult(Token);
        }

        public Task SetTokenAsync(string token)
        {
            Token = token;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Reads a claim from the payload of the token (a JSON web token); null when there is no
        /// token or no such claim.
        /// </summary>
        public string GetClaimFromToken(string key)
        {
            var parts = Token?.Split('.');
            if (parts == null || parts.Length < 2)
            {
                return null;
            }
            var payload = parts[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
            return claims[key]?.ToString();
        }
    }
}
