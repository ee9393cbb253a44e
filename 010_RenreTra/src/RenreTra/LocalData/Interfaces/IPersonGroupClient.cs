/*
 * Local CRUD client for PersonGroupDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IPersonGroupClient : IBaseCrudClient<PersonGroupDto>
{
}
