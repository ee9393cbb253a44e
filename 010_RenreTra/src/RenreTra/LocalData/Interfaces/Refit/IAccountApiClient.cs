using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for AccountDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IAccountApiClient : IGenericCrudApiClient<AccountDto>
{
}
