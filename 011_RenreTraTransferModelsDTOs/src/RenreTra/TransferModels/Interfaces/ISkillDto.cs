/*
 * Read-write contract for a skill's hashcode and name; SkillDto implements it.
 */
namespace RenreTra.TransferModels.Interfaces
{
    public interface ISkillDto
    {
        string Hashcode { set; get; }

        string Name { set; get; }
    }
}
