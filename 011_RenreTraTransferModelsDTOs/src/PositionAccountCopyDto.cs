/*
 * AccountDto extended with source and tax copy hashcodes.
 */
namespace RenreTra.TransferModels.DTOs;

public class PositionAccountCopyDto : AccountDto
{
	public string TaxCopyHashcode { get; set; }

	public string SourceHashcode { get; set; }
}
