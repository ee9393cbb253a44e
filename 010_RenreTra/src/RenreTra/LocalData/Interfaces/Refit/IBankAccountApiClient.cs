using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for BankAccountDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IBankAccountApiClient : IGenericCrudApiClient<BankAccountDto>
{
}
