/*
 * Binds BaseCrudClient to ProcessProjectTypeDto over the matching Refit API client and token
 * provider. It declares nothing beyond the forwarding constructor.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;

namespace RenreTra.LocalData.Clients;

public class ProcessProjectTypeClient: BaseCrudClient<ProcessProjectTypeDto>, IProcessProjectTypeClient
{
    public ProcessProjectTypeClient(IProcessProjectTypeApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
    }
}
