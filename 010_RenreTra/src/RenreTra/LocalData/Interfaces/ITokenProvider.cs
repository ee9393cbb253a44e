/*
 * Holds the bearer token: Token reads it directly, two GetTokenAsync overloads fetch it,
 * SetTokenAsync replaces it, and GetClaimFromToken reads one claim by key.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces;

public interface ITokenProvider
{
  string Token { get; }
  Task<string> GetTokenAsync(HttpRequestMessage httpRequestMessage, CancellationToken cancellationToken);
  Task<string> GetTokenAsync();
  Task SetTokenAsync(string token);
  string GetClaimFromToken(string key);
}
