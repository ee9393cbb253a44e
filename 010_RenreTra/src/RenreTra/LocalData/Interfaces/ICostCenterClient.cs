/*
 * Local CRUD client for CostCenterDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface ICostCenterClient : IBaseCrudClient<CostCenterDto>
{
}
