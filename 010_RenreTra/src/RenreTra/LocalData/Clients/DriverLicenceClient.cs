/*
 * Binds the generic CRUD base to driver licence DTOs through the driver licence API client; the
 * base class supplies all the behaviour.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class DriverLicenceClient: BaseCrudClient<DriverLicenceDto>, IDriverLicenceClient
{
    public DriverLicenceClient(IDriverLicenceApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider) { }
}
