using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for PersonGroupDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IPersonGroupApiClient : IGenericCrudApiClient<PersonGroupDto>
{
}
