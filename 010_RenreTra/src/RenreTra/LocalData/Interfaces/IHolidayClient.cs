/*
 * Local CRUD client for HolidayDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface IHolidayClient : IBaseCrudClient<HolidayDto>
{
}
