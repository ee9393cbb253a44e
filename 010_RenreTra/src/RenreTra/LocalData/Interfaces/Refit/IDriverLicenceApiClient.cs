using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for DriverLicenceDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IDriverLicenceApiClient : IGenericCrudApiClient<DriverLicenceDto>
{
}
