/*
 * Binds the generic Refit CRUD contract to working-time model templates, adding no endpoints.
 */
using RenreTra.TransferModels.DTOs;
using Refit;

namespace RenreTra.LocalData.Interfaces.Refit;

public interface IWorkingTimeModelTemplateApiClient : IGenericCrudApiClient<WorkingTimeModelTemplateDto>
{
}
