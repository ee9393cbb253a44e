/*
 * Binds the generic Refit CRUD contract to working-time models, adding no endpoints.
 */
using RenreTra.TransferModels.DTOs;
using Refit;

namespace RenreTra.LocalData.Interfaces.Refit;

public interface IWorkingTimeModelApiClient : IGenericCrudApiClient<WorkingTimeModelDto>
{
}
