/*
 * Binds the generic CRUD base to payment DTOs through the payments API client; the base class
 * supplies all the behaviour.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class PaymentsClient : BaseCrudClient<PaymentDto>, IPaymentsClient
{
    public PaymentsClient(IPaymentsApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient,
        tokenProvider)
    {
    }
}
