/*
 * Local CRUD client for AccountDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IAccountClient : IBaseCrudClient<AccountDto>
{
}
