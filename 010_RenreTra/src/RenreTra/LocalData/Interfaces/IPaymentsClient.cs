/*
 * Local CRUD client for PaymentDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IPaymentsClient : IBaseCrudClient<PaymentDto>
{
}
