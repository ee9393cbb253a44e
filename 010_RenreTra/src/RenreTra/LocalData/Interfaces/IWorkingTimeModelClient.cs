/*
 * Local CRUD client for WorkingTimeModelDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IWorkingTimeModelClient : IBaseCrudClient<WorkingTimeModelDto>
{
}
