using RenreTra.Common.Enums;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

/// <summary>
/// Article group with its chain of parents, each given as hashcode and as nested group.
/// </summary>
public class ArticleGroupDto : EntityDto
{
	public string Name { get; set; }

	public ArticleType ArticleType { get; set; }

	public string ParentHashcode { get; set; }

	public ArticleGroupDto Parent { get; set; }
}
