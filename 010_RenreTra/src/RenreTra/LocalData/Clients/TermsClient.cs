/*
 * Binds BaseCrudClient to TermsDto over the terms Refit API client, adding nothing beyond the
 * constructor.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;

namespace RenreTra.LocalData.Clients;

public class TermsClient : BaseCrudClient<TermsDto>, ITermsClient
{
    public TermsClient(ITermsApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
    }
}
