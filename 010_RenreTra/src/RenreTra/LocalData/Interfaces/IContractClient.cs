/*
 * Local CRUD client for ContractDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IContractClient : IBaseCrudClient<ContractDto>
{
}
