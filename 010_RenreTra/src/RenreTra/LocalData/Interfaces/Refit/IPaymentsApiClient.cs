using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for PaymentDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IPaymentsApiClient : IGenericCrudApiClient<PaymentDto>
{
}
