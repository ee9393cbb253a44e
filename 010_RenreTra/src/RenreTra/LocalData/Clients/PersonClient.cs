using Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.LocalData.Interfaces;

namespace RenreTra.LocalData.Clients;

/// <summary>
/// Client for contact persons and company addresses. It adds create and lookup calls on top of the
/// inherited CRUD operations, and each call fetches a fresh token from the token provider.
/// </summary>
public class PersonClient : BaseCrudClient<PersonDto>, IPersonClient
{
    /// <summary>
    /// Local instance of the REST client interface for performing person-related operations.
    /// </summary>
    private IPersonApiClient _personApiClient;  

    /// <summary>
    /// Initializes a new instance of the PersonClient class with the specified API client.
    /// </summary>
    /// <param name="apiClient">The Refit client interface used to interact with the person API.</param>
    /// <param name="tokenProvider">Provider for authentication tokens required for API requests.</param>
    public PersonClient(IPersonApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
        // The same instance is kept typed as IPersonApiClient so that person-specific endpoints
        // are reachable beyond the base CRUD interface.
        _personApiClient = apiClient;
    }

    /// <summary>
    /// Creates a new contact person
    /// </summary>
    /// <param name="cancellationToken">Token to cancel the operation if needed</param>
    /// <returns>Returns the content of the API response containing the created Person</returns>
    /// <exception cref="HttpRequestException">Thrown when there is a network-related error during the API request</exception>
    public async Task<PersonDto> CreateContactAsync(CreateContactRequest request, CancellationToken cancellationToken = default)
    {
        // The token is awaited before the request is sent, so a failing token provider means no
        // request is made. The response content is returned as is, without checking the status
        // code.
        var response = await _personApiClient.CreateContactAsync(request, await tokenProvider.GetTokenAsync(), cancellationToken).ConfigureAwait(false);
        return response.Content;
    }

    /// <summary>
    /// Creates a new company address
    /// </summary>
    /// <param name="cancellationToken">Token to cancel the operation if needed</param>
    /// <returns>Returns the content of the API response containing the created Person</returns>
    /// <exception cref="HttpRequestException">Thrown when there is a network-related error during the API request</exception>
    public async Task<PersonDto> CreateCompanyAddressAsync(CreateCompanyAddressRequest request, CancellationToken cancellationToken = default)
    {
        // Same pattern as contact creation: the token is fetched first and the content is returned
        // whatever the status code is.
        var response = await _personApiClient.CreateCompanyAddressAsync(request, await tokenProvider.GetTokenAsync(), cancellationToken).ConfigureAwait(false);
        return response.Content;
    }

    /// <summary>
    /// Asynchronously retrieves a customer number for the specified person type from the underlying API client.
    /// </summary>
    /// <remarks>If the operation is canceled via <paramref name="cancellationToken"/>, a <see
    /// cref="TaskCanceledException"/> will be thrown.</remarks>
    /// <param name="personType">The type of person for whom the customer number is to be retrieved.</param>
    /// <param name="cancellationToken">A token to monitor for cancellation requests. The default value is None.</param>
    /// <returns>A task that represents the asynchronous operation. The task result contains the customer number as a string if
    /// the request succeeds; otherwise, returns the raw response content.</returns>
    public async Task<string?> GetPersonNumberAsync(string personType, CancellationToken cancellationToken = default) 
    {
        // The token is awaited inline, so it is resolved before the API call starts.
        var response = await _personApiClient.GetCustomerNumberAsync(
            personType,
            await tokenProvider.GetTokenAsync(),
            cancellationToken
        ).ConfigureAwait(false);

        // A successful response carries the number as a JSON string, so stripping the quotes turns
        // "\"K1001\"" into "K1001". A failed response returns its content unchanged, so callers
        // cannot tell an error body from a number by type alone.
        return response.IsSuccessStatusCode ? response.Content.Replace("\"", "") : response.Content;
    }

    /// <summary>
    /// Gets the other persons
    /// </summary>
    /// <param name="cancellationToken">Token to cancel the operation if needed</param>
    /// <returns>Returns the content of the API response containing the Persons</returns>
    /// <exception cref="HttpRequestException">Thrown when there is a network-related error during the API request</exception>
    public async Task<List<PersonDto>> GetBelvidorOthersPersonsAsync(CancellationToken cancellationToken = default)
    {
        // The content is returned without a status check.
        var response = await _personApiClient.GetBelvidorOthersPersonsAsync(await tokenProvider.GetTokenAsync(), cancellationToken).ConfigureAwait(false);
        return response.Content;
    }
}
