/*
 * Hashcode, name and visibility flag; this class does not derive from EntityDto.
 */
namespace RenreTra.TransferModels.DTOs;

public class FeatureDto
{
	public string Hashcode { get; set; }
	public string Name { get; set; }
	public bool IsVisible { get; set; }
}
