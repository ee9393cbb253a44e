/*
 * Local CRUD client for WorkingTimeModelTemplateDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IWorkingTimeModelTemplateClient : IBaseCrudClient<WorkingTimeModelTemplateDto>
{
}
