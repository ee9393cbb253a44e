/*
 * Local CRUD client for SkillDto; every member comes from IBaseCrudClient.
 */
using RenreTra.TransferModels.DTOs;

namespace RenreTra.LocalData.Interfaces;

public interface ISkillClient : IBaseCrudClient<SkillDto>
{
}
