using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for BookEntryDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IBookEntryApiClient : IGenericCrudApiClient<BookEntryDto>
{
}
