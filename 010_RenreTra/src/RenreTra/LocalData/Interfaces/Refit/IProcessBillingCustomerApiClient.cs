using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces.Refit;

/// <summary>
/// Refit client for ProcessBillingCustomerDto; every call comes from the generic CRUD contract.
/// </summary>
public interface IProcessBillingCustomerApiClient : IGenericCrudApiClient<ProcessBillingCustomerDto>
{
}
