/*
 * Binds the shared BaseCrudClient to PersonGroupDto over the person-group Refit API client and
 * adds nothing beyond passing both dependencies to the base.
 */
using Refit;
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class PersonGroupClient : BaseCrudClient<PersonGroupDto>, IPersonGroupClient
{
    public PersonGroupClient(IPersonGroupApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
    }
}
