/*
 * Exposes working time model templates through the generic CRUD client, passing the template API
 * client and token provider straight to the base class.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class WorkingTimeModelTemplateClient : BaseCrudClient<WorkingTimeModelTemplateDto>, IWorkingTimeModelTemplateClient
{
    public WorkingTimeModelTemplateClient(IWorkingTimeModelTemplateApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
    }
}
