/*
 * Describes a file that belongs to an owner identified by OwnerHashcode and OwnerType. It carries
 * the bytes in File, a FilePath, the name and size, a SHA-1 string, attachment ordering and a
 * signing state with a notice.
 */
using RenreTra.Common.Enums;
using RenreTra.TransferModels.Base;

namespace RenreTra.TransferModels.DTOs;

public class DocumentDto : EntityDto
{
	public string OwnerHashcode { get; set; }
	public OwnerType OwnerType { get; set; }
	public byte[] File { get; set; }
	public string Filename { get; set; }
	public long Filesize { get; set; }
	public string RequiredDocumentDefinitionHashcode { get; set; }
	public DocumentType DocumentType { get; set; }
	public string FilePath { get; set; }
	public string Commentary { get; set; }
	public bool IsAttachment { get; set; }
	public int AttachmentSortNumber { get; set; }
	public string FileSha1 { get; set; }
	public bool IsCompressed { get; set; }
	public SignState SignState { get; set; }
	public string SignNotice { get; set; }
}
