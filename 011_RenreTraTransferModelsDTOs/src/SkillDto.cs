/*
 * Skill DTO; the Hashcode that ISkillDto requires comes from EntityDto, so only Name is declared
 * here.
 */
using RenreTra.TransferModels.Base;
using RenreTra.TransferModels.Interfaces;

namespace RenreTra.TransferModels.DTOs
{
    public class SkillDto : EntityDto, ISkillDto
    {
        public string Name { get; set; }
    }
}
