/*
 * Binds the generic CRUD base to cost center DTOs through the cost center API client; the base
 * class supplies all the behaviour.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class CostCenterClient : BaseCrudClient<CostCenterDto>, ICostCenterClient
{
    public CostCenterClient(ICostCenterApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient,
        tokenProvider)
    {
    }
}
