/*
 * Binds BaseCrudClient to ProcessPersonCopyDto over its Refit API client and token provider. The
 * base class supplies all behaviour, and no members are added.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;

namespace RenreTra.LocalData.Clients;

public class ProcessPersonCopyClient : BaseCrudClient<ProcessPersonCopyDto>, IProcessPersonCopyClient
{
    public ProcessPersonCopyClient(IProcessPersonCopyApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
    }
}
