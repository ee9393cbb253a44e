/*
 * Wraps the authentication API and keeps the token provider in step with it. A successful login
 * stores the returned token, logout sends the current token and then clears it, and a token check
 * clears it when the server does not answer 200 OK. IsAuthenticated reads only the provider's
 * in-memory Token, so it shows whatever the last of these calls left there.
 */
using RenreTra.LocalData.Exceptions;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.Enum;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses;

namespace RenreTra.LocalData.Clients;

public class AuthClient
{
    private readonly IAuthApiClient _authApiClient;
    private readonly ITokenProvider _tokenProvider;

    /// <summary>
    /// False when the provider is null or its token is null or empty; no server call is made.
    /// </summary>
    public bool IsAuthenticated =>
        !string.IsNullOrEmpty(_tokenProvider?.Token);

    public AuthClient(IAuthApiClient authApiClient,
        ITokenProvider tokenProvider)
    {
        _authApiClient = authApiClient;
        _tokenProvider = tokenProvider;
    }

    public async Task<LoginResponse> LoginAsync(string username,
        string password,
        string? tenantId = null)
    {
        var request = new LoginRequest(username, password, tenantId);
        var response = await _authApiClient.LoginAsync(request);

        // The token is stored only after an HTTP success, and then only if the status is Success
        // or a non-empty token came back; e.g. a 200 reply with another status but a token still
        // stores it.
        if (response.IsSuccessStatusCode &&
            (response.Content?.Status == LoginResultStatus.Success ||
             !string.IsNullOrEmpty(response.Content?.Token)))
        {
            await _tokenProvider.SetTokenAsync(response.Content?.Token);
        }

        // On a failed call the error body is read as a login response, so callers still get a
        // status to show (Refit's Error is the base exception; the body reader sits on ApiException).
        return response.Content ?? await (response.Error as Refit.ApiException)?.GetContentAsAsync<LoginResponse>();
    }

    public async Task LogoutAsync()
    {
        try
        {
            var token = await _tokenProvider.GetTokenAsync();
            await _authApiClient.LogoutAsync(token);
            // Clearing runs after the server logout call, so if that call throws, the stored token
            // stays.
            await _tokenProvider.SetTokenAsync(null);
        }
        catch (LoginTokenRequiredException)
        {
                
        }
    }

    public async Task<bool> CheckTokenAsync()
    {
        try
        {
            var token = await _tokenProvider.GetTokenAsync();
            var result = await _authApiClient.CheckTokenAsync(token);
            // Any status other than 200 clears the stored token, other 2xx codes such as 204
            // included; caught exceptions return false but leave the token untouched.
            if (result.StatusCode != System.Net.HttpStatusCode.OK)
                await _tokenProvider.SetTokenAsync(null);
            return result.StatusCode == System.Net.HttpStatusCode.OK;
        }
        catch (LoginTokenRequiredException)
        {
            return false;
        }
        catch (Refit.ApiException ex)
        {
            ex.ToString();
            return false;
        }
        catch (Exception exception)
        {
            exception.ToString();
            return false;
        }
    }
}
