/*
 * Binds the generic CRUD base to bank account DTOs through the bank account API client; the base
 * class supplies all the behaviour.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class BankAccountClient: BaseCrudClient<BankAccountDto>, IBankAccountClient
{
    public BankAccountClient(IBankAccountApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider) { }
}
