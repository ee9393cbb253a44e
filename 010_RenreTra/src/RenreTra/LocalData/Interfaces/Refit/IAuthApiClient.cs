/*
 * Refit client for the session lifecycle. LoginAsync posts credentials without any Authorization
 * header. Logout and the token check both carry a bearer token, so they only work once a token has
 * been obtained.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses;
using Refit;
using System.Net.Http;
using System.Threading.Tasks;

namespace RenreTra.LocalData.Interfaces.Refit {

  public interface IAuthApiClient {

    [Post("/Login")]
    Task<ApiResponse<LoginResponse>> LoginAsync([Body] LoginRequest loginRequest);

    [Post("/Logout")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<HttpResponseMessage>> LogoutAsync(
      [Property("BearerToken")] string bearerToken);

    [Get("/token")]
    [Headers("Authorization: Bearer")]
    Task<ApiResponse<HttpResponseMessage>> CheckTokenAsync(
      [Property("BearerToken")] string bearerToken);
  }
}
