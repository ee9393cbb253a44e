/*
 * Binds the generic CRUD base to holiday DTOs through the holiday API client; the base class
 * supplies all the behaviour.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class HolidayClient: BaseCrudClient<HolidayDto>, IHolidayClient
{
    public HolidayClient(IHolidayApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider) { }
}
