/*
 * Local CRUD client for HireStatusDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IHireStatusClient : IBaseCrudClient<HireStatusDto>
{
}
