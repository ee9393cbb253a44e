/*
 * Binds BaseCrudClient to ProcessProjectDeliveryDayTemplateDto over the matching Refit API client
 * and token provider. The constructor only forwards both dependencies, and no further members are
 * added.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;

namespace RenreTra.LocalData.Clients;

public class ProcessProjectDeliveryDayTemplateClient: BaseCrudClient<ProcessProjectDeliveryDayTemplateDto>, IProcessProjectDeliveryDayTemplateClient
{
    public ProcessProjectDeliveryDayTemplateClient(IProcessProjectDeliveryDayTemplateApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
    }
}
