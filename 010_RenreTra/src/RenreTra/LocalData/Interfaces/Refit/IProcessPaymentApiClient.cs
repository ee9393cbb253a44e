using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for ProcessPaymentDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IProcessPaymentApiClient : IGenericCrudApiClient<ProcessPaymentDto>
{
}
