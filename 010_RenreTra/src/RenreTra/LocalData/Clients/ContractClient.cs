/*
 * Binds the generic CRUD base to contract DTOs through the contract API client; the base class
 * supplies all the behaviour.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class ContractClient : BaseCrudClient<ContractDto>, IContractClient
{
    public ContractClient(IContractApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
    }
}
