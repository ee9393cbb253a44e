/*
 * Local CRUD client for SalutationDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface ISalutationClient : IBaseCrudClient<SalutationDto>
{
}
