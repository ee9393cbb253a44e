/*
 * Local CRUD client for BankAccountDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IBankAccountClient : IBaseCrudClient<BankAccountDto>
{
}
