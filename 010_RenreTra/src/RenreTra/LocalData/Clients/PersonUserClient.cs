using Refit;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.DTOs;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Bases;

namespace RenreTra.LocalData.Clients
{
    /// <inheritdoc cref="RenreTra.LocalData.Interfaces.IPersonUserClient"/>
    /// <summary>
    /// Represents a client for interacting with person user-related operations.
    /// </summary>
    /// <remarks>Use this client to manage and retrieve information about person users by calling its
    /// methods.</remarks>
    public class PersonUserClient : BaseCrudClient<PersonUserDto>, IPersonUserClient
    {
        /// <summary>
        /// The same instance given to the base class, kept typed as IPersonUserApiClient so the
        /// rights-check endpoint is reachable.
        /// </summary>
        private readonly IPersonUserApiClient _apiClient;

        /// <inheritdoc cref="RenreTra.LocalData.Interfaces.IPersonUserClient"/>
        /// <summary>
        /// Initializes a new instance of the PersonUserClient class with the specified API client.
        /// </summary>
        /// <param name="apiClient">The API client used to interact with person user-related endpoints.</param>
        /// <param name="tokenProvider">Provider for authentication tokens required for API requests.</param>
        public PersonUserClient(IPersonUserApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
        {
            // Stored alongside the base reference so both CRUD calls and user-specific calls use
            // one API client.
            _apiClient = apiClient;
        }

        
        /// <inheritdoc cref="RenreTra.LocalData.Interfaces.IPersonUserClient"/>
        public async Task<bool> ProoveUserRightsAsync(ProoveUserRightsRequest request)
        {
            // This method takes no cancellation token, so a rights check cannot be cancelled by
            // the caller. The Content of the response is returned without checking the status
            // code.
            var response = await _apiClient.ProoveUserRightsAsync(request, await tokenProvider.GetTokenAsync()).ConfigureAwait(false);
            return response.Content;
        }
    }
}
