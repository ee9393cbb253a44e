/*
 * Inventory header with dates, status flags and its article lines. InventoryArticles has no
 * initializer, so it stays null unless assigned.
 */
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

public class InventoryDto : EntityDto
{
	public string Name { get; set; }
	public DateTime? Date { get; set; }
	public DateTime? EndDate { get; set; }
	public bool IsFinished { get; set; }
	public bool IsStarted { get; set; }
	public bool IsAdditive { get; set; }
	public bool IsArchived { get; set; }
	public List<InventoryArticleDto> InventoryArticles { get; set; }
}
