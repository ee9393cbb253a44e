/*
 * Fixes the generic CRUD client to SkillDto; its generated class hands each call's arguments, in
 * order, to Refit's request builder.
 */
using RenreTra.LocalData.Interfaces.Refit;
using RenreTra.TransferModels.DTOs;
using RenreTra.TransferModels.Requests;
using RenreTra.TransferModels.Responses;
using Refit;

namespace RenreTra.LocalData.Interfaces.Refit
{
    [RequestFieldChecker(PropertyName = "Hashcode", ExceptionMessage = "A hashcode is required to get required data")]
    public interface ISkillApiClient : IGenericCrudApiClient<SkillDto>
    {
    }
}
