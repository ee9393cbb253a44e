/*
 * Local CRUD client for ProcessPersonCopyDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IProcessPersonCopyClient : IBaseCrudClient<ProcessPersonCopyDto>
{
}
