using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for HolidayDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IHolidayApiClient : IGenericCrudApiClient<HolidayDto>
{
}
