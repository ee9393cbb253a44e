/*
 * Local CRUD client for ProcessBillingCustomerDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IProcessBillingCustomerClient : IBaseCrudClient<ProcessBillingCustomerDto>
{
}
