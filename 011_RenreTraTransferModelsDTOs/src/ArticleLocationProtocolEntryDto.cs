using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

/// <summary>
/// One scanned article of a location protocol; mapped by name from ArticleLocationProtocolEntry.
/// </summary>
public class ArticleLocationProtocolEntryDto : EntityDto
{
	public string Barcode { get; set; }

	public string CreatedByHashcode { get; set; }

	public string LastModifiedByHashcode { get; set; }
}
