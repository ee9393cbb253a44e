/*
 * Local CRUD client for DriverLicenceDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IDriverLicenceClient : IBaseCrudClient<DriverLicenceDto>
{
}
