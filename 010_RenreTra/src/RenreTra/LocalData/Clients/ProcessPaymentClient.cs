/*
 * Binds BaseCrudClient to ProcessPaymentDto over the process-payment Refit API client, forwarding
 * both dependencies unchanged to the base.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;

namespace RenreTra.LocalData.Clients;

public class ProcessPaymentClient : BaseCrudClient<ProcessPaymentDto>, IProcessPaymentClient
{
    public ProcessPaymentClient(IProcessPaymentApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
    }
}
