using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

/// <summary>
/// Protocol of where articles were found, with its entries; mapped by name from ArticleLocationProtocol.
/// </summary>
public class ArticleLocationProtocolDto : EntityDto
{
	public string Identifier { get; set; }

	public string Name { get; set; }

	public string Comment { get; set; }

	public DateTime Date { get; set; }

	public string ProcessHashcode { get; set; }

	public string WarehouseStoragePlaceHashcode { get; set; }

	public List<ArticleLocationProtocolEntryDto> LocationProtocolEntries { get; set; }
}
