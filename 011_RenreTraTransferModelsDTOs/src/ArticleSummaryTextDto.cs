using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

/// <summary>
/// Translated texts of an article summary for one translation collection.
/// </summary>
public class ArticleSummaryTextDto : EntityDto
{
	public string OwnerHashcode { get; set; }

	public string TranslationCollectionHashcode { get; set; }

	public string Name { get; set; }

	public string Shortname { get; set; }

	public string Info { get; set; }

	public string Info2 { get; set; }

	public string Info3 { get; set; }
}
