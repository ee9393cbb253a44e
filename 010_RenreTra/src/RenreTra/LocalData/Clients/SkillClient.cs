/*
 * Binds BaseCrudClient to SkillDto over the skill Refit API client, adding nothing beyond the
 * constructor.
 */
using RenreTra.TransferModels.DTOs;
using RenreTra.LocalData.Bases;
using RenreTra.LocalData.Interfaces;
using RenreTra.LocalData.Interfaces.Refit;

namespace RenreTra.LocalData.Clients;

public class SkillClient : BaseCrudClient<SkillDto>, ISkillClient
{
    public SkillClient(ISkillApiClient apiClient, ITokenProvider tokenProvider) : base(apiClient, tokenProvider)
    {
    }
}
