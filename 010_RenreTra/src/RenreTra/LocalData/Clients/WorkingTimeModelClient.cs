/*
 * Provides working time models with the inherited CRUD and search operations; the constructor only
 * forwards its API client and token provider.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class WorkingTimeModelClient : BaseCrudClient<WorkingTimeModelDto>, IWorkingTimeModelClient
{
    public WorkingTimeModelClient(IWorkingTimeModelApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
    }
}
