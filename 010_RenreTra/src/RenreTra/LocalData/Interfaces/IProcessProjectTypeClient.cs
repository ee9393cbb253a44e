/*
 * Local CRUD client for ProcessProjectTypeDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IProcessProjectTypeClient : IBaseCrudClient<ProcessProjectTypeDto>
{
}
