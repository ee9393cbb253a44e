/*
 * Binds BaseCrudClient to ProcessBillingCustomerDto over its Refit API client and token provider.
 * It declares no members beyond the constructor that forwards both to the base.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;

namespace RenreTra.LocalData.Clients;

public class ProcessBillingCustomerClient : BaseCrudClient<ProcessBillingCustomerDto>, IProcessBillingCustomerClient
{
    public ProcessBillingCustomerClient(IProcessBillingCustomerApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
    }
}
