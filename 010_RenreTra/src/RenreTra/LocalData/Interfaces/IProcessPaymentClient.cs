/*
 * Local CRUD client for ProcessPaymentDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IProcessPaymentClient : IBaseCrudClient<ProcessPaymentDto>
{
}
