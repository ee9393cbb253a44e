/*
 * Typed client for AccountDto records that adds nothing of its own. It only passes the injected
 * API client and token provider to BaseCrudClient.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients
{
    public class AccountClient : BaseCrudClient<AccountDto>, IAccountClient
    {
        public AccountClient(IAccountApiClient apiClient, ITokenProvider tokenProvider)
        : base(
              apiClient,
              tokenProvider)
        {
        }
    }
}
