using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

/// <summary>
/// Article requested on a position; ArticleHashcode and the embedded Article describe the same
/// article.
/// </summary>
public class PositionArticleDto : EntityDto
{
	public string PositionHashcode { get; set; }
	public string ArticleHashcode { get; set; }

	public ArticleInstanceDto Article { get; set; }

	/// <summary>
	/// Anzahl der angefragten Artikel
	/// </summary>
	public decimal Quantity { get; set; }

	/// <summary>
	/// Artikelposition hat eine Folgeverbindung (Angebot -> Rechnung etc.)
	/// </summary>
	public bool HasForwardFollowUpConnection { get; set; }

	/// <summary>
	/// Artikelposition hat eine Rückverbindung (Rechnung -> Angebot etc.)
	/// </summary>
	public bool HasBackwardFollowUpConnection { get; set; }
}
