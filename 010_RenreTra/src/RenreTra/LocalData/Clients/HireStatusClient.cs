/*
 * Binds the generic CRUD base to hire status DTOs through the hire status API client; the base
 * class supplies all the behaviour.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class HireStatusClient: BaseCrudClient<HireStatusDto>, IHireStatusClient
{
    public HireStatusClient(IHireStatusApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider) { }
}
