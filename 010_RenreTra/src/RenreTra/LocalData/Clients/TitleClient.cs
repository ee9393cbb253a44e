/*
 * Binds the generic CRUD and search operations to title DTOs; it adds no members beyond the
 * constructor.
 */
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Clients;

public class TitleClient : BaseCrudClient<TitleDto>, ITitleClient
{
    public TitleClient(ITitleApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
    }
}
