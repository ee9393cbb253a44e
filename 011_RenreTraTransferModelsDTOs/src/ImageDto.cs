/*
 * Describes an image owned by an entity named by OwnerHashcode and OwnerType. It holds text
 * metadata, a Position, a default flag, the file bytes and a separate preview byte array.
 */
using RenreTra.Common.Enums;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

public class ImageDto : EntityDto
{
	public bool IsDefault { get; set; }
	public string Description { get; set; }
	public string AltText { get; set; }
	public string Caption { get; set; }
	public string Title { get; set; }
	public int Position { get; set; }
	public string Filename { get; set; }
	public long Filesize { get; set; }
	public byte[] File { get; set; }
	public byte[] ImagePreview { get; set; }
	public string OwnerHashcode { get; set; }
	public string Format { get; set; }
	public OwnerType OwnerType { get; set; }
}
