using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

/// <summary>
/// Single article instance, linked to its summary by hashcode (full shape of ArticleInstanceSyncDto).
/// </summary>
public class ArticleInstanceDto : EntityDto
{
	public string ArticleSummaryHashcode { get; set; }

	public string ArticleNumber { get; set; }

	public string SerialNumber { get; set; }

	public bool IsBroken { get; set; }

	public bool IsArchived { get; set; }
}
