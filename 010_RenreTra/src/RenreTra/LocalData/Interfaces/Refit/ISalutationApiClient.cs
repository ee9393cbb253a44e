using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for SalutationDto; every call comes from the generic CRUD contract.
/// </summary>
public interface ISalutationApiClient : IGenericCrudApiClient<SalutationDto>
{
}
